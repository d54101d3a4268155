/*
 * Base camera controller reached through the static Instance, which Awake sets and OnDestroy
 * clears. SetCamera has to run before zooming or converting points, because it caches the Camera,
 * its transform, the starting field of view and any AudioListener on it. SetTarget caches the
 * followed object and notifies its Entity. Zoom sets the field of view relative to the stored
 * default, either at once or through an iTween value tween that feeds OnUpdateZoom. Shake, Focus,
 * Top and Restore are empty virtual hooks that ASThirdPersonCamera overrides.
 */
using UnityEngine;
using System.Collections;

public class ASCamera : MonoBehaviour
{
    public static ASCamera Instance = null;

    public Camera m_camera;
	protected Transform m_targetTransform;
	protected GameObject m_targetObject;
    protected Entity m_targetEntity;

    protected Transform m_cameraTransform = null;

    private AudioListener m_audioListener = null;

    private float m_defFieldOfView = 0.0f;
    private float m_fieldOfView = 0.0f;

    public GameObject Target
    {
        get { return m_targetObject; }
    }

    public virtual void Awake()
    {
        Instance = this;
    }

    public virtual void Start()
    {

    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void EnableAudioListener(bool enable)
    {
        if (null != m_audioListener)
        {
            m_audioListener.enabled = enable;
        }
    }

    public virtual void SetCamera(Camera camera)
    {
		m_camera = camera;
        m_cameraTransform = m_camera.transform;

		// Default and current field of view both start from the camera's value, and Zoom always
		// scales from the default.
		m_defFieldOfView = m_fieldOfView = camera.fov;

		m_audioListener = camera.gameObject.GetComponent<AudioListener>();
    }
	
	public virtual void SetTarget(GameObject targetObject)
	{
		m_targetObject		= targetObject;
		// targetObject must not be null, since its transform and components are read at once.
		m_targetTransform	= targetObject.transform;
        m_targetEntity = targetObject.GetComponent<Entity>();

        Entity entity = targetObject.GetComponent<Entity>();
        // Only targets that carry an Entity are told which camera now follows them.
        if (null != entity)
        {
            entity.OnCameraFocus(m_camera);
        }
    }

    public GameObject GetTarget()
    {
		return m_targetObject;
    }

	public virtual void Shake(float time)
	{
	}

    public Vector3 WorldToViewportPoint(Vector3 worldPosition)
    {
        return m_camera.WorldToViewportPoint(worldPosition);
    }

    /// <summary>
    /// Receives each interpolated value from the iTween tween that Zoom starts, by the method name
    /// given as "onupdate".
    /// </summary>
    void OnUpdateZoom(float fov)
    {
        m_camera.fov = fov;
    }

    public void Zoom(float rate, float time)
    {
        // 최초에 보고있던 FOV가 바뀌지 않았으면 현재 FOV로 초기화
        if (0 >= m_defFieldOfView)
        {
            m_defFieldOfView = m_camera.fov;
        }

        if (0.0f < time)
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", m_camera.fov);
            // Target is def * (2 - rate); e.g. default 60 with rate 1.2 gives 60 + (60 - 72) = 48,
            // and rate 0.5 gives 90.
            ht.Add("to", m_defFieldOfView + (m_defFieldOfView - (m_defFieldOfView * rate)));
            ht.Add("time", time);
            ht.Add("easetype", "easeInCubic");
            ht.Add("onupdate", "OnUpdateZoom");
            ht.Add("onupdateparam", m_fieldOfView);
            iTween.ValueTo(gameObject, ht);
        }
        else
        {
            m_camera.fov = m_defFieldOfView + (m_defFieldOfView - (m_defFieldOfView * rate));
        }
    }

    public void RestoreToDefaultZoom(float time)
    {
        // Rate 1 gives def * (2 - 1) = def, so this eases back to the stored default.
        Zoom(1.0f, time);
    }

	public virtual void Focus()
	{
	}

	public virtual void Top()
	{
	}

	public virtual void Restore()
	{
	}

}
