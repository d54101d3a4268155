/*
 * Holds a root bone name and a '|'-terminated list of bone names, which is split on '|' when the
 * meshes are combined.
 */
using UnityEngine;

public class SkinnedMeshRendererHelper : MonoBehaviour {
	public string m_rootBone = string.Empty;
	public string m_bones = string.Empty;

	public string RootBone 
	{
		get { return m_rootBone; }
		set{ m_rootBone = value; }
	}

	
	public void AddBone(string boneName)
	{
		// Each call appends a name followed by '|', so "a" then "b" gives "a|b|".
		m_bones = m_bones + boneName + "|";
	}
}
