/*
 * Shows an achievement badge while the local player has an uncollected reward. The badge refreshes
 * on enable and on the achievement-completed and reward-collected messages. All child radio tab
 * buttons have their colliders switched on or off together. The last awakened instance is
 * reachable through Instance and reset on destroy.
 */
using UnityEngine;

public class PanelTabManager : MonoBehaviour
{
    private static PanelTabManager s_instance;

    public exSprite m_achievementNotiImage = null;
    
    private UIRadioBtn[] m_tabButtons = null;

    public static PanelTabManager Instance
    {
        get
        {
            return s_instance;
        }
    }


	void Awake ()
    {
        s_instance = this;

        // The tab buttons are gathered once here, so EnableTab and DisableTab cover only the tabs
        // present at Awake.
        m_tabButtons = GetComponentsInChildren<UIRadioBtn>();

        // Both messages share one handler because either can change whether a reward is waiting.
        Messenger.AddListener(Message.MESSAGE_ACHIEVEMENT_COMPLETED, OnAchievementRewardCollected);
        Messenger.AddListener(Message.MESSAGE_ACHIEVEMENT_REWARD_COLLECTED, OnAchievementRewardCollected);
	}

    void OnEnable()
    {
        OnAchievementRewardCollected();
    }

    void OnDestroy()
    {
        s_instance = null;

        Messenger.RemoveListener(Message.MESSAGE_ACHIEVEMENT_COMPLETED, OnAchievementRewardCollected);
        Messenger.RemoveListener(Message.MESSAGE_ACHIEVEMENT_REWARD_COLLECTED, OnAchievementRewardCollected);
    }

    public void OnAchievementRewardCollected()
    {
        // The badge's whole GameObject is toggled, not just the sprite component.
        m_achievementNotiImage.gameObject.SetActive(LocalPlayerInfo.Instance.HasAvailableAchievementReward());
    }

    public void EnableTab()
    {
        foreach (UIRadioBtn tabButton in m_tabButtons)
        {
            Collider collider = tabButton.GetComponent<Collider>();
            // Tabs without a Collider are skipped, and the button component itself stays enabled.
            if (null != collider)
            {
                collider.enabled = true;
            }
        }
    }

    public void DisableTab()
    {
        foreach (UIRadioBtn tabButton in m_tabButtons)
        {
            Collider collider = tabButton.GetComponent<Collider>();
            if (null != collider)
            {
                collider.enabled = false;
            }
        }
    }
}
