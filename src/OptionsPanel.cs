/*
 * Creates the option dialog as a standalone object each time the panel is enabled. When the panel
 * is disabled, it destroys that dialog along with any gender-select dialog. Neither is parented to
 * the panel, unlike the default dialogs that Panel creates.
 */
using UnityEngine;

public class OptionsPanel : Panel
{
	public		GameObject							m_optionDialogPrefab;
	public		GameObject							m_genderSelectDialogPrefab;

	private		GameObject							m_optionDialog;
	private		GameObject							m_genderSelectDialog;

	protected override void OnEnable()
	{
		base.OnEnable();
		OpenOptionDialog();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();

		if (null != m_optionDialog)
		{
			GameObject.Destroy(m_optionDialog);
			m_optionDialog = null;
		}

		if (null != m_genderSelectDialog)
		{
			GameObject.Destroy(m_genderSelectDialog);
			m_genderSelectDialog = null;
		}
	}

	private void OpenOptionDialog()
	{
		m_optionDialog = (GameObject)GameObject.Instantiate(m_optionDialogPrefab);
	}

	private void OpenGenderSelectDialog()
	{
		m_genderSelectDialog = (GameObject)GameObject.Instantiate(m_genderSelectDialogPrefab);
	}
}
