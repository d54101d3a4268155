/*
 * Base for the tab panels of the SituationRoom scene. Awake finds the SituationRoom and sizes one
 * dialog slot per default prefab. OnEnable checks the tab button, instantiates those prefabs under
 * the panel, and shows the valid objects while hiding the invalid ones; OnInactivate reverses
 * those toggles and unchecks the tab. OnDisable destroys the dialogs, and the shown subclasses
 * call each base method first.
 */
using UnityEngine;

public class Panel : MonoBehaviour
{
	public		UIRadioBtn			m_tabButton;

	public		GameObject[]		m_defDialogPrefabs;
	public		GameObject[]		m_validObjects;
	public		GameObject[]		m_invalidObjects;

	protected	SituationRoom		m_situationScene;
	private		GameObject[]		m_dialogs;

	virtual protected void Awake()
	{
		m_situationScene = (SituationRoom)FindObjectOfType(typeof(SituationRoom));
		// One slot per entry in m_defDialogPrefabs, index for index, filled in OnEnable and
		// emptied in OnDisable.
		m_dialogs = new GameObject[m_defDialogPrefabs.Length];
		for (int ii = 0; ii < m_dialogs.Length; ++ii)
			m_dialogs[ii] = null;
	}

	protected GameObject InstantiatePrefab(GameObject prefab)
	{
		GameObject go = (GameObject)GameObject.Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
		
		go.transform.parent = this.gameObject.transform;
		// Position is set again after parenting so the copy sits at the prefab's world position;
		// the anchor, if any, then recalculates from there.
		go.transform.position = prefab.transform.position;
		
		SimpleUIAnchor anchor = go.GetComponent<SimpleUIAnchor>();
		if (null != anchor)
		{
			anchor.RecalcPosition();
		}
		
		return go;
	}
	
	virtual protected void OnEnable()
	{
		Resources.UnloadUnusedAssets();
		if (null != m_tabButton)
		{
			if (m_tabButton.Value == false)
				m_tabButton.Value = true;
		}

		for (int ii = 0; ii < m_defDialogPrefabs.Length; ++ii)
			m_dialogs[ii] = InstantiatePrefab(m_defDialogPrefabs[ii]);

		foreach (GameObject obj in m_validObjects)
			obj.SetActive( true );
		foreach (GameObject obj in m_invalidObjects)
			obj.SetActive( false );
	}
	
	public virtual void OnActivate()
	{
	}

	public virtual void OnInactivate()
	{
		foreach (GameObject obj in m_validObjects)
			obj.SetActive( false );
		foreach (GameObject obj in m_invalidObjects)
			obj.SetActive( true );
		
		if( null != m_tabButton )
		{
			if( m_tabButton.Value == true )
				m_tabButton.Value = false;
		}
	}
	
	virtual protected void OnDisable()
	{
		for (int ii = 0; ii < m_dialogs.Length; ++ii)
		{
			GameObject.Destroy( m_dialogs[ii] );
			m_dialogs[ii] = null;
		}
	}
	
	protected void OnReturnToPreviousPanel()
	{
		if (m_situationScene != null)
		{
			m_situationScene.RestoreBefPanel();
		}
	}
}
