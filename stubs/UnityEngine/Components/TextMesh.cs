// Stand-in for the Unity engine (UnityEngine.TextMesh, Font, FontStyle): the text and its style, and
// the size of the text box that Renderer.bounds reports (scripts measure text with it). Plain metrics:
// a line is 1.3 units high (character size 1, font size 13); a character is 0.55 of that wide (a
// full-width, e.g. Korean, character 1.0); rich-text tags take no room; all times the lossy scale,
// centred on the object's position. Give the object a MeshRenderer too, as Unity does.
// Layouts set: TextMesh text, richText, fontStyle; Font name.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

	public sealed class Font : Object
	{
		public Font() { }
	}

	public sealed class TextMesh : Component
	{
		static readonly Regex s_tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

		[SerializeField] string m_Text = "";
		[SerializeField] bool m_RichText = true;
		[SerializeField] FontStyle m_FontStyle;

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public bool richText { get { return m_RichText; } set { m_RichText = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }

		internal Bounds TextBounds()
		{
			string shown = m_RichText ? s_tags.Replace(m_Text, "") : m_Text;
			string[] lines = shown.Length > 0 ? shown.Split('\n') : new string[0];
			float lineHeight = 1.3f, width = 0f;
			foreach(string line in lines)
			{
				float w = 0f;
				foreach(char c in line) w += c >= '\u1100' ? 1f : 0.55f;
				width = Mathf.Max(width, w * lineHeight);
			}
			Transform t = transform;
			return new Bounds(t.position, Vector3.Scale(new Vector3(width, lines.Length * lineHeight, 0f), Collider.Abs(t.lossyScale)));
		}
	}
}
