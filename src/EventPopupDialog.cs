/*
 * Event popup that downloads its image and lets itself close only after the player confirms.
 * Initialize hides the image and confirm button and starts the download. When the download
 * completes, the image and button appear. Confirming sets the flag that Close checks, and after
 * closing the situation room is told the event was confirmed.
 */
using UnityEngine;
using System.Collections;

public class EventPopupDialog : Dialog
{
    public GameObject m_progressMessage;
    public GameObject m_eventImage;
    public GameObject m_confirmButton;
    public Material m_imageMaterial;

    private SituationRoom m_situationRoom;
    private WUEvent m_eventInfo;
    
    private bool m_selectedConfirm = false;
    
    public void Initialize(SituationRoom situationScene, WUEvent eventInfo)
    {
        m_situationRoom = situationScene;
        m_eventInfo = eventInfo;

        m_eventImage.SetActive(false);

        m_confirmButton.SetActive(false);

        StartCoroutine(DownloadImage(m_eventInfo.event_img_url));
    }

    public override void Close()
    {
        if ( m_selectedConfirm )
        {
            // Without the flag the call is ignored, so the back key cannot dismiss this dialog
            // before the player confirms.
            base.Close();
        }
    }

    protected override void OnClosed()
    {
        // Unity defers Destroy until the end of the frame, so the callback below still runs.
        base.OnClosed();

        if ( null != m_situationRoom )
        {
            m_situationRoom.OnEventConfirm(m_eventInfo);
        }
    }

    private IEnumerator DownloadImage(string imageUrl)
    {
        if (null != m_imageMaterial)
        {
            WWW www = new WWW(TorlatraConfig.HOST_ADDRESS + imageUrl);
            // Waits until the request completes before showing the image.
            yield return www;

            m_eventImage.SetActive(true);

            m_imageMaterial.mainTexture = www.texture;

            m_progressMessage.SetActive(false);

            if (null != m_confirmButton)
            {
                m_confirmButton.SetActive(true);
                // Starts flattened so the tween grows the button from zero height.
                m_confirmButton.transform.localScale = new Vector3(1f, 0f, 1f);

                Hashtable scaleHt = new Hashtable();
                scaleHt.Add("y", 1f);
                scaleHt.Add("time", 0.35f);
                scaleHt.Add("easetype", "easeOutBack");
                iTween.ScaleTo(m_confirmButton, scaleHt);
            }
        }
    }

    private void OnSelectedConfirm()
    {
        m_selectedConfirm = true;
        Close();
    }
}
