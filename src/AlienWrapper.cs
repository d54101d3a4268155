/*
 * Inspector-hidden spawn data for an alien: candidate prefabs, a drop chance with drop prefabs, a
 * reference id and a scale range around a base scale.
 */
using UnityEngine;
using JsonFx.Json;

public class AlienWrapper : MonoBehaviour {
	
	[HideInInspector] public GameObject[] m_refPrefabList;
	[HideInInspector] public bool m_randomScale;
	[HideInInspector] public float m_dropProbability;
	[HideInInspector] public GameObject[] m_dropPrefabs;

	[HideInInspector] public string m_refId = "UNKNOWN";

	[HideInInspector] public float m_baseScale = 1.0f;
	[HideInInspector] public float m_minScale = 0.8f;
	[HideInInspector] public float m_maxScale = 1.2f;
}
