using System.Collections;
using UnityEngine;
/// <summary>
/// Bar with board and leave buttons for a vehicle; on leave the bar shrinks and then destroys
/// itself.
/// </summary>
public class VehicleControlBar : MonoBehaviour
{
    // 타고 있는 Vehicle 정보
    private Vehicle m_vehicle;

    // 탑승중 를 나타냄.
    private bool m_isBoarding;

    // 탑승하고 있을 때 활성화 되는 버튼
    public GameObject m_boardingButton;

    // 무기에 내렸을 때 활성화 되는 버튼
    public GameObject m_alightButton;

    // 캐쉬했던 위치
    private Transform m_transform;

    private void Awake()
    {
        // 캐쉬했던 위치 설정

        m_transform = transform;

        // 처음에는 크기를 0으로 설정
        m_transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Destroyed outright here, not returned to a pool.
    /// </summary>
    private void _Destroy()
    {
        Destroy(gameObject);
    }

    //  초기 설정 하기
    private void Start()
    {
        // 탈 것 버튼만 보이도록 함
        m_boardingButton.transform.localScale = Vector3.one;
        m_alightButton.transform.localScale = Vector3.zero;
    }


    public void SetVehicle(Vehicle vehicle)
    {
        m_vehicle = vehicle;
    }

    public void Activate()
    {
        // Between scale.
        Hashtable arguments = new Hashtable();
        arguments.Add("x", 1f);
        arguments.Add("y", 1f);
        arguments.Add("z", 1f);
        arguments.Add("time", 0.25f);                        //0.25초간의
        arguments.Add("easetype", "easeOutBack");

        iTween.ScaleTo(gameObject, arguments);
    }

    public void Inactivate()
    {
        // A player still on board is put out first, since the alight button goes with the bar.
        if (m_isBoarding)
            m_vehicle.SetDriver(null);

        // The moving pad is turned back on before the bar goes away, so the player can move again.
        VirtualPadController virtualPadController = FindObjectOfType(typeof(VirtualPadController)) as VirtualPadController;
        if (null != virtualPadController)
        {
            virtualPadController.EnableMovingPad();
        }

        // 종료시에 연출
        Hashtable arguments = new Hashtable();
        arguments.Add("x", 0f);
        arguments.Add("y", 0f);
        arguments.Add("z", 0f);
        arguments.Add("time", 0.25f);
        arguments.Add("easetype", "easeInBack");
        iTween.ScaleTo(gameObject, arguments);

        // 컨트롤 바 삭제
        Invoke("_Destroy", 0.25f);
    }

    // 버튼 활성화
    private void ActivateButton(GameObject go)
    {
        // 버튼 보이기
        Hashtable arguments = new Hashtable();
        arguments.Add("x", 1f);
        arguments.Add("y", 1f);
        arguments.Add("z", 1f);
        arguments.Add("time", 0.25f);                        //0.25초간의
        arguments.Add("easetype", "easeOutBack");

        iTween.ScaleTo(go, arguments);
    }

    // 버튼 비활성화
    private void InactivateButton(GameObject go)
    {
        Hashtable arguments = new Hashtable();
        arguments.Add("x", 0f);
        arguments.Add("y", 0f);
        arguments.Add("z", 0f);
        arguments.Add("time", 0.25f);
        arguments.Add("easetype", "easeInBack");

        iTween.ScaleTo(go, arguments);
    }

    public void OnSelectedBoarding()
    {
        // Boarding happens only if a local player exists and is alive; SetVehicle must have been
        // called first.
        if (null != LocalPlayer.Instance && LocalPlayer.Instance.IsLive())
        {
            // 로컬 플레이어를 탈 것의 운전자로 설정
            m_vehicle.SetDriver(LocalPlayer.Instance);
            m_isBoarding = true;

            // 내릴 것 버튼 활성화
            ActivateButton(m_alightButton);
            // 탈 것 버튼 비 활성화
            InactivateButton(m_boardingButton);

            //장치에서 무기를 동시에 사용해서 장치로 이동할 경우 자세를 잡지 못하는 문제 해결.
            VirtualPadController virtualPadController = FindObjectOfType(typeof(VirtualPadController)) as VirtualPadController;
            if (null != virtualPadController)
            {
                // The moving pad is turned off while driving, so the pad cannot move the player at
                // the same time.
                virtualPadController.DisableMovingPad();
            }
        }
    }

    public void OnSelectedAlight()
    {
        // 탈 것의 운전자 해제
        m_vehicle.SetDriver(null);
        m_isBoarding = false;

        // 탈 것 버튼 활성화
        ActivateButton(m_boardingButton);
        // 내릴 것 버튼 비 활성화
        InactivateButton(m_alightButton);

        VirtualPadController virtualPadController = FindObjectOfType(typeof(VirtualPadController)) as VirtualPadController;
        if (null != virtualPadController)
        {
            virtualPadController.EnableMovingPad();
        }
    }


}
