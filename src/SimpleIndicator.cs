/*
 * Shows one of two groups of objects and hides the other by scaling them with iTween, and
 * Activate(false) swaps which group is shown. On Start it copies the parent's layer onto itself
 * and every descendant.
 */
using System.Collections;
using UnityEngine;

public class SimpleIndicator : MonoBehaviour
{
	public GameObject[] m_activateList;
	public GameObject[] m_inactivateList;

	private bool m_activate;
		
	// Use this for initialization
	private void Start ()
	{
		// Without a parent, the object and its children keep their own layers.
		if (null != transform.parent)
		{
			gameObject.layer = transform.parent.gameObject.layer;
			// GetComponentsInChildren also returns this object's own Transform.
			Transform[] children = GetComponentsInChildren<Transform>();
			foreach (Transform child in children)
			{
				child.gameObject.layer = gameObject.layer;	
			}
		}
	}
		
	private void ActiveAnimation(GameObject go)
	{
		// Grows the object to scale (1,1,1) over 0.35 seconds, and easeOutBack overshoots slightly
		// before settling.
		Hashtable scaleTo = new Hashtable();
		scaleTo.Add("x", 1.0f);
		scaleTo.Add("y", 1.0f);
		scaleTo.Add("z", 1.0f);
		scaleTo.Add("time", 0.35f);
		scaleTo.Add("easetype", "easeOutBack");
		iTween.ScaleTo(go, scaleTo);
	}
	
	private void InactiveAnimation(GameObject go)
	{
		// Shrinks the object to zero scale so it is hidden while the GameObject stays active.
		Hashtable scaleTo = new Hashtable();
		scaleTo.Add("x", 0.0f);
		scaleTo.Add("y", 0.0f);
		scaleTo.Add("z", 0.0f);
		scaleTo.Add("time", 0.35f);
		scaleTo.Add("easetype", "easeOutBack");
		iTween.ScaleTo(go, scaleTo);
	}
	
	public void Activate(bool activate)
	{
		m_activate = activate;
		if (activate)
		{
			foreach (GameObject go in m_activateList)
			{
				ActiveAnimation(go);
			}
			
			foreach (GameObject go in m_inactivateList)
			{
				InactiveAnimation(go);	
			}
		}
		else
		{
			foreach (GameObject go in m_activateList)
			{
				InactiveAnimation(go);
			}
			
			foreach (GameObject go in m_inactivateList)
			{
				ActiveAnimation(go);	
			}
		}
	}
}
