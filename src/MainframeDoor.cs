/*
 * A door overlay that persists across scene loads and is created on first access from a Resources
 * prefab. It plays one animation clip forward to open and backward to close. Open and Close play
 * sounds and schedule OnOpened or OnClosed after one clip length, which broadcast DOOR_OPEN or
 * DOOR_CLOSE. The delay overloads defer the same calls through Invoke. SetOpened and SetClosed
 * jump to an end pose without sound or messages. SetLoadingInfo pops up a title and description
 * panel, which Open collapses again.
 */
using UnityEngine;
using System.Collections;

public class MainframeDoor : MonoBehaviour
{
    // variables.................................................................
    private static MainframeDoor s_instance = null;
    
    public GameObject m_controller = null;
    public GameObject m_loadingInfo = null;
    public TextMeshController m_titleText = null;
    public TextMeshController m_descText = null;

    public AnimationClip m_doorAnimation = null;
    public Animation m_animation = null;

    public AudioEffect m_openSound = null;
    public AudioEffect m_closeSound = null;

    private bool m_opened = false;
    private bool m_initialized = false;

    // properties.................................................................
    public static MainframeDoor Instance
    {
        get
        {
            if (null == s_instance)
            {
                // The getter depends on the instantiated prefab's Awake to set s_instance; if the
                // prefab carries no MainframeDoor, the result is null.
                GameObject originalPrefab = (GameObject)Resources.Load("GUI/MAINFRAME_DOOR", typeof(GameObject));
                if (null != originalPrefab)
                {
                    GameObject createdPrefab = Instantiate(originalPrefab) as GameObject;
                    createdPrefab.name = "- MAINFRAME_DOOR -";
                }
            }

            return s_instance;
        }
    }
    
	// Methods.................................................................
    private void Awake()
    {
        s_instance = this;
        DontDestroyOnLoad(this);

	    m_loadingInfo.SetActive(false);
    }

    private void OnOpened()
    {
        m_loadingInfo.SetActive(false);
        MELDATOPluginManager.HideProgress();

        Messenger.Broadcast(Scene.DOOR_OPEN, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnClosed()
    {
        Messenger.Broadcast(Scene.DOOR_CLOSE, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void Initialize()
    {
        // Runs at most once; SetClosed only acts if the door is currently open.
        if (false == m_initialized)
        {
            m_initialized = true;

            SetClosed();
        }
    }

    public void Open()
    {
        if (true == m_opened)
            return;

        // Only an active loading panel is collapsed, its y scale easing to 0 over 0.35 s.
        if (m_loadingInfo.activeSelf)
        {
		    Hashtable args = new Hashtable();
		    args.Add("y", 0.0f);
		    args.Add("time", 0.35f);
		    args.Add("easetype", "easeInBack");

		    iTween.ScaleTo(m_loadingInfo, args);
        }

        m_opened = true;

        m_animation[m_doorAnimation.name].speed = 1.0f;
        m_animation.Play(m_doorAnimation.name);

        // The callback is found by name and fires after one clip length at speed 1.
        Invoke("OnOpened", m_doorAnimation.length);

        m_openSound.Play();
    }

    public void Open(float delay)
    {
        if (m_opened)
            return;

        if (delay <= 0.0f)
        {
            Open();
            return;
        }
        
        // Invoke by name reaches the parameterless Open, which checks m_opened again when it
        // fires.
        Invoke("Open", delay);
    }

    public void Close()
    {
        if (false == m_opened)
            return;

        // Cancelling here stops a still-pending OnOpened from hiding the panel and broadcasting
        // DOOR_OPEN after the door has begun closing.
        CancelInvoke("OnOpened");
        MELDATOPluginManager.ShowProgress();

        m_opened = false;

        // At speed -1 from time = clip length, the clip runs backward to its start over the same
        // duration as opening.
        m_animation[m_doorAnimation.name].speed = -1.0f;
        m_animation[m_doorAnimation.name].time = m_doorAnimation.length;
        m_animation.Play(m_doorAnimation.name);

        Invoke("OnClosed", m_doorAnimation.length);

        m_closeSound.Play();
    }

    public void Close(float delay)
    {
        if (false == m_opened)
            return;
        
        if (delay <= 0.0f)
        {
            Close();
            return;
        }

        Invoke("Close", delay);
    }

    public void SetOpened()
    {
        if (true == m_opened)
            return;

        m_opened = true;

        m_animation[m_doorAnimation.name].speed = 1.0f;
        // Setting the time to the clip's end at speed 1 shows the final open pose at once.
        m_animation[m_doorAnimation.name].time = m_doorAnimation.length;
        m_animation.Play(m_doorAnimation.name);
    }

    public void SetClosed()
    {
        if (false == m_opened)
            return;

        m_opened = false;

        m_animation[m_doorAnimation.name].speed = -1.0f;
        // Time 0 at negative speed holds the clip's first frame, which is the pose Open starts
        // from.
        m_animation[m_doorAnimation.name].time = 0.0f;
        m_animation.Play(m_doorAnimation.name);
    }

    public void SetLoadingInfo(string title, string desc)
    {
        // The y scale starts at 0 so the ScaleTo below can grow it to 1 after a 0.35 s delay.
        m_loadingInfo.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
        m_loadingInfo.SetActive(true);

        {
            m_titleText.Text = title;

            Hashtable args = new Hashtable();
            args.Add("y", 1.0f);
            args.Add("time", 0.35f);
            args.Add("delay", 0.35f);
            args.Add("easetype", "easeOutBack");

            iTween.ScaleTo(m_loadingInfo, args);

            string tipText = "<COLOR=#FFFFFFFF>" + desc + "</COLOR>";
            // TIP_MAX holds the tip count as text. The integer Random.Range excludes its upper
            // bound, so "12" picks keys TIP_00 to TIP_11, formatted as two digits.
            string maxString = TextManager.Instance.Get("TIP_MAX");
            if (!string.IsNullOrEmpty(maxString))
            {
                // randomize
                int num = Random.Range(0, System.Convert.ToInt16(maxString));
                string tipKey = string.Format("TIP_{0:00}", num);
                string tipStr = TextManager.Instance.Get(tipKey);
                // A missing tip leaves just the description in white; a found one is added in
                // green brackets after a blank line.
                if (!string.IsNullOrEmpty(tipStr))
                {
                    tipText = tipText + "\n\n<COLOR=#00FF00FF>[" + tipStr + "]</COLOR>";
                }
            }

            m_descText.Text = tipText;
        }
    }
}
