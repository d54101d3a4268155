using UnityEngine;

/// <summary>
/// Scene HUD factory: makes notices, speech balloons, progress bars, the mission start banner and
/// the item recommendation dialog from the prefabs it is wired to, and maps world points into the
/// UI camera's space. The UI lives around the UI camera's origin, so the notices and dialogs place
/// themselves in world space; the banner and the progress bar are put under the UI camera at their
/// prefab's local position.
/// </summary>
public class UIGenerator : MonoBehaviour
{
	#region singleton
	private static UIGenerator s_instance = null;
	/// <summary>
	/// Null in scenes without a generator, and after it is destroyed.
	/// </summary>
	public static UIGenerator Instance
	{
		get { return s_instance; }
	}
	#endregion

	#region member variables
	public Camera		m_uiCamera;

	public GameObject	m_notificationPrefab;
	public GameObject	m_textBalloonPrefab;
	public GameObject	m_entityProgressBarPrefab;
	public GameObject	m_missionStartPrefab;
	public GameObject	m_itemRecommendDialogPrefab;

	/// <summary>
	/// Balloon offset above a target without a renderer; TextBalloon replaces it from the
	/// renderer's height otherwise.
	/// </summary>
	public Vector3		m_textBalloonOffset = new Vector3(0.0f, 2.0f, 0.0f);
	#endregion

	#region MonoBehaviour function
	void Awake()
	{
		s_instance = this;

		// Without a wired camera, the first camera of the UI manager is used.
		if (null == m_uiCamera && null != UIManager.instance && 0 < UIManager.instance.uiCameras.Length)
			m_uiCamera = UIManager.instance.uiCameras[(int)ECamera.WEB_UI].camera;
	}

	void OnDestroy()
	{
		if (this == s_instance)
			s_instance = null;
	}
	#endregion

	#region method
	/// <summary>
	/// The point's place on the main camera's screen, as a point in the UI camera's world space.
	/// The z is the distance from the main camera; callers set their own depth.
	/// </summary>
	public Vector3 WorldToScreenPosition(Vector3 world)
	{
		Camera mainCamera = Camera.main;
		if (null == mainCamera || null == m_uiCamera)
			return world;

		Vector3 viewport = mainCamera.WorldToViewportPoint(world);
		return m_uiCamera.ViewportToWorldPoint(viewport);
	}

	/// <summary>
	/// The width and height of the screen in the world units of the UI camera that draws the
	/// layer (the first one whose culling mask holds it), or of m_uiCamera.
	/// </summary>
	public Vector2 GetScreenSize(int layer)
	{
		Camera camera = m_uiCamera;
		if (null != UIManager.instance)
		{
			foreach (EZCameraSettings settings in UIManager.instance.uiCameras)
			{
				if (null != settings.camera && 0 != (settings.camera.cullingMask & (1 << layer)))
				{
					camera = settings.camera;
					break;
				}
			}
		}

		if (null == camera)
			return new Vector2(Screen.width, Screen.height);

		Vector3 min = camera.ViewportToWorldPoint(Vector3.zero);
		Vector3 max = camera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
		return new Vector2(max.x - min.x, max.y - min.y);
	}

	private Notification CreateNotification()
	{
		if (null == m_notificationPrefab)
			return null;

		GameObject go = (GameObject)Instantiate(m_notificationPrefab);
		return go.GetComponent<Notification>();
	}

	public void ShowNotification(string text, float time)
	{
		Notification notification = CreateNotification();
		if (null != notification)
			notification.SetNoti(text, time);
	}

	/// <summary>
	/// Shown for the prefab's own delay.
	/// </summary>
	public void ShowNotification(string text)
	{
		Notification notification = CreateNotification();
		if (null != notification)
			notification.SetNoti(text, notification.m_delay);
	}

	public void ShowNotificationWithId(string id, float time)
	{
		Notification notification = CreateNotification();
		if (null != notification)
			notification.SetNotiWithId(id, time);
	}

	public void ShowNotificationWithId(string id)
	{
		Notification notification = CreateNotification();
		if (null != notification)
			notification.SetNotiWithId(id, notification.m_delay);
	}

	/// <summary>
	/// Balloons are pooled; each one follows its target and returns itself to the pool.
	/// </summary>
	public void ShowTextBalloon(GameObject target, string id)
	{
		if (null == target)
			return;

		GameObject go = ObjectPoolManager.Spawn(m_textBalloonPrefab, WorldToScreenPosition(target.transform.position + m_textBalloonOffset), Quaternion.identity);
		if (null == go)
			return;

		TextBalloon balloon = go.GetComponent<TextBalloon>();
		if (null != balloon)
			balloon.SetMessage(target, m_textBalloonOffset, id);
	}

	/// <summary>
	/// Puts an instance of the prefab under the UI camera at the prefab's local position.
	/// </summary>
	private GameObject InstantiateOnUICamera(GameObject prefab)
	{
		if (null == prefab)
			return null;

		GameObject go = (GameObject)Instantiate(prefab);
		if (null != m_uiCamera)
		{
			Transform t = go.transform;
			t.parent = m_uiCamera.transform;
			t.localPosition = prefab.transform.localPosition;
			t.localRotation = prefab.transform.localRotation;
		}
		return go;
	}

	/// <summary>
	/// The bar starts hidden; the caller activates it and it destroys itself when inactivated.
	/// </summary>
	public EntityProgressBar ShowEntityProgressBar()
	{
		GameObject go = InstantiateOnUICamera(m_entityProgressBarPrefab);
		if (null == go)
			return null;

		return go.GetComponent<EntityProgressBar>();
	}

	/// <summary>
	/// The banner plays its clip and destroys itself.
	/// </summary>
	public void ShowMissionStart()
	{
		InstantiateOnUICamera(m_missionStartPrefab);
	}

	/// <summary>
	/// The scene waits for the dialog, which activates the scene's trigger when it closes; without
	/// a dialog the trigger is activated at once.
	/// </summary>
	public void ShowItemRecommendDialog(PlayScene scene, Goods goods)
	{
		ItemRecommandDialog dialog = null;
		if (null != m_itemRecommendDialogPrefab)
		{
			GameObject go = (GameObject)Instantiate(m_itemRecommendDialogPrefab);
			dialog = go.GetComponent<ItemRecommandDialog>();
		}

		if (null != dialog)
			dialog.Initialize(scene, goods);
		else
			scene.ActivateTrigger();
	}
	#endregion
}
