/*
 * A salary panel. It shows the pay amount and counts down to the next payday, which is the
 * archived payday plus PAY_HOUR hours. Once that time passes, it shows the receive button instead.
 * FixedUpdate drives the countdown while m_progressing is true. OnReceive asks the server to pay,
 * and on success the countdown restarts from the archive's payday and a coin-update message is
 * broadcast.
 */
using UnityEngine;
using System;

public class PaySystemDialog : MonoBehaviour
{
    public GameObject m_availableObject;
    public UIButton m_receiveButton;
    public TextMeshController m_timeTagText;
    public TextMeshController m_timeText;
    public TextMeshController m_payText;

    DateTime m_payday;
    bool m_progressing;

	// Use this for initialization
	void Start ()
    {
        // The amount is level times PAY_PER_HOUR, capped at 3000 and shown with group separators;
        // a product of 4500 displays as 3,000.
        m_payText.Text = String.Format("{0:n0}", Mathf.Min(LocalPlayerInfo.Instance.Level * SystemConfigure.PAY_PER_HOUR, 3000));
        m_payday = Torlatra.Instance.User.archive.payday.AddHours(SystemConfigure.PAY_HOUR);
        if (m_payday <= System.DateTime.Now)
        {
            OnReadyForPay();
        }
        else
        {
            OnStartCountdown();
        }
	}

    void OnStartCountdown()
    {
        m_progressing = true;

        m_timeTagText.gameObject.SetActive(true);
        m_timeText.gameObject.SetActive(true);

        m_availableObject.SetActive(false);
        m_receiveButton.gameObject.SetActive(false);

        UpdateRemainingTime(System.DateTime.Now);
    }

    void OnReadyForPay()
    {
        m_progressing = false;

        m_timeTagText.gameObject.SetActive(false);
        m_timeText.gameObject.SetActive(false);

        m_availableObject.SetActive(true);
        m_receiveButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// The format is chosen by the largest non-zero part. Example: 1 h 5 m 3 s uses the HMS text
    /// and 5 m 3 s uses MS. TimeSpan.Hours is only the 0 to 23 hour part, so whole days are not
    /// shown.
    /// </summary>
    void UpdateRemainingTime(System.DateTime dateTime)
    {
        TimeSpan timeSpan = m_payday.Subtract(dateTime);
        if (0 < timeSpan.Hours)
        {
            m_timeText.Text = string.Format(TextManager.Instance.Get("SYSTEM_TIME_HMS"), timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        }
        else if (0 < timeSpan.Minutes)
        {
            m_timeText.Text = string.Format(TextManager.Instance.Get("SYSTEM_TIME_MS"), timeSpan.Minutes, timeSpan.Seconds);
        }
        else
        {
            m_timeText.Text = string.Format(TextManager.Instance.Get("SYSTEM_TIME_S"), timeSpan.Seconds);
        }
    }

    /// <summary>
    /// Polls local time on each fixed step and switches to the ready state when the payday is
    /// reached.
    /// </summary>
    void FixedUpdate()
    {
        if (m_progressing)
        {
            DateTime datenow = System.DateTime.Now;
            if (m_payday > datenow)
            {
                UpdateRemainingTime(datenow);
            }
            else
            {
                OnReadyForPay();
            }
        }
    }

    void OnReceiveSalarySuccess()
    {
        MELDATOPluginManager.HideProgress();

        // The payday is read again from the archive rather than computed from the current time.
        m_payday = Torlatra.Instance.User.archive.payday.AddHours(SystemConfigure.PAY_HOUR);
        OnStartCountdown();

        Messenger.Broadcast(Message.MESSAGE_UPDATE_COINS, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Only the progress indicator is hidden, so the receive button stays and can be pressed again.
    /// </summary>
    void OnReceiveSalaryFailed(string error)
    {
        MELDATOPluginManager.HideProgress();
    }

    void OnReceive()
    {
        // Without a valid session the press does nothing and no progress is shown.
        if (Torlatra.Instance.IsValidSession)
        {
            MELDATOPluginManager.ShowProgress();
            // Requests the same capped amount that Start displays.
            Torlatra.Instance.RequestPay(Mathf.Min(LocalPlayerInfo.Instance.Level * SystemConfigure.PAY_PER_HOUR, 3000), OnReceiveSalarySuccess, OnReceiveSalaryFailed);
        }
    }
}
