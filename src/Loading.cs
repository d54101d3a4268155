/*
 * Blinks a set of sprites by toggling each one's enabled flag every 0.1 seconds while the
 * component is enabled.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    public exSprite[] m_images;

    private float m_timeChecker = 0.0f;

    private void OnEnable()
    {
        m_timeChecker = 0.0f;
        foreach (exSprite image in m_images)
        {
            image.enabled = true;
        }
    }

    private void OnDisable()
    {
        // do nothing....
    }

	private void Update ()
    {
        // OnEnable turns every sprite on and zeroes the timer, so the first Update toggles them
        // all off right away.
        m_timeChecker -= Time.deltaTime;
        if (m_timeChecker <= 0.0f)
        {
            foreach (exSprite image in m_images)
                image.enabled = !image.enabled;

            m_timeChecker = 0.1f;
        }
	}
}
