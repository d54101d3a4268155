using UnityEngine;

/// <summary>
/// Title and content dialog with either two buttons or one, picked by whether a positive handler is
/// given.
/// </summary>
public class SystemEventResultDialog : SystemDialog
{
    //------------------------------------------
    // 싱글턴 관련
    //------------------------------------------
    static SystemEventResultDialog s_instance = null;

    public static SystemEventResultDialog Instance { get { return s_instance; } }

    //------------------------------------------
    // UI 컨트롤 관련
    //------------------------------------------
    public TextMeshController m_titleText;      // 메세지 출력 텍스트
    public TextMeshController m_contentsText;   // 메세지 출력 텍스트

    public GameObject m_selectGroup;            // 선택 버튼
    public GameObject m_singleGroup;            // 단일 버튼

    //------------------------------------------
    // 자동 인덱스에 해당하는 문자열을 표시 함
    public static void ShowMessage(string title, string message, System.Action positiveHandler, System.Action negativeHandler)
    {
        // 다이얼로그가 없다면 생성
        if (null == s_instance)
        {
            GameObject dialogResource = Resources.Load("GUI/SYSTEM_EVENT_RESULT_DIALOG", typeof(GameObject)) as GameObject;
            if (null != dialogResource)
            {
                GameObject dialogObject = Instantiate(dialogResource) as GameObject;
                dialogObject.name = "- SYSTEM EVENT RESULT DIALOG -";
                s_instance = dialogObject.GetComponent<SystemEventResultDialog>();
            }
        }

        // 표시
        if (null != s_instance)
        {
            s_instance._ShowMessage(title, message, positiveHandler, negativeHandler);
        }
    }

    public static void CloseMessage()
    {
        // 다이얼로그 닫기
        if (null != s_instance)
        {
            s_instance.Close();
        }
    }

    //------------------------------------------
    // 게임 관련
    //------------------------------------------

    // Ok 버튼을 선택하지 여부
    private bool m_selectedPositive = false;

    // Ok 버튼을 눌렀을 경우 호출될 대리자
    private System.Action m_positiveHandler;

    // Cencel 버튼을 눌렀을 경우 호출될 대리자
    private System.Action m_negativeHandler;

    protected override void Awake()
    {
        base.Awake();
        s_instance = this;
        // This dialog can be closed by the user.
        m_isColseable = true;
    }

    private void _ShowMessage(string title, string message, System.Action positiveHandler, System.Action negativeHandler)
    {
        // 핸들러 설정
        m_positiveHandler = positiveHandler;

        // With no positive handler only the single button group shows, and closing it runs the
        // negative handler.
        if (m_positiveHandler == null)
        {
            m_selectGroup.SetActive(false);
            m_singleGroup.SetActive(true);
        }
        else
        {
            m_selectGroup.SetActive(true);
            m_singleGroup.SetActive(false);
        }

        // 핸들러 설정
        m_negativeHandler = negativeHandler;

        // 텍스트 설정
        m_titleText.Text = title;
        m_contentsText.Text = message;
    }

    /// <summary>
    /// s_instance is cleared before the base teardown, so the static Show and Close calls see no
    /// instance during destruction.
    /// </summary>
    protected override void OnDestroy()
    {
        s_instance = null;
        base.OnDestroy();
    }

    // 창을 닫음
    public override void Close()
    {
        // 선택 확인
        if (m_selectedPositive)
        {
            if (null != m_positiveHandler) m_positiveHandler();
        }
        else
        {
            if (null != m_negativeHandler) m_negativeHandler();
        }

        // 닫기
        base.Close();
    }

    private void OnSelectedPositive()
    {
        // Ok 버튼이 선택됨
        m_selectedPositive = true;
        Close();
    }

    private void OnSelectedNegative()
    {
        // Ok 버튼이 선택되지 않음
        m_selectedPositive = false;
        Close();
    }
}
