using UnityEngine;

/// <summary>
/// Bottom frame that takes bullet updates only outside the play scene.
/// </summary>
public sealed class BottomFrame : BaseFrame
{
    //------------------------------------------
    // 탄알 부족 경고 관련
    //------------------------------------------
    private BulletsWarningNoti m_bulletsWarning;

    // 현재 Scene이 PlayScene인지 호출 시마다 체크하지 않도록 하기 위한 bool 형 변수
    private bool m_isPlayScene = false;


    protected override void Awake()
    {
        base.Awake();

        // 탄알 부족 경고 찾기
        m_bulletsWarning = FindObjectOfType(typeof(BulletsWarningNoti)) as BulletsWarningNoti;

        // 현재 Scene이 PlayScene인지 확인
        m_isPlayScene = (Scene.CurInstance as PlayScene) == null ? false : true;

        // 현재 Scene이 PlayScene이 아닐 때만 탄알 갱신 메세지를 받도록 함
        if (m_isPlayScene == false)
        {
            // Must be matched by the RemoveListener call in OnDestroy under the same condition.
            Messenger.AddListener(Message.MESSAGE_LOCALPLAYER_UPDATE_BULLETS, OnUpdateBullets);
        }
    }

    protected override void Start()
    {
        base.Start();

        // 현재 Scene이 PlayScene이 아닐 때만 탄알 갱신을 호출함
        if (m_isPlayScene == false)
        {
            OnUpdateBullets();
        }
    }

    protected override void OnDestroy()
    {
        // 현재 Scene이 PlayScene이 아닐 때만 리스너를 설정했으므로 PlayScene이 아닐 때만 제거한다
        if (m_isPlayScene == false)
        {
            Messenger.RemoveListener(Message.MESSAGE_LOCALPLAYER_UPDATE_BULLETS, OnUpdateBullets);
        }


        base.OnDestroy();
    }

    //------------------------------------------
    // 총알 관련
    //------------------------------------------

    // 메세지가 호출할 탄창 갯수 갱신 함수
    private void OnUpdateBullets()
    {
    }

    private void ShowBulletsWarningNoti()
    {
        // This depends on a BulletsWarningNoti having been found in Awake.
        m_bulletsWarning.Show();
    }
}
