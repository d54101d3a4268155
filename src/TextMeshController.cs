using UnityEngine;
using System;
using System.Text;

/// <summary>
/// Text object controller.
/// </summary>
[ExecuteInEditMode]
public class TextMeshController : MonoBehaviour
{
    [HideInInspector]
    public string m_defaultText;                // draw text
    [HideInInspector]
    public Color m_defaultColor = Color.white;  // display text color
    [HideInInspector]
    public bool m_useColorTag;                  // used color tag in default text
    [HideInInspector]
    public bool m_language;                     // used localized text.
    [HideInInspector]
    public float m_maxWidth;                    // max width of text
    [HideInInspector]
    public bool m_multiline;                    // use multiline
    [HideInInspector]
    public TextMeshController m_shadowTextMesh; // second text mesh object to display shadow
    public bool m_typingType;                                // use typing
    public float m_typingInterval = 0.03f;                   // typing term
    public bool m_typingAtStart;                             // text is typed when game starts
    public AudioClip m_typingSoundClip;                    // sound is played when text is typed.

    private TextMesh        m_textMesh;                     // text mesh object
    private string          m_text = string.Empty;          // display text
    private StringBuilder   m_displayStrBuilder = new StringBuilder();

    private int             m_index;
    private float           m_delay;
    private float           m_time;

    /// <summary>
    /// Gets or sets the display text.
    /// </summary>
    public string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            // If value is null string then use empty string.
            if (value == null) value = string.Empty;

            // With localisation on, an empty value leaves the previous text in place instead of
            // clearing it.
            if (!m_language)
            {
                // update text.
                m_text = value;
            }
            else if (!string.IsNullOrEmpty(value))
            {
                // Localized text using TextManager.
                m_text = TextManager.Instance.Get(value);
            }

