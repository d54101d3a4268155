using UnityEngine;

/// <summary>
/// Full-screen fade using an animated quad seen by a dedicated camera; the last one to wake becomes
/// the instance.
/// </summary>
public class FadeController : MonoBehaviour
{
	#region enums
	public enum Type
	{
		FADE_IN,
		FADE_OUT,
	}
	#endregion
	
	#region singleton instance
	private static FadeController s_instance = null;
	public static FadeController Instance
	{
		get
		{
			return s_instance;
		}
	}
	#endregion

	#region member variables
	// 페이드 처리에 사용할 QUAD객체의 Transform
	public Transform		m_panelTransform = null;
	// 페이드 처리에 사용할 AnimationClip
	public AnimationClip	m_fadeInClip = null;
	public AnimationClip	m_fadeOutClip = null;
	// 페이드 처리에 사용할 카메라
	public Camera			m_camera = null;

	public bool				m_fadeOutAtStart = false;
	
	// 렌더러 컴포넌트
	private Renderer		m_renderer = null;
	// Animation 컴포넌트
	private Animation		m_animation = null;
	#endregion

	#region MonoBehaviour function
	void Awake()
	{
		s_instance = this;
		
		m_animation = animation;
		m_renderer = m_panelTransform.gameObject.GetComponent<Renderer>();
		m_renderer.enabled = m_fadeOutAtStart;
		
		// 화면 페이드 아웃을 보여주기 위한 카메라는 기본적으로 동작하지 않게 하기
		m_camera.enabled = m_fadeOutAtStart;
		
		// 툭정 카메라의 ViewPort에 정확히 들어오도록 객체의 크기를 조절함
		Vector3 viewportRight = m_camera.ViewportToWorldPoint(Vector3.right);
		Vector3 viewportUp = m_camera.ViewportToWorldPoint(Vector3.up);
		// 단위가 1미터이므로 그대로 가로 세로의 값을 구해서 스케일을 지정함
		float width = viewportRight.x * 2.0f;
		float height = viewportUp.y * 2.0f;
		m_panelTransform.localScale = new Vector3(width, height, 1.0f);
	}
	
	void Start ()
	{	
	}
	
	void OnDestroy()
	{
		s_instance = null;
	}
	#endregion

	#region interface method
	// 일정 시간 동안 페이드 아웃 처리
	public void FadeOut(float time)
	{
		// 화면 페이드 아웃을 보여주기 위한 카메라가 동작하도록 함
		m_camera.enabled = true;
		m_renderer.enabled = true;
		// This sets playback speed, not duration: a larger value makes the fade faster.
		m_animation[m_fadeOutClip.name].speed = time;
		m_animation.Play(m_fadeOutClip.name);
	}

	// 일정 시간 동안 페이드 인 처리
	public void FadeIn(float time)
	{
		m_animation[m_fadeInClip.name].speed = time;
		m_animation.Play(m_fadeInClip.name);

		// The wait is the clip length divided by the playback speed, so the camera is turned off
		// when the clip actually ends.
		Invoke("OnCompletedFadeIn", m_fadeInClip.length / time);
	}

	private void OnCompletedFadeIn()
	{
		// 화면 페이드 아웃을 보여주기 위한 카메라가 동작을 멈추도록 함
		m_camera.enabled = false;
		m_renderer.enabled = false;
	}
	#endregion
}
