/*
 * At start, builds one skinned mesh on this object from the prefabs in m_troso. Each prefab is
 * instanced briefly so the code can read its mesh, materials and bone names. Submeshes are merged
 * into one renderer, and bone names are resolved to transforms under this object. The temporary
 * instances are then destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class SampleCombine : MonoBehaviour {
	public GameObject[] m_troso;


	// Use this for initialization
	void Start () {
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> boneList = new List<Transform>();
		// Captured before any instancing, so bones resolve only against this object's own
		// hierarchy.
		Transform[] transforms = GetComponentsInChildren<Transform>();
		
		foreach(GameObject go in m_troso)
		{
			GameObject instance = Instantiate(go) as GameObject;
			SkinnedMeshRenderer skinnedMeshRenderer = 
				instance.GetComponent<SkinnedMeshRenderer>();
			
			materials.AddRange(skinnedMeshRenderer.materials);
			
			SkinnedMeshRendererHelper helper = 
				instance.GetComponent<SkinnedMeshRendererHelper>();
			// One CombineInstance per submesh. Because mergeSubMeshes is false, the submeshes stay
			// separate and line up with the appended materials.
			for(int i = 0; i < skinnedMeshRenderer.sharedMesh.subMeshCount; ++i)
			{
				CombineInstance combine = new CombineInstance();
				combine.mesh = skinnedMeshRenderer.sharedMesh;
				combine.subMeshIndex = i;
				combineInstances.Add(combine);
			}
			
			// The list written by AddBone ends with '|', so the last token is empty. It matches
			// only a transform whose name is empty. For each name, the first transform with that
			// name wins.
			string[] tokens = helper.m_bones.Split('|');
			foreach(string token in tokens)
			{
				foreach(Transform child in transforms)
				{
					if(child.name == token)
					{
						boneList.Add(child);
						break;
					}
				}
			}
			// The instance is only needed for reading. The combined data already refers to its
			// shared mesh.
			Destroy(instance);
		}
		var skin = gameObject.AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = new Mesh();
		// With useMatrices false, vertices are taken exactly as stored in each source mesh.
		skin.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		skin.bones = boneList.ToArray();
		skin.materials = materials.ToArray();
	}

	// Update is called once per frame
	void Update () {
	
	}
}
