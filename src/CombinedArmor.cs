/*
 * Armor built from several skinned mesh pieces. The getters gather the renderers and bone-name
 * helpers from this object and its active children.
 */
using UnityEngine;

public class CombinedArmor : Armor {
	public GameObject[] m_skinnedMeshs;

	public SkinnedMeshRenderer[] GetSkinnedMeshRendererList()
	{
		// GetComponentsInChildren without arguments skips inactive children, so disabled pieces
		// are left out.
		SkinnedMeshRenderer[] skinnedMeshRendererList = GetComponentsInChildren<SkinnedMeshRenderer>();
		return skinnedMeshRendererList;
	}

	public SkinnedMeshRendererHelper[] GetSkinnedMeshRendererHelperList()
	{
		SkinnedMeshRendererHelper[] skinnedMeshRendererHelperList = GetComponentsInChildren<SkinnedMeshRendererHelper>();
		return skinnedMeshRendererHelperList;
	}
};
