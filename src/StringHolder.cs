using UnityEngine;

/// <summary>
/// String holder.
/// </summary>
public class StringHolder : ScriptableObject
{
	/// <summary>
	/// The content.
	/// </summary>
	public string[] content;
}
