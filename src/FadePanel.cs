/*
 * Drives a full-screen exSprite overlay from its current colour to a target colour over a set
 * time. Awake hides the sprite and disables the component so Update does not run. Fading records
 * the start time and both colours, then enables both. Update interpolates each channel linearly
 * and, at the end, disables the component, keeping the sprite visible only if the target alpha is
 * above zero. FadeIn and FadeOut fade toward transparent or opaque black.
 */
using UnityEngine;

public class FadePanel : MonoBehaviour
{
    public enum Type
    {
        FADE_IN,
        FADE_OUT,
    }

    protected Transform m_transform = null;
    protected exSprite m_fadeImage = null;
    private float m_fadeTime = 0.0f;
    private float m_fadeStartTime = 0.0f;

    private Color m_srcColor = Color.white;
    private Color m_dstColor = Color.white;


    protected virtual void Awake()
    {
        enabled = false;
        m_transform = transform;

        m_fadeImage = GetComponent<exSprite>();
        m_fadeImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        m_fadeImage.enabled = false;
    }

    protected virtual void Start()
    {
        m_transform.position = new Vector3(0.0f, 0.0f, m_transform.position.z);

        // rough implementation...
        Vector3 rightViewport = UIManager.instance.uiCameras[0].camera.ViewportToWorldPoint(Vector3.right);
        Vector3 topViewport = UIManager.instance.uiCameras[0].camera.ViewportToWorldPoint(Vector3.up);

        // With the panel at the origin, the size is 2.5 times the viewport edge coordinates so the
        // overlay overshoots the view; e.g. a right edge at x = 5 gives a width of 12.5.
        float width = rightViewport.x * 2.5f/*gap*/;
        float height = topViewport.y * 2.5f/*gap*/;

        m_fadeImage.width = width;
        m_fadeImage.height = height;
    }

    protected virtual void OnDestroy()
    {
    
    }

    public void Fading(Color dstColor, float time)
    {
        m_fadeTime = time;
        m_fadeStartTime = Time.time;

        // Starting from the current colour lets a new fade take over partway through another
        // without a jump.
        m_srcColor = m_fadeImage.color;
        m_dstColor = dstColor;

        m_fadeImage.enabled = true;
        enabled = true;
    }

    public void FadeOut(float time)
    {
        Fading(new Color(0.0f, 0.0f, 0.0f, 1.0f), time);
    }

    public void FadeIn(float time)
    {
        Fading(new Color(0.0f, 0.0f, 0.0f, 0.0f), time);
    }

    public void FadeOut(float time, float alpha)
    {
        Fading(new Color(0.0f, 0.0f, 0.0f, alpha), time);
    }

    private void OnCompletedFading()
    {
        enabled = false;
        // A fully transparent target hides the sprite so it stops drawing.
        m_fadeImage.enabled = 0.0f < m_dstColor.a;
    }

    /// <summary>
    /// Both branches equal src + (dst - src) * rate; e.g. src 1, dst 0.6, rate 0.5 gives 0.8.
    /// </summary>
    private float CalculateColor(float src, float dst, float rate)
    {
        float gap = 0.0f;
        if (src > dst)
        {
            gap = src - (src - dst) * rate;
        }
        else
        {
            gap = src + (dst - src) * rate;
        }

        return gap;
    }

	private void Update ()
    {
        float currentTime = Time.time;
	    // A time of zero or less goes straight to the else branch, snapping to the target on the
	    // first Update.
	    if (currentTime - m_fadeStartTime < m_fadeTime)
        {
            float rate = (currentTime - m_fadeStartTime) / m_fadeTime;
            
            Color color = Color.white;

            color.r = CalculateColor(m_srcColor.r, m_dstColor.r, rate);
            color.g = CalculateColor(m_srcColor.g, m_dstColor.g, rate);
            color.b = CalculateColor(m_srcColor.b, m_dstColor.b, rate);
            color.a = CalculateColor(m_srcColor.a, m_dstColor.a, rate);
            
            m_fadeImage.color = color;
        }
        else
        {
            m_fadeImage.color = m_dstColor;
            OnCompletedFading();
        }
	}
}
