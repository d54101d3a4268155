/*
 * Marker for one map location. On a call to InitArea it looks up the location's info, shows the
 * active or inactive image, and builds a GUIAreaInfo window parented to it. UpdatePosition shifts
 * it horizontally and wraps it around a map of the given width.
 */
using UnityEngine;

public class GUIAreaHelper : MonoBehaviour
{
	public string m_locationId = "";
	public GameObject m_activeImage = null;
	public GameObject m_inactiveImage = null;

	private AreaInfoDictionary.AreaInfo m_areaInfo= null;
	private Transform m_transform = null;
	private Vector3 m_defPosition = Vector3.zero;
	private GUIAreaInfo m_guiAreaInfo = null;
	
	// Accessor
	public AreaInfoDictionary.AreaInfo Info { get { return m_areaInfo; } }
	public GUIAreaInfo GUIAreaInfo { get { return m_guiAreaInfo; } }
	
	// Use this for initialization
	void Awake()
	{
		m_transform = transform;
		// Taken in Awake before any UpdatePosition shift, so GetDefPosition returns the placed
		// position.
		m_defPosition = m_transform.localPosition;
	}
	
	// Use this for initialization
	public GUIAreaInfo InitArea(MissionPanel missionPanel, GameObject areaInfoPrefab)
	{
		// Returns null when the id is unknown or the prefab has no GUIAreaInfo component.
		m_areaInfo = AreaInfoDictionary.Instance.GetAreaInfo(m_locationId);
		if(null != m_areaInfo)
		{
			// Update image
			bool isActive = SceneInfoManager.Instance.IsValidSceneWithArea(m_locationId);
			m_activeImage.SetActive(isActive);
			m_inactiveImage.SetActive(!isActive);
			
			// Create info window
			if(null != m_guiAreaInfo)
			{
				// Repeated InitArea calls replace the old info window, so only one remains.
				Destroy(m_guiAreaInfo.gameObject);
			}
			GameObject infoObject = Instantiate(areaInfoPrefab, transform.position, transform.rotation) as GameObject;
			if(null != infoObject)
			{
				m_guiAreaInfo = infoObject.GetComponent<GUIAreaInfo>();
				if(null != m_guiAreaInfo)
				{
					m_guiAreaInfo.SetInfo(missionPanel, this, m_areaInfo);
					return m_guiAreaInfo;
				}
			}			
		}

		return null;
	}
	
	public Vector3 GetDefPosition()
	{
		return m_defPosition;
	}
	
	public void UpdatePosition(float position, float mapWidth)
	{
		// Update position
		Vector3 newPosition = m_transform.localPosition + new Vector3(position, 0.0f, 0.0f);
		// Correct position
		if(newPosition.x <= mapWidth * -0.5f)
		{
			newPosition.x += mapWidth;
		}
		else if(newPosition.x >= mapWidth * 0.5f)
		{
			newPosition.x -= mapWidth;
		}
		
		// Adjust current position
		m_transform.localPosition += newPosition - m_transform.localPosition;
	}
}
