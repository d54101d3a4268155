/*
 * Splash scene that hides all logos, initializes the plugin manager and shows one of two logo
 * sequences with fades. After the logos it checks that the application is valid and the network is
 * reachable. It then either activates the content checker or loads the INTRO scene, and on a
 * failed check it shows a dialog whose confirmation quits.
 */
using UnityEngine;
using System.Collections;

public class Prepare : MonoBehaviour
{
    public exSprite[] m_logoImages;
    public exSprite[] m_logoGlobalImages;

    public GameObject m_contentChecker = null;
    public GameObject m_gradeImage = null;

	private string m_nextScene = "INTRO";
	
	private void Awake()
	{
        FadeController.Instance.FadeOut(0.0f);
        foreach(exSprite e in m_logoImages) {
            e.gameObject.SetActive(false);
        }

        foreach (exSprite e in m_logoGlobalImages)
        {
            e.gameObject.SetActive(false);
        }
	}
	
	private void Start()
	{
        MELDATOPluginManager.Initialzie(typeof(MELDATOAndroidPluginManager));
        StartCoroutine(ShowLogoImages());
	}

    private IEnumerator ShowLogoImages()
    {
        int index = 0;

        if (!MELDATOPluginManager.IsRNTSVersion())
        {
            // Each image but the last fades in for two seconds and out for one, and the previous
            // image is hidden; with three images, images 0 and 1 cycle and then image 2 stays
            // shown. At least two images are needed for the indexing after the loop.
            for (int i = 0; i < m_logoImages.Length - 1; ++i)
            {
                if (0 <= index - 1) m_logoImages[index - 1].gameObject.SetActive(false);
                m_logoImages[index].gameObject.SetActive(true);

                FadeController.Instance.FadeIn(1.0f);
                yield return new WaitForSeconds(2.0f);
                FadeController.Instance.FadeOut(1.0f);
                yield return new WaitForSeconds(1.0f);

                ++index;
            }

            m_logoImages[m_logoImages.Length - 2].gameObject.SetActive(false);
            m_logoImages[m_logoImages.Length - 1].gameObject.SetActive(true);
        }
        else
        {
            // The same sequence as above, using the global logo set when IsRNTSVersion is true.
            for (int i = 0; i < m_logoGlobalImages.Length - 1; ++i)
            {
                if (0 <= index - 1) m_logoGlobalImages[index - 1].gameObject.SetActive(false);
                m_logoGlobalImages[index].gameObject.SetActive(true);

                FadeController.Instance.FadeIn(1.0f);
                yield return new WaitForSeconds(2.0f);
                FadeController.Instance.FadeOut(1.0f);
                yield return new WaitForSeconds(1.0f);

                ++index;
            }

            m_logoGlobalImages[m_logoGlobalImages.Length - 2].gameObject.SetActive(false);
            m_logoGlobalImages[m_logoGlobalImages.Length - 1].gameObject.SetActive(true);
        }
		
        FadeController.Instance.FadeIn(1.0f);
        yield return new WaitForSeconds(2.0f);

		// Checks run in order: application validity, then network reach, then whether an extension
		// file is available.
		if(MELDATOPluginManager.IsValidApplication()) {
			if(false == Torlatra.IsNetworkReachable()) {
				SystemConfirmDialog.ShowMessage("SYSTEM_ERROR_NETWORK_NOT_REACHABLE", Quit);
			} else {
				if(MELDATOPluginManager.AvailableExtensionFile()) {
					m_contentChecker.SetActive(true);
				} else {
					StartNextLevel();
				}
			}
		} else {
			SystemConfirmDialog.ShowMessage("SYSTEM_ERROR_DETECTED_ABUSE_APPS", Quit);
		}
    }

	public void Quit()
	{
		// Any open system message is closed before quitting or loading the next scene.
		SystemNotification.CloseMessage();
		Application.Quit();
	}

	public void StartNextLevel()
	{
		SystemNotification.CloseMessage();
		Application.LoadLevel(m_nextScene);
	}
}
