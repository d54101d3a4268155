// Stand-in for the EZ GUI package: SpriteText, a text label. Nothing is drawn; the text is kept for
// the scripts and the screen dump.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";

	public string Text { get { return text; } set { text = value ?? ""; } }

	public virtual void Start() { }
}
