using System.Collections;
using UnityEngine;

/// <summary>
/// Speech bubble that follows a world object on screen, stays for about 3 seconds, then shrinks and
/// goes back to the object pool.
/// </summary>
public class TextBalloon : MonoBehaviour
{
    // 문자열 출력 대상
    public TextMeshController m_textMeshController;

    // 백그라운드
    public exSpriteBorder m_backBorder;

    // 문구 활성화되고 출력될 음성
    public AudioClip m_activateSoundClip;

    // 메세지를 출력하는 대상 트랜스폼
    private Transform m_targetTransform = null;

    // 캐쉬 트랜스폼
    private Transform m_transform;

    // 출력이 되었는지를 결졍함
    private bool m_activated = false;

    // 출력 리소스 설정을 위한 오프셋
    private Vector3 m_offset = Vector3.zero;

    // 출력 후에 지나간 시간
    private float m_activatedTime;

    private void Awake()
    {
        // 캐쉬 트랜스폼
        m_transform = transform;
    }

    // 표시할 텍스트 설정
    public void SetMessage(GameObject targetObject, Vector3 offset, string textId)
    {
        // 스케일 초기화
        m_transform.localScale = Vector3.one;

        // 오프셋 설정
        m_offset = offset;

        // 메세지의 출력 대상
        m_targetTransform = targetObject.transform;

        // 텍스트 설정
        m_textMeshController.Text = TextManager.Instance.Get(textId);

        // 스프라이트의 너비 설정
        m_backBorder.width = m_textMeshController.GetBoundingWidth() + 50;
        // Padding around the text: a 100 by 20 text gets a 150 by 50 border.
        m_backBorder.height = m_textMeshController.GetBoundingHeight() + 30;

        // 출력 시각 기록
        m_activatedTime = Time.time;

        // Scale starts at zero so the tween below pops the bubble open in 0.35 seconds.
        m_transform.localScale = Vector3.zero;

        // 이팩트 출력
        Hashtable arguments = new Hashtable();
        arguments.Add("x", 1.0f);
        arguments.Add("y", 1.0f);
        arguments.Add("z", 1.0f);
        arguments.Add("time", 0.35f);
        arguments.Add("easetype", "easeOutBack");

        iTween.ScaleTo(gameObject, arguments);

        // 활성화 되었음
        m_activated = true;

        // 말풍선의 오프셋 조정
        if (null != targetObject.renderer)
        {
            // When the target has a renderer, this replaces the offset passed in with 1.5 times
            // its height. A height of 2 gives an offset of 3 on y.
            m_offset = new Vector3(0.0f, targetObject.renderer.bounds.max.y - targetObject.renderer.bounds.min.y, 0.0f) * 1.5f;
        }

        if (null != m_activateSoundClip)
        {
            AudioSystem.Instance.PlayEffect(m_activateSoundClip);
        }
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Clearing the target stops LateUpdate from moving the bubble until SetMessage is called
    /// again.
    /// </summary>
    private void OnDisable()
    {
        m_targetTransform = null;
    }

    private void LateUpdate()
    {
        // 메세지 출력 대상이 아닌 경우
        if (null == m_targetTransform || false == m_activated)
        {
            return;
        }

        // 말풍선을 타겟을 추종 하도록 함
        Vector3 position = UIGenerator.Instance.WorldToScreenPosition(m_targetTransform.position + m_offset);
        // A fixed z of 50 sets the bubble's depth in front of the UI camera.
        position.z = 50;
        m_transform.position = position;
        m_transform.rotation = Quaternion.identity;

        // 3초가 지난 후에
        float time = Time.time - m_activatedTime;
        // m_activated is cleared first so the shrink tween and the delayed removal are started
        // only once.
        if (time > 3.0f)
        {
            // 점점 작아지도록 함
            m_activated = false;
            Hashtable arguments = new Hashtable();
            arguments.Add("x", 0.0f);
            arguments.Add("y", 0.0f);
            arguments.Add("z", 0.0f);
            arguments.Add("time", 0.35f);
            arguments.Add("easetype", "easeOutBack");
            iTween.ScaleTo(gameObject, arguments);

            // 0.3 초 후에 삭제 되도록 함
            Invoke("_Destroy", 0.3f);
        }
    }

    private void _Destroy()
    {
        ObjectPoolManager.Destroy(gameObject);
    }
}
