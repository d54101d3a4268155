using UnityEngine;

/// <summary>
/// One-button message box that pauses play through SystemDialog and runs a handler once it has
/// closed.
/// </summary>
public class SystemConfirmDialog : SystemDialog
{
    //------------------------------------------
    // 싱글턴 관련
    //------------------------------------------
    static SystemConfirmDialog s_instance = null;

    public static SystemConfirmDialog Instance { get { return s_instance; } }

    //------------------------------------------
    // 게임 관련
    //------------------------------------------
    public TextMeshController m_message;    // 메세지 출력 텍스트
    public GameObject m_confirmButton;      // 확인 버튼

    // Ok 버튼을 눌렀을 경우 호출될 대리자
    private System.Action m_confirmHandler = null;

    // 자동 인덱스에 해당하는 문자열을 표시 함
    public static void ShowMessage(string message, System.Action confirmHandler)
    {
        // 다이얼로그가 없다면 생성
        if (null == s_instance)
        {
            // Created on demand from Resources; if the prefab is missing, nothing is shown and no
            // error is raised.
            GameObject dialogResource = Resources.Load("GUI/SYSTEM_CONFIRM_DIALOG", typeof(GameObject)) as GameObject;
            if (null != dialogResource)
            {
                GameObject dialogObject = Instantiate(dialogResource) as GameObject;
                dialogObject.name = "- SYSTEM CONFIRM DIALOG -";
                s_instance = dialogObject.GetComponent<SystemConfirmDialog>();
            }
        }

        // 표시
        if (null != s_instance)
        {
            // Reusing an open instance replaces its text and its pending handler, so the earlier
            // handler is never called.
            s_instance._ShowMessage(message, confirmHandler);
        }
    }

    public static void ShowMessage(string message)
    {
        ShowMessage(message, null);
    }

    // 입력 문자열을 표시 함
    public static void ShowMessageIndirect(string message, System.Action confirmHandler)
    {
        // 다이얼로그가 없다면 생성
        if (null == s_instance)
        {
            GameObject dialogResource = Resources.Load("GUI/SYSTEM_CONFIRM_DIALOG", typeof(GameObject)) as GameObject;
            if (null != dialogResource)
            {
                GameObject dialogObject = Instantiate(dialogResource) as GameObject;
                dialogObject.name = "- SYSTEM CONFIRM DIALOG -";
                s_instance = dialogObject.GetComponent<SystemConfirmDialog>();
            }
        }

        // 표시
        if (null != s_instance)
        {
            s_instance._ShowMessageIndirect(message, confirmHandler);
        }
    }

    public static void ShowMessageIndirect(string message)
    {
        ShowMessageIndirect(message, null);
    }

    public static void CloseMessage()
    {
        // 다이얼로그 닫기
        if (null != s_instance)
        {
            s_instance.Close();
        }
    }

    // 자동 인덱스에 해당하는 문자열을 표시 함
    public void _ShowMessage(string message, System.Action confirmHandler)
    {
        // 텍스트 설정
        m_message.Text = TextManager.Instance.Get(message);

        // 핸들러 설정
        m_confirmHandler = confirmHandler;

        // 다이얼로그 표출
        Open();
    }

    // 입력 문자열을 표시 함
    public void _ShowMessageIndirect(string message, System.Action confirmHandler)
    {
        m_message.Text = message;
        m_confirmHandler = confirmHandler;
        Open();
    }

    /// <summary>
    /// The handler runs after the base close and pause handling. s_instance is cleared before it,
    /// so a message the handler shows loads a fresh dialog.
    /// </summary>
    protected override void OnClosed()
    {
        base.OnClosed();
        s_instance = null;
        if (null != m_confirmHandler) m_confirmHandler();
    }

    private void OnSelectedOk()
    {
        Close();
    }
}
