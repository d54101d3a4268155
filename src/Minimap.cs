/*
 * Draws a top-down minimap in which a dedicated camera turns world positions into viewport space.
 * A textured mesh shows a window of the map texture: m_defScale sets the window's size, and its
 * offset follows m_target so the target stays centred. Objects register through the static Add and
 * Remove calls, which forward to the single live instance; each gets a pooled Indicator icon for
 * its Category, keyed by its instance ID. LateUpdate scrolls the texture before UpdateCategories
 * places the icons, because icon placement is measured from that scroll. SetMinimapInfo supplies
 * the texture, camera size and camera position.
 */
using UnityEngine;
using System.Collections.Generic;

public class Minimap : MonoBehaviour
{
    /// <summary>
    /// Values below _COUNT double as indexes into m_categoryIconPregsbs; a category at or past that
    /// array's length gets no icon and is never tracked.
    /// </summary>
    public enum Category : int
    {
        ENEMY   = 0,
        TARGET,
        LOCATION,
        KEY,
        QUESTION,
        FRIEND,
        TURRET,
        _COUNT,

        _UNKNOWN,
    }

    /// <summary>
    /// Owns one instantiated icon parented under the map group; when its target goes, the icon is
    /// hidden and kept for reuse instead of being destroyed.
    /// </summary>
    public class Indicator
    {
        public bool m_activated;

        public Category m_category;
        public GameObject m_target;
        public GameObject m_icon;

        public Transform m_targetTransform;
        public Transform m_iconTransform;

        public Indicator(Transform parent, Category category, GameObject prefab)
        {
            m_category      = category;
            m_icon          = (GameObject)GameObject.Instantiate(prefab);
            m_iconTransform = m_icon.transform;
            m_iconTransform.parent  = parent;
        }

        /// <summary>
        /// Binds the icon to a new target, names it after the target and resets it to the map
        /// centre until the next placement.
        /// </summary>
        public void Active(GameObject target)
        {
            m_activated             = true;
            m_target                = target;
            m_targetTransform       = target.transform;

            m_iconTransform.localPosition = Vector3.zero;
            m_icon.SetActive(true);
            m_icon.name = target.name;
        }

        public void Inactive()
        {
            m_activated             = false;
            m_icon.SetActive(false);
        }
    }

    public Camera       m_camera;
    public exSprite     m_conver;
    public GameObject   m_renderMesh;
    public Transform    m_mapGroup;
    public GameObject   m_targetIcon;

    public GameObject[] m_categoryIconPregsbs = null;

    public Transform    m_target                = null;

    public float        m_mapSize               = 250.0f;
    /// <summary>
    /// Fraction of the map texture visible on each axis: 1 shows the whole texture, 0.25 a quarter
    /// of its width and height.
    /// </summary>
    private float       m_defScale              = 0.25f;
    private Vector2     m_mapScrollPos          = Vector2.zero;
    /// <summary>
    /// Active indicators keyed by the tracked GameObject's GetInstanceID.
    /// </summary>
    private Dictionary<int, Indicator> m_targetTable = new Dictionary<int, Indicator>();
    /// <summary>
    /// Hidden indicators per category waiting to be reused by _Add.
    /// </summary>
    private Dictionary<Category, List<Indicator>> m_targetPool = new Dictionary<Category, List<Indicator>>();

    private Material    m_mapMaterial            = null;

    private static Minimap s_instance = null;

    void Awake()
    {
        s_instance                  = this;
        m_camera.enabled            = true;
        // Reading renderer.material gives this renderer its own material instance, so offset and
        // scale changes stay local to this mesh.
        m_mapMaterial               = m_renderMesh.renderer.material;
        m_renderMesh.transform.localScale = Vector3.one * m_mapSize;
    }

    void OnDestroy()
    {
        s_instance              = null;
    }

    // Use this for initialization
	void Start ()
    {
        
        // Keeps the viewport's origin and height and derives its width from the height and the
        // camera aspect.
        m_camera.rect           = new Rect(m_camera.rect.x, m_camera.rect.y, m_camera.rect.height / m_camera.aspect, m_camera.rect.height);
        // A culling mask of 0 renders no layers; the code uses this camera for
        // WorldToViewportPoint.
        m_camera.cullingMask    = 0;

        m_conver.width          = m_mapSize;
        m_conver.height         = m_mapSize;
	}

    // Update is called once per frame
    void LateUpdate()
    {
        if(null == m_target)
            return;

        // At full scale the whole texture shows with no scroll. Otherwise the offset puts the
        // target at the window centre: a target at viewport 0.5 with scale 0.25 gives offset
        // 0.375, showing 0.375 to 0.625.
        if(m_defScale == 1.0f)
            m_mapScrollPos = Vector2.zero;
        else
        {
            Vector3 pos     = m_camera.WorldToViewportPoint(m_target.position);
            m_mapScrollPos.x = pos.x - m_defScale * 0.5f;
            m_mapScrollPos.y = pos.y - m_defScale * 0.5f;
        }

        m_mapMaterial.SetTextureOffset("_MainTex", m_mapScrollPos);
        UpdateCategories();
    }

