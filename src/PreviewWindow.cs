/*
 * Places a 3D preview model beside a left-side UI panel and rotates it around the vertical axis.
 * Start sizes the panel to 40% of the UI camera's width. It then puts the model under the matching
 * spot in the preview camera and turns it to face that camera. Update turns the target at 90
 * degrees per second while the left or right button is held. It only writes a new rotation when
 * the angle has changed since the last frame.
 */
using UnityEngine;

public class PreviewWindow : MonoBehaviour 
{
  public float m_width = 100.0f;
  public float m_height = 100.0f;
  public float m_distance = 2.8f;

  public Transform m_displayTransform;
  public Transform m_targetTransform;
  public Camera m_previewCamera;

  public Camera m_uiCamera;
  public UIButton m_dummyButton;
  public UIButton m_leftButton;
  public UIButton m_rightButton;

  private bool m_touched;
  private Transform m_transform;
  private int m_finger = -1;
  private Vector2 m_touchPosition = Vector2.zero;
  private float m_rotation = 0.0f;
  private float m_deltaRotation = 0.0f;
  private float m_befRotation = 0.0f;

  void Awake()
  {
    m_transform = transform;
    // Awake runs before Start, so the dummy button takes the inspector size, not the width Start
    // works out.
    m_dummyButton.width = m_width;
    m_dummyButton.height = m_height;
  }

  void Start()
  {
    m_uiCamera = UIManager.instance.uiCameras[0].camera;

    // Without a separate target, the display model itself is the one that rotates.
    if( null == m_targetTransform )
      m_targetTransform = m_displayTransform;

    if (0.0f < m_width)
    {
      // Doubling the world x of the viewport's right edge gives the full width when the camera is
      // centred on x = 0, for example 5 gives 10.
      float screenWidth = m_uiCamera.ViewportToWorldPoint(Vector3.right).x*2.0f;
      m_width = screenWidth*0.4f;
      // Moves the panel so its left edge meets the screen's left edge. With a width of 10, m_width
      // is 4 and x is -5 + 2 = -3.
      m_transform.position = new Vector3(screenWidth*-0.5f+(m_width*0.5f), m_transform.position.y, m_transform.position.z);

      float screenPixelWidth = m_previewCamera.ViewportToScreenPoint(Vector3.right).x;
      float screenPixelHeight = m_previewCamera.ViewportToScreenPoint(Vector3.up).y;

      // m_width*0.5/screenWidth is always 0.2 here, so the model sits at 20% of the screen width
      // and 7.5% of its height, m_distance in front of the camera.
      Vector3 newPosition = m_previewCamera.ScreenToWorldPoint(new Vector3(screenPixelWidth*(m_width*0.5f/screenWidth), screenPixelHeight*0.075f, m_distance));
      m_displayTransform.position = newPosition;
      Quaternion lookRot = Quaternion.LookRotation(m_previewCamera.transform.position-newPosition);
      // Only the yaw is kept, so the model stays upright while it faces the camera.
      m_displayTransform.rotation = Quaternion.Euler(new Vector3(0.0f, lookRot.eulerAngles.y, 0.0f));

      Vector3 axis = Vector3.up;
      // Seeds m_rotation with the angle of the new rotation, so the first Update carries on from
      // it.
      m_displayTransform.rotation.ToAngleAxis(out m_rotation, out axis);
    }
  }

  void Reset()
  {
    m_touched = false;
    m_finger = -1;
    // Folds any pending delta into the base angle and clears touch tracking.
    m_rotation += m_deltaRotation;
    m_befRotation = m_rotation;
  }

  void Update()
  {
    // The left button wins when both are held. Each frame adds or subtracts 90 × deltaTime
    // degrees.
    if( null != m_leftButton && m_leftButton.controlState == UIButton.CONTROL_STATE.ACTIVE)
    {
      m_rotation += 90.0f*Time.deltaTime;
    }
    else if( null != m_rightButton && m_rightButton.controlState == UIButton.CONTROL_STATE.ACTIVE)
    {
      m_rotation -= 90.0f*Time.deltaTime;
    }

    if( m_rotation != m_befRotation )
    {
      m_targetTransform.rotation = Quaternion.Euler(new Vector3(0.0f, m_rotation, 0.0f)); 
      
      m_befRotation = m_rotation;
    }
  }

  /// <summary>
  /// Draws the outline of an m_width by m_height rectangle centred on the object.
  /// </summary>
  void OnDrawGizmos()
  {
    Gizmos.color = Color.cyan;
    Gizmos.DrawLine(new Vector3(m_width*-0.5f+transform.position.x, m_height*0.5f+transform.position.y, transform.position.z), 
      new Vector3(m_width*0.5f+transform.position.x, m_height*0.5f+transform.position.y, transform.position.z));
    Gizmos.DrawLine(new Vector3(m_width*-0.5f+transform.position.x, m_height*-0.5f+transform.position.y, transform.position.z), 
       new Vector3(m_width*0.5f+transform.position.x, m_height*-0.5f+transform.position.y, transform.position.z));
    Gizmos.DrawLine(new Vector3(m_width*-0.5f+transform.position.x, m_height*0.5f+transform.position.y, transform.position.z), 
       new Vector3(m_width*-0.5f+transform.position.x, m_height*-0.5f+transform.position.y, transform.position.z));
    Gizmos.DrawLine(new Vector3(m_width*0.5f+transform.position.x, m_height*0.5f+transform.position.y, transform.position.z), 
      new Vector3(m_width*0.5f+transform.position.x, m_height*-0.5f+transform.position.y, transform.position.z));
  }
}
