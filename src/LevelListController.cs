/*
 * Sizes an optional exClipping on the same object to the scroll list's viewable area in Awake, so
 * clipping matches the visible region of the list.
 */
using UnityEngine;

[AddComponentMenu("[ElviRix]/Alien Shooter/GUI/LevelListController")]
[RequireComponent(typeof(UIScrollList))]
public class LevelListController : MonoBehaviour
{
	private UIScrollList m_scrollList;
	private exClipping m_softClip;
	
	void Awake()
	{
		m_scrollList = GetComponent<UIScrollList>();
		m_softClip = GetComponent<exClipping>();
		if (null != m_softClip)
		{
			m_softClip.width = m_scrollList.viewableArea.x;
			m_softClip.height = m_scrollList.viewableArea.y;
		}
	}

	void Start() 
	{
		
	}
}
