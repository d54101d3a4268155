/*
 * Pins an object to one of nine screen anchors, plus m_offset, in world units of the UI camera.
 * RecalcPosition picks the first UI camera whose culling mask includes the object's layer. From
 * it, it builds a screen rectangle and applies the anchor. Awake runs it once, and it is public so
 * it can be re-run after the screen changes.
 */
using UnityEngine;

public class SimpleUIAnchor : MonoBehaviour 
{
  public enum AnchorType
  {
    LeftTop,
    LeftMiddle,
    LeftBottom,
    RightTop,
    RightMiddle,
    RightBottom,
    MiddleTop,
    Center,
    MiddleBottom,
  }
  
  public AnchorType m_type;
  public Vector2 m_offset = Vector2.zero;

  /// <summary>
  /// x is the left edge, y is the top edge, and width and height are the full extents. This assumes
  /// the camera is centred on the origin.
  /// </summary>
  protected Rect m_screenRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
  protected Transform m_transform;

  protected virtual void Awake()
  {
    m_transform = transform;

    RecalcPosition();
  }

  protected virtual void Start() { }

  protected virtual void OnDestroy() { }

  public void RecalcPosition()
  {
    Camera targetCamera = null;
    foreach (EZCameraSettings settings in UIManager.instance.uiCameras)
    {
      // Tests whether this object's layer bit is set in the camera's culling mask, and the first
      // camera that matches in list order wins.
      if (0 != (settings.camera.cullingMask & (1 << gameObject.layer)))
      {
        targetCamera = settings.camera;
        break;
      }
    }

		// When no camera renders this layer, the rectangle and the position are left unchanged.
		if (null != targetCamera)
    {
      Vector3 scaledScreen = targetCamera.ViewportToWorldPoint(Vector3.right);
      Vector3 scaledScreenHeight = targetCamera.ViewportToWorldPoint(Vector3.up);

      // For example, if the right edge is at x = 8 and the top at y = 5, the rectangle is (-8, 5,
      // 16, 10).
      m_screenRect = new Rect(scaledScreen.x*-1.0f, scaledScreenHeight.y, scaledScreen.x*2.0f, scaledScreenHeight.y*2.0f);

      UpdatePosition();
    }
  }

  protected virtual void UpdatePosition()
  {
    // z is kept from the current position, and only x and y are anchored.
    Vector3 position = m_transform.position;

    switch (m_type)
    {
      case AnchorType.LeftTop:
        position.x = m_screenRect.x;
        position.y = m_screenRect.y;
        break;
      case AnchorType.LeftMiddle:
        position.x = m_screenRect.x;
        position.y = 0.0f;
        break;
      case AnchorType.LeftBottom:
        position.x = m_screenRect.x;
        position.y = m_screenRect.y - m_screenRect.height;
        break;
      case AnchorType.RightTop:
        position.x = m_screenRect.x + m_screenRect.width;
        position.y = m_screenRect.y;
        break;
      case AnchorType.RightMiddle:
        position.x = m_screenRect.x + m_screenRect.width;
        position.y = 0.0f;
        break;
      // With the rectangle (-8, 5, 16, 10), this gives (8, -5) before the offset is added.
      case AnchorType.RightBottom:
        position.x = m_screenRect.x + m_screenRect.width;
        position.y = m_screenRect.y - m_screenRect.height;
        break;
      case AnchorType.MiddleTop:
        position.x = 0.0f;
				position.y = m_screenRect.y;
        break;
      case AnchorType.Center:
        position.x = 0.0f;
				position.y = 0.0f;
        break;
      case AnchorType.MiddleBottom:
        position.x = 0.0f;
        position.y = m_screenRect.y - m_screenRect.height;
        break;
    }

    // The offset is added after the anchor, so positive y moves up from any anchor.
    position.x += m_offset.x;
    position.y += m_offset.y;

    m_transform.position = position;
  }

  protected virtual void Update()
  {
  }
}
