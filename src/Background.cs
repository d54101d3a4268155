using UnityEngine;

/// <summary>
/// Stretches a background sprite to the height of the UI camera's view, keeping its aspect ratio
/// when it is widened.
/// </summary>
public class Background : MonoBehaviour
{
    // 배경 스프라이트
    public exSprite m_sprite;

    // 수평 확장 여부
    public bool m_expandHor = true;

    // 수직 확장 여부
    public bool m_expandVer = true;

    void Awake()
    {
        // UI 카메라
        Camera camera = UIManager.instance.uiCameras[(int)ECamera.WEB_UI].camera;

        // 스크린의 실제 크기를 월드좌표로 변환
        Vector3 scale = camera.ViewportToWorldPoint(Vector3.up);

        // The original size is saved first, because the new width uses the original height for the
        // ratio.
        float width = m_sprite.width;
        float height = m_sprite.height;

        if (m_expandVer)
            m_sprite.height = scale.y * 2;

        if (m_expandHor)
            m_sprite.width = width * (scale.y * 2 / height);
    }
}
