using UnityEngine;

/// <summary>
/// Sets the UI orthographic size from the screen aspect ratio.
/// </summary>
public class UICameraController : MonoBehaviour {

    private const float MIN_ASPECT_RATIO = 1.34f;
    private const float BASE_ASPECT_RATIO = 1.5f;
    private const float BASE_SCREEN_HEIGHT = 640.0f;

    private Camera m_camera = null;

    void Awake()
    {
        m_camera = GetComponent<Camera>();

        float baseAspectRatio = BASE_SCREEN_HEIGHT;
        // Both values are floats, so the ratio keeps its fraction. Example: 1024x768 gives 1.33,
        // which selects the 768 branch.
        float aspectRatio = m_camera.pixelWidth / m_camera.pixelHeight;

        if (aspectRatio < BASE_ASPECT_RATIO)
        {
            if (aspectRatio < MIN_ASPECT_RATIO)
            {
                baseAspectRatio = 768.0f;
            }

            // Orthographic size is half the visible height, so 640 shows 640 units and 768 shows
            // 768 units.
            m_camera.orthographicSize = baseAspectRatio * 0.5f;
        }
        else
        {
            m_camera.orthographicSize = 320.0f;
        }
    }

}