    /// <summary>
    /// Subtracts the window centre from the viewport position and divides by m_defScale, which
    /// gives -0.5 to 0.5 across the visible window, then scales by m_mapSize. With scale 0.25 and
    /// the centre at 0.5, viewport x 0.6 becomes 0.4, or 100 on a 250 map.
    /// </summary>
    Vector3 GetMinimapPosition(Vector3 worldPosition, float depth)
    {
        Vector3 position    = m_camera.WorldToViewportPoint(worldPosition);
        position.x          -= (m_mapScrollPos.x + m_defScale * 0.5f);
        position.y          -= (m_mapScrollPos.y + m_defScale * 0.5f);
        position            *= (1.0f / m_defScale);

        Vector3 screenPos   = Vector3.zero;
        screenPos           = position * m_mapSize;
        screenPos.z         = depth;

        return screenPos;
    }

    void UpdateCategories()
    {
        if(null == m_target)
            return;

        Vector3 screenPos   = Vector3.zero;
        // Rotates the target's own icon about the map's Z axis by the negative of its world yaw.
        m_targetIcon.transform.localRotation    = Quaternion.Euler(0, 0, m_target.rotation.eulerAngles.y * -1.0f);

        foreach(KeyValuePair<int, Indicator> keyValue in m_targetTable)
        {
            Indicator indicator     = keyValue.Value;

            screenPos = GetMinimapPosition(indicator.m_targetTransform.position, -1.0f);
            // Icons beyond a circle of 0.45 times the map size are pulled onto its edge along the
            // same direction; on a 250 map that radius is 112.5.
            if(screenPos.magnitude > m_mapSize * 0.45f)
            {
                screenPos.Normalize();
                screenPos       *= (m_mapSize * 0.45f);
            }
            screenPos.z         = -1;

            indicator.m_iconTransform.localPosition   = screenPos;

            // Only friend and enemy icons turn with their target's yaw; other icons keep their
            // rotation.
            if(indicator.m_category ==  Category.FRIEND || indicator.m_category == Category.ENEMY)
            {
                indicator.m_iconTransform.localRotation    = Quaternion.Euler(0, 0, indicator.m_targetTransform.rotation.eulerAngles.y * -1.0f);    
            }
        }
    }

    GameObject GetCategoryIconPrefab(Category category)
    {
        if(category >= (Category)m_categoryIconPregsbs.Length)
            return null;

        return m_categoryIconPregsbs[(int)category];
    }

    void _Add(GameObject targetObject, Category category)
    {
        // An object that is already tracked is ignored, so enabling it again does not duplicate
        // its icon.
        if(m_targetTable.ContainsKey(targetObject.GetInstanceID()))
            return;

        Indicator indicator = null;
        if(false == m_targetPool.ContainsKey(category))
        {
            m_targetPool[category]   = new List<Indicator>();
        }

        List<Indicator> pool        = m_targetPool[category];

        // Reuses a pooled indicator when one is free and otherwise instantiates one; if the
        // category has no prefab, nothing is added.
        if(0 == pool.Count)
        {
            GameObject iconPrefab   = GetCategoryIconPrefab(category);
            if(null != iconPrefab)
                indicator   = new Indicator(m_mapGroup, category, GetCategoryIconPrefab(category));
        }
        else
        {
            indicator           = pool[0];
            pool.RemoveAt(0);
        }

        if(null != indicator)
        {
            indicator.Active(targetObject);
            m_targetTable.Add(targetObject.GetInstanceID(), indicator);

            // Places the new icon at once instead of waiting for the next LateUpdate.
            UpdateCategories();
        }
    }

    void _Remove(GameObject targetObject)
    {
        Indicator indicator     = null;

        // Unknown objects are ignored. The indicator goes back to its category's pool, which _Add
        // created before handing the indicator out.
        if(m_targetTable.TryGetValue(targetObject.GetInstanceID(), out indicator))
        {
            m_targetTable.Remove(targetObject.GetInstanceID());

            if (m_targetPool.ContainsKey(indicator.m_category) == true)
            {
                m_targetPool[indicator.m_category].Add(indicator);
            }
                

            indicator.Inactive();

            UpdateCategories();
        }
    }

    public void SetMinimapInfo(float orthSize, Vector3 cameraPosition, Texture texture)
    {
        // Ties the visible fraction to the camera size: orthSize 60 gives 0.25, 30 gives 0.5 and
        // 120 gives 0.125.
        m_defScale                      = (60.0f / orthSize) * 0.25f;

        m_camera.orthographicSize       = orthSize;
        m_camera.transform.position     = cameraPosition;

        m_mapMaterial.SetTexture("_MainTex", texture);
        m_mapMaterial.SetTextureScale("_MainTex", Vector2.one * m_defScale);
    }

    /// <summary>
    /// The scroll offset catches up with the new scale on the next LateUpdate.
    /// </summary>
    public void SetMinimapScale(float scale)
    {
        m_defScale = scale;
        m_mapMaterial.SetTextureScale("_MainTex", Vector2.one * m_defScale);
    }

    /// <summary>
    /// Does nothing while no Minimap exists, so callers need no null check.
    /// </summary>
    public static void Add(GameObject targetObject, Category category)
    {
        if(null != s_instance)
            s_instance._Add(targetObject, category);
    }

    public static void Remove(GameObject targetObject)
    {
        if(null != s_instance)
            s_instance._Remove(targetObject);
    }

}
