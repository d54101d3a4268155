/*
 * Holds references to the map's crosshair and area helpers. Awake collects the child areas, and
 * Start replaces that array with every active GUIAreaHelper in the scene.
 */
using UnityEngine;

[AddComponentMenu("[ElviRix]/Alien Shooter - EX/GUI/WorldMap")]
public class WorldMap : MonoBehaviour
{
    public exSprite m_mainImage;

    public CrossHair m_crossHair;

    public GUIAreaHelper[] m_areaList;

	void Awake()
	{
        m_crossHair = GetComponentInChildren<CrossHair>();
        m_areaList = GetComponentsInChildren<GUIAreaHelper>();
	}

	// Use this for initialization
	void Start () 
	{
        m_areaList = FindObjectsOfType(typeof(GUIAreaHelper)) as GUIAreaHelper[];
	}
}
