/*
 * One page of ten wave buttons for a MissionDialog; it forwards a chosen scene back to the dialog
 * and plays the select sound.
 */
using UnityEngine;

public class WaveListPageItem : ClippedListItemContainer
{
    public		exSprite[]	m_levelTags;
	public		WaveButton[]	m_buttons;
	public		AudioClip			m_selectSoundClip;
	private		MissionDialog			m_dialog;

	public void Initialize(MissionDialog dialog, SceneInfo defSceneInfo, int level)
	{
		m_dialog = dialog;
		
		int startSceneId = System.Convert.ToInt32( defSceneInfo.m_id );
		for( int ii = 0; ii < 10; ++ii )
		{
			// Scene ids run in blocks of ten per level: with a default id of 100 and level 2, the
			// buttons get ids 120 to 129. m_buttons needs at least ten entries.
			int sceneId = startSceneId + (level*10) + ii;
			SceneInfo sceneInfo = SceneInfoManager.Instance.GetSceneInfo( System.Convert.ToString( sceneId ) );
			m_buttons[ii].Initialize(this, sceneInfo, m_dialog.ScrollList, dialog.IsValidScene( sceneInfo ));
		}

        for (int i = 0; i < m_levelTags.Length; i++)
        {
            // Only the tag whose index equals the level stays active.
            m_levelTags[i].gameObject.SetActive(level == i);
        }
	}

	public void OnSelectedScene(SceneInfo sceneInfo)
    {
		m_dialog.OnSelectedScene( sceneInfo );
		if( null != m_selectSoundClip )
		{
			AudioSystem.Instance.PlayEffect(m_selectSoundClip);	
		}
    }
}
