/*
 * Panel whose enable and disable hooks only defer to the base Panel.
 */
using UnityEngine;

public class AliensPanel : Panel
{
	private ObjectPreviewStage m_preview = null;
	private GameObject m_alien = null;
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
}
