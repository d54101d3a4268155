using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pop-up notice that stacks with the other live notices; every instance is tracked in a shared
/// static list from Awake until OnDestroy.
/// </summary>
public class Notification : AnimatedDialog
{
    private const float NOTI_HEIGHT = 24.0f;

    // 최대 유지 노티 갯수
    private const int MAXIMUM_NOTI_KEEPING_NUMBER = 5;

    //------------------------------------------
    // 메세지 설정 관련
    //------------------------------------------
    public string m_text;
    public TextMeshController m_textMesh;
    public exSprite[] m_background;
    public float m_delay = 1.0f;

    // 메세지 출력 시간 설정
    public void SetNoti(string text, float delay)
    {
        m_text = text;
        m_delay = delay;
    }

    // 자동 인덱스에 해당하는 문자를 출력 하도록 설정
    public void SetNotiWithId(string textId, float delay)
    {
        m_text = TextManager.Instance.Get(textId);
        m_delay = delay;
    }

    //------------------------------------------
    // 게임 관련
    //------------------------------------------
    static List<Notification> s_list = new List<Notification>();

    // 새로 표시될 노티의 위치를 구한다.
    static Vector3 CalcInitPosition()
    {
        // Needs at least one entry in s_list, which holds because Awake adds this instance before
        // Start runs. With 3 notices the new one starts at y = 150 + 24 * 3 = 222.
        return new Vector3(0, 150.0f + (NOTI_HEIGHT * s_list.Count), s_list[0].m_transform.position.z);
    }

    // 노티들을 붙여(?) 정렬한다.
    static void Alignment()
    {
        if (0 < s_list.Count)
        {
            // Only the newest five are kept; the oldest, at index 0, are destroyed first. With 7
            // live notices, 2 are removed.
            if (MAXIMUM_NOTI_KEEPING_NUMBER < s_list.Count)
            {
                int count = s_list.Count - MAXIMUM_NOTI_KEEPING_NUMBER;
                for (int i = 0; i < count; ++i)
                {
                    Notification notification = s_list[0];
                    Destroy(notification.gameObject);
                    s_list.RemoveAt(0);
                }
            }

            // The top position is computed after trimming, so each surviving notice slides 24
            // units below the one added before it.
            Vector3 position = CalcInitPosition();
            foreach (Notification notification in s_list)
            {
                iTween.MoveTo(notification.gameObject, position, 0.5f);
                position.y -= NOTI_HEIGHT;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // 노티 리스트에 추가
        s_list.Add(this);
    }

    protected override void Start()
    {
        base.Start();

        // 메세지 설정
        m_textMesh.Text = m_text;

        // 텍스트에 맞춰서 백그라운드 길이 설정
        foreach (exSprite back in m_background)
            back.width = m_textMesh.GetBoundingWidth();

        // 자동 닫기 타이머
        m_delay = 2.0f;
        // m_delay is overwritten with 2 just above, so any delay given to SetNoti or SetNotiWithId
        // is not used here.
        Invoke("Close", m_delay);

        // 위치 설정
        m_transform.position = CalcInitPosition();

        // 기존 깔려있는 것들 정렬
        Alignment();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // 노티 리스트에서 제거
        s_list.Remove(this);
    }
}
