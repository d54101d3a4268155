/*
 * Shows a titled percentage bar that pops in and out with iTween scale tweens. Awake hides the bar
 * at zero scale with an empty fill. SetProgress sets the color, fill and percent text.
 * InactivateProgress shrinks the bar and destroys the object after the same 0.25 seconds.
 */
using UnityEngine;
using System.Collections;

public class EntityProgressBar : MonoBehaviour
{
	public TextMeshController m_titleText;
	public TextMeshController m_text;
	public UIProgressBar	m_progressBar;

	private Transform	m_transform;

	private Vector3		m_offset;

	private void Awake()
	{
		m_transform = transform;

		m_offset	= m_transform.localPosition;
		
		m_transform.localScale = Vector3.zero;

		m_progressBar.Value	= 0f;
	}

	private void _Destroy()
	{
		Destroy(gameObject);
	}

	public void SetProgress( float progress, Color color )
	{
		m_progressBar.Color	= color;
		m_progressBar.Value	= progress;

		// The cast truncates, so 0.999 shows 99% rather than 100%.
		m_text.Text = string.Format("{0}%", (int)(progress * 100f) );
	}

	public void ActivateProgress()
	{
		Hashtable hash;
		
		// scaling
		hash = new Hashtable();
		hash.Add( "x", 1f );
		hash.Add( "y", 1f );
		hash.Add( "z", 1f );
		hash.Add( "time", 0.25f );
		hash.Add( "easetype", "easeOutBack" );
		
		iTween.ScaleTo( gameObject, hash );
	}
	
	public void ActivateProgress( string textId )
	{
		m_titleText.Text = TextManager.Instance.Get(textId);

		ActivateProgress();
	}

	public void InactivateProgress()
	{
		Hashtable hash;
		
		// scaling
		hash = new Hashtable();
		hash.Add( "x", 0f );
		hash.Add( "y", 0f );
		hash.Add( "z", 0f );
		hash.Add( "time", 0.25f );
		hash.Add( "easetype", "easeInBack" );
		
		iTween.ScaleTo( gameObject, hash );

		// Destruction waits for the 0.25-second shrink tween to finish.
		Invoke( "_Destroy", 0.25f );
	}
}
