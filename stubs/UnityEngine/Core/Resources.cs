// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset): Resources.Load(path) gives the
// prefab template of Assets/Resources/<path>.layout (built once, then the same object each time) or
// a TextAsset of Assets/Resources/<path>.xml; null when there is neither, as in Unity.
using System;
using System.Text;

namespace UnityEngine
{
	public sealed class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if(systemTypeInstance != typeof(TextAsset))
			{
				GameObject go = LayoutReader.Template("Resources/" + path);
				if(!(go is null))
				{
					if(systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return go;
					return typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
				}
			}
			return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LayoutReader.Text("Resources/" + path) : null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_isDone = true }; }
	}

	public class TextAsset : Object
	{
		string m_text = "";

		public string text { get { return m_text; } internal set { m_text = value ?? ""; } }

		internal void SetBytes(byte[] data)
		{
			text = Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		}

		public override string ToString() { return m_text; }
	}
}
