using UnityEngine;

/// <summary>
/// Base for dialogs that pause play while open; it resumes only if it was the one that paused.
/// </summary>
public class SystemDialog : Dialog
{
    // 이미 일시정지된지 여부
    private bool m_alreadyPaused = false;

    protected override void Present()
    {
        // 이미 일시 정지 상태인 경우에 일시정지 기능을 동작하지 않는다.
        m_alreadyPaused = PauseSystem.IsPaused();
        // If play was already paused when the dialog opened, it stays paused when the dialog
        // closes.
        if (!m_alreadyPaused)
        {
            PauseSystem.Pause();
        }

        // 다이얼로그 표시
        base.Present();
    }

    protected override void OnClosed()
    {
        base.OnClosed();

        // 이미 일시 정지 상태인 경우에 일시정지 기능을 동작하지 않는다.
        if (!m_alreadyPaused)
        {
            PauseSystem.Resume();
        }
    }
}
