using UnityEngine;
using System.Collections;

/// <summary>
/// Frame has animation for showing from and hiding to.
/// </summary>
public class InteractiveFrame : SimpleUIAnchor
{
    public enum Direction
    {
        TOP,
        BOTTOM,
        LEFT,
        RIGHT
    }

    public bool m_hideAtStart;  // Hide frame at start.
    public bool m_destroyAtHide;    // Destroy frame game object when it is hiden.
    public Direction m_direction;   // Animation Direction when frame is shown or hidden.
    public float m_size;        // Length to move when animation be ignited.
    public GameObject[] m_childs;   // Childs to follow frame moving.
    public float m_time = 0.5f;      // Animation time

    private Vector3 m_defaultPosition;  // Frame position in scene.
    private Vector3 m_befPosition = Vector3.zero;   // Backup current position of frame
    private Vector3[] m_childPositions; // Backup position of childs.
    private Vector3 m_srcPosition = Vector3.zero;  // Animation source position;
    private Vector3 m_dstPosition = Vector3.zero;   // Animation destination position;

    private bool m_visible = true;  // frame is visible now.
    private bool m_moving;  // frame is now moving to animation
    
	// Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        // Set in Awake so IsVisible is correct before UpdatePosition runs.
        m_visible = !m_hideAtStart;
    }

    // Use this for initialization
	protected override void Start ()
    {
        base.Start();
	}

    protected override void UpdatePosition()
    {
        base.UpdatePosition();

        // backup default frame position.
        m_defaultPosition = m_transform.position;

        // Hide frame at start.
        if (m_hideAtStart)
        {
            // caculate and move to destianation.
            CalcDstPosition(false);
            m_transform.position = m_dstPosition;

            m_visible = false;
        }
    }

    /// <summary>
    /// Backup positions of child objects.
    /// </summary>
    void PrepareChildsPosition()
    {
        // Entries for null children stay zero vectors.
        if (0 < m_childs.Length)
        {
            int i = 0;
            m_childPositions = new Vector3[m_childs.Length];
            foreach (GameObject child in m_childs)
            {
                if (null != child)
                {
                    m_childPositions[i] = new Vector3(child.transform.position.x, child.transform.position.y, child.transform.position.z);
                }
                ++i;
            }
        }
    }

    /// <summary>
    /// End show animation method.
    /// </summary>
    protected virtual void OnCompletedShow()
    {
        m_visible = true;

        m_moving = false;
        int i = 0;
        // Move child object with passed time.
        Vector3 moveSize = m_dstPosition - m_srcPosition;
        foreach (GameObject child in m_childs)
        {
            if (null != child)
            {
                child.transform.position = m_childPositions[i] + moveSize;
            }
            ++i;
        }
    }

    /// <summary>
    /// End hide animation method.
    /// </summary>
    protected virtual void OnCompletedHide()
    {
        m_visible = false;

        m_moving = false;
        m_transform.position = m_dstPosition;
        int i = 0;
        Vector3 moveSize = m_dstPosition - m_srcPosition;
        foreach (GameObject child in m_childs)
        {
            if (null != child)
            {
                child.transform.position = m_childPositions[i] + moveSize;
            }
            ++i;
        }
        if (m_destroyAtHide)
        {
            Destroy(gameObject);
        }
        else
        {
            // Children are deactivated too, because they are separate objects that do not inherit
            // this object's active state.
            gameObject.SetActive(false);
            foreach (GameObject child in m_childs)
            {
                if (null != child)
                {
                    child.SetActive(false);
                }
            }
        }
    }

    public virtual void Show()
    {
        // Child positions are saved before the move so the completion handlers can apply the full
        // offset.
        PrepareChildsPosition();

        gameObject.SetActive(true);
        foreach (GameObject child in m_childs)
        {
            if (null != child)
            {
                child.SetActive(true);
            }
        }

        CalcDstPosition(true);

        // Show with animation.
        Hashtable args = new Hashtable();
        args.Add("x", m_dstPosition.x);
        args.Add("y", m_dstPosition.y);
        args.Add("time", m_time);
        args.Add("easetype", "easeOutQuart");
        args.Add("oncomplete", "OnCompletedShow");
        iTween.MoveTo(gameObject, args);

        // Update follows the tween with per-frame deltas from this starting point.
        m_befPosition = m_transform.position;
        m_moving = true;
    }

    private void CalcDstPosition(bool show)
    {
        m_srcPosition = m_transform.position;
        m_dstPosition = m_defaultPosition;

        switch (m_direction)
        {
        case Direction.TOP:
            // Showing always returns to the default position; hiding offsets by m_size in the
            // chosen direction, e.g. TOP with size 2 moves y up by 2.
            m_dstPosition.y = m_defaultPosition.y + ((show) ? 0 : m_size);
            break;
        case Direction.BOTTOM:
            m_dstPosition.y = m_defaultPosition.y + ((show) ? 0 : -m_size);
            break;
        case Direction.LEFT:
            m_dstPosition.x = m_defaultPosition.x + ((show) ? 0 : -m_size);
            break;
        case Direction.RIGHT:
            m_dstPosition.x = m_defaultPosition.x + ((show) ? 0 : m_size);
            break;
        }
    }

    public virtual void Hide()
    {
        PrepareChildsPosition();

        CalcDstPosition(false);

        // Hide with animation.
        Hashtable args = new Hashtable();
        args.Add("x", m_dstPosition.x);
        args.Add("y", m_dstPosition.y);
        args.Add("time", m_time);
        args.Add("easetype", "easeInQuart");
        args.Add("oncomplete", "OnCompletedHide");
        iTween.MoveTo(gameObject, args);

        m_befPosition = m_transform.position;
        m_moving = true;
    }

    protected override void Update()
    {
        base.Update();

        // Move child object with passed time.
        if (m_moving && 0 < m_childs.Length)
        {
            Vector3 delta = m_transform.position - m_befPosition;
            // Only x and y move, so children keep their own depth.
            delta.z = 0.0f;
            foreach (GameObject child in m_childs)
            {
                if (null != child)
                {
                    child.transform.position += delta;
                }
            }
            m_befPosition = m_transform.position;
        }
    }

    /// <summary>
    /// Returns visible of frame
    /// </summary>
    public bool IsVisible { get { return m_visible; } }
    /// <summary>
    /// Returns moving state.
    /// </summary>
    public bool IsMoving { get { return m_moving;  } }

}
