/*
 * Holds a free-text note on a GameObject, editable in the Inspector.
 */
using UnityEngine;

public class SimpleComment : MonoBehaviour
{
	public string m_comment = string.Empty;
}