            // Reset text & color when color tagged text doesn't exist in the default text.
            if (!m_useColorTag)
            {
                // Typing mode shows the text half-grey and half-transparent until it is typed; the
                // configured colour is kept for the typing.
                if (m_typingType)
                {
                    Color typingColor = m_defaultColor;
                    SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
                    m_defaultColor = typingColor;
                }
                else
                    SetColor(m_defaultColor);
            }
            else
            {
                // With colour tags the text carries its own colours, so only the mesh is rebuilt
                // and m_defaultColor is kept.
                UpdateText();
            }
        }
    }

    //----------------------------------------------------------------------------
    // Unity member methods.
    //----------------------------------------------------------------------------
    private void Awake()
    {
        m_textMesh = GetComponent<TextMesh>();
        m_textMesh.richText = true;
        m_textMesh.fontStyle = FontStyle.Normal;

        // Assigning through Text rather than m_text applies localisation, wrapping and colour once
        // at start.
        // Typing is switched off during the first Text assignment, so that assignment uses the
        // default colour and not the grey.
        bool typingType = m_typingType;
        m_typingType = false;
        Text = m_defaultText;
        m_typingType = typingType;
    }

    public string MakeColoredText(string text, Color color)
    {
        string multilined = UpdateMultiLine(text);
        if (!m_useColorTag)
        {
            // Each channel is scaled to 0..255 and written as two hex digits, e.g. opaque white
            // gives <color=#ffffffff>.
            return string.Format("<color=#{0:x2}{1:x2}{2:x2}{3:x2}>", (int)(color.r * 255.0f), (int)(color.g * 255.0f), (int)(color.b * 255.0f), (int)(color.a * 255.0f)) + multilined + "</color>";
        }
        return multilined;
    }
    /// <summary>
    /// Set color.
    /// </summary>
    /// <param name="color">color</param>
    public void SetColor(Color color)
    {
        if (!m_useColorTag)
        {
            m_defaultColor = color;
            UpdateText();
        }
    }

    /// <summary>
    /// Returns the estimated time into typing the whole text.
    /// </summary>
    /// <returns>the estimated time into typing the whole text.</returns>
    public float GetTimeLength()
    {
        // Example: 40 characters at 0.03 s gives 1.2 s; any start delay is not included.
        return m_text.Length * m_typingInterval;
    }

    /// <summary>
    /// Start typing the text.
    /// </summary>
    /// <returns>The estimated time into typing the whole text.</returns>
    public float StartTyping(float delay)
    {
        if (!m_typingType) return 0.0f;

        // Update does the typing, so the component is enabled here and disables itself when the
        // text is complete.
        enabled = true;
        m_delay = delay;
        m_index = 0;
        m_time = 0f;

        // The mesh is cleared at once so the full text does not flash before the first character.
        m_textMesh.text = string.Empty;

        return GetTimeLength();
    }
    public float StartTyping()
    {
        return StartTyping(0f);
    }
    public void ResetTyping()
    {
        if (!m_typingType) return;

        enabled = false;
        Color typingColor = m_defaultColor;
        SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
        m_defaultColor = typingColor;
    }

    //----------------------------------------------------------------------------
    // Private member methods.
    //----------------------------------------------------------------------------
    /// <summary>
    /// Make display string using the color tag.
    /// </summary>
    private void UpdateText()
    {
        // UpdateText can run through the Text setter before Awake, for example in edit mode, so
        // the mesh is fetched here as well.
        if (null == m_textMesh)
        {
            m_textMesh = GetComponent<TextMesh>();
            m_textMesh.richText = true;
        }

        m_textMesh.text = MakeColoredText(m_text, m_defaultColor);

        // update shadow text mesh.
        if (null != m_shadowTextMesh)
        {
            // The shadow gets the raw text and applies its own localisation and colour settings.
            m_shadowTextMesh.Text = m_text;
        }
    }

    void Update()
    {
        // m_text must not be null here; the Text setter guarantees this once it has run.
        if (m_index < m_text.Length)
        {
            // The start delay is spent before any character appears, and m_time does not advance
            // during it.
            if (0 < m_delay)
            {
                m_delay -= Time.deltaTime;
                return;
            }

            m_time += Time.deltaTime;
            // At most one character appears per frame, so low frame rates type slower than
            // GetTimeLength predicts.
            if (m_time > m_typingInterval)
            {
                m_index++;
                if (m_index < m_text.Length)
                {
                    m_textMesh.text = MakeColoredText(m_text.Substring(0, m_index), m_defaultColor);
                    // No sound plays for a space, and m_time is not reset, so the next character
                    // follows on the next frame.
                    if (m_text[m_index - 1] == ' ')
                    {
                        return;
                    }
                    else if (null != m_typingSoundClip)
                    {
                        AudioSystem.Instance.PlayEffect(m_typingSoundClip);
                    }
                }
                else
                {
                    // The last step shows the whole text and stops Update until StartTyping
                    // enables it again.
                    enabled = false;
                    m_textMesh.text = MakeColoredText(m_text, m_defaultColor);
                }
                m_time = 0f;
            }
        }
    }

    public float GetBoundingWidth()
    {
        return renderer.bounds.max.x - renderer.bounds.min.x;
    }
    public float GetBoundingHeight()
    {
        return renderer.bounds.max.y - renderer.bounds.min.y;
    }

    /// <summary>
    /// Make singleline string whose width is less than maxWidth.
    /// </summary>
    /// <param name="str">text to display</param>
    /// <param name="maxWidth">max width</param>
    /// <returns></returns>
    private string MakeSinglelineString(string str, float maxWidth)
    {
        // Using buffer.
        m_displayStrBuilder.Remove(0, m_displayStrBuilder.Length);

        // Width is measured by rendering each prefix into the mesh, so the caller must set the
        // final text afterwards.
        for (int i = 0; i < str.Length; i++)
        {
            // append single character.
            m_displayStrBuilder.Append(str[i]);

            // Update text mesh to check the length of string.
            m_textMesh.text = m_displayStrBuilder.ToString();

            // Check if rendered string exceed the max width.
            if (renderer.bounds.max.x - renderer.bounds.min.x > maxWidth)
            {
                // for deleting '...'.
                if (3 < m_displayStrBuilder.Length)
                    m_displayStrBuilder.Remove(m_displayStrBuilder.Length - 3, 3);
                else
                    m_displayStrBuilder.Remove(0, m_displayStrBuilder.Length);
                m_displayStrBuilder.Append("...");
                break;
            }
        }
        return m_displayStrBuilder.ToString();
    }

    /// <summary>
    /// Make multiline string whose width is less than maxWidth.
    /// </summary>
    /// <param name="str">text to display</param>
    /// <param name="maxWidth">max width</param>
    /// <returns></returns>
    private string MakeMultilineString(string str, float maxWidth)
    {
        // Using buffer.
        m_displayStrBuilder.Remove(0, m_displayStrBuilder.Length);

        // Splitting on '<' and '>' turns colour tags into tokens such as "COLOR=#..." and
        // "/COLOR"; commas and hyphens are dropped from the output.
        string[] tokens = str.Split(new char[] { ',', ' ' , '<' , '>', '-' }, StringSplitOptions.RemoveEmptyEntries);
        
        string colorTag = null;
        int colorTagIndex = 0;
        // A single word that is too wide is broken between characters, since there is no space to
        // wrap on.
        if (tokens.Length == 1)
        {
            string token = tokens[0];
            // update text mesh to check rendering width.
            m_textMesh.text = token;

            // Check if rendered string exceed the max width.
            if (renderer.bounds.max.x - renderer.bounds.min.x > maxWidth)
            {
                for (int i = 0; i < token.Length; i++)
                {
                    char ch = token[i];
                    var buffer = new StringBuilder(m_displayStrBuilder.ToString());
                    buffer.Append(ch);

                    // Update text mesh to check the length of string.
                    m_textMesh.text = buffer.ToString();

                    // Check if rendered string exceed the max width.
                    if (renderer.bounds.max.x - renderer.bounds.min.x > maxWidth)
                    {
                        m_displayStrBuilder.Append('\n');
                    }
                    m_displayStrBuilder.Append(ch);
                }
            }
            else
            {
                m_displayStrBuilder.Append(token);
            }
        }
        else
        {
            for (int i = 0; i < tokens.Length; i++)
            {
                string token = tokens[i];
                // Only upper-case tags are recognised; the opening tag is held back until its
                // closing tag proves that the enclosed text is not empty.
                if (7 <= token.Length && token.Substring(0, 7).Equals("COLOR=#"))
                {
                    colorTag = "<" + token + ">";
                    colorTagIndex = m_displayStrBuilder.Length;
                }
                else if (6 <= token.Length && !string.IsNullOrEmpty(colorTag) && token.Substring(0, 6).Equals("/COLOR"))
                {
                    // The tag wraps text only when more than one character has been added since
                    // the opening tag; otherwise both tags are dropped.
                    if ((colorTagIndex + 1) < m_displayStrBuilder.Length)
                    {
                        m_displayStrBuilder.Insert(colorTagIndex, colorTag);
                        if (m_displayStrBuilder[m_displayStrBuilder.Length - 1] == ' ')
                            m_displayStrBuilder.Remove(m_displayStrBuilder.Length - 1, 1);
                        m_displayStrBuilder.Append("</COLOR>");
                    }
                    colorTag = null;
                }
                else
                {
                    var buffer = new StringBuilder(m_displayStrBuilder.ToString());
                    buffer.Append(token);

                    // Update text mesh to check the length of string.
                    m_textMesh.text = buffer.ToString();

                    // Only the first word is broken by character; later words move whole to a new
                    // line.
                    if (i == 0)
                    {
                        // Check if rendered string exceed the max width.
                        if (renderer.bounds.max.x - renderer.bounds.min.x > maxWidth)
                        {
                            for (int k = 0; k < token.Length; k++)
                            {
                                char ch = token[k];
                                buffer = new StringBuilder(m_displayStrBuilder.ToString());
                                buffer.Append(ch);

                                // Update text mesh to check the length of string.
                                m_textMesh.text = buffer.ToString();

                                // Check if rendered string exceed the max width.
                                if (renderer.bounds.max.x - renderer.bounds.min.x > maxWidth)
                                {
                                    m_displayStrBuilder.Append('\n');
                                }
                                m_displayStrBuilder.Append(ch);
                            }
                            continue;
                        }
                    }

                    // Check if rendered string exceed the max width.
                    if (renderer.bounds.max.x - renderer.bounds.min.x > maxWidth)
                    {
                        m_displayStrBuilder.Append('\n');
                    }

                    // Tokens with their own newline are appended without the joining space.
                    if (token[0] == '\n' || token[token.Length - 1] == '\n')
                        m_displayStrBuilder.Append(token);
                    else if (1 < tokens.Length && i < (tokens.Length - 1))
                    {
                        m_displayStrBuilder.Append(token + " ");
                    }
                    else
                    {
                        m_displayStrBuilder.Append(token);
                    }
                }
            }
        }

        return m_displayStrBuilder.ToString();
    }

    /// <summary>
    /// Make multiline string whose width is less than maxWidth.
    /// </summary>
    /// <param name="str">text to display</param>
    /// <returns></returns>
    private string UpdateMultiLine(string str)
    {
        // A zero or negative m_maxWidth turns wrapping off and returns the text unchanged.
        if (0 < m_maxWidth)
        {
            if (m_multiline)
                return MakeMultilineString(str, m_maxWidth);
            else
                return MakeSinglelineString(str, m_maxWidth);
        }
        return str;
    }
}
