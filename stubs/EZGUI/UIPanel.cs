// Stand-in for the EZ GUI package: UIPanelBase, UIPanel (a panel: BringIn shows its object,
// Dismiss hides it) and UIPanelManager (BringIn shows one panel and dismisses the other panels
// among its direct children; CurrentPanel is the one last brought in). No transitions.
using UnityEngine;

public abstract class UIPanelBase : MonoBehaviour
{
	public virtual void BringIn() { gameObject.SetActive(true); }
	public virtual void Dismiss() { gameObject.SetActive(false); }
}

public class UIPanel : UIPanelBase
{
}

public class UIPanelManager : MonoBehaviour
{
	UIPanelBase m_current;

	public UIPanelBase CurrentPanel { get { return m_current; } }

	public void BringIn(UIPanelBase panel)
	{
		foreach(Transform child in transform)
		{
			UIPanelBase p = child.GetComponent<UIPanelBase>();
			if(p != null && p != panel && p.gameObject.activeSelf) p.Dismiss();
		}
		if(m_current != null && m_current != panel && m_current.gameObject.activeSelf) m_current.Dismiss();
		m_current = panel;
		if(panel != null) panel.BringIn();
	}
}
