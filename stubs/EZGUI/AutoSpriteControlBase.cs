// Stand-in for the EZ GUI package: AutoSpriteControlBase (the common base of UIButton, UIRadioBtn
// and UIProgressBar), IUIObject and EZValueChangedDelegate. Nothing is drawn: a control keeps its
// state, its size in UI world units (a width x height rectangle centred on its transform) and what
// a press runs. A press (a host tap, or a touch begun and ended on it, see UIManager) is taken only
// by a started, enabled control (controlIsEnabled, behaviour enabled, object active, collider if
// any enabled); it runs the control's own change, then its value-changed delegates, then
// scriptWithMethodToInvoke.Invoke(methodToInvoke, delay).
// Layouts set: width, height, controlIsEnabled, scriptWithMethodToInvoke, methodToInvoke, delay.
// A control brings a MeshRenderer (scripts hide it through renderer).
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);

public interface IUIObject
{
}

[RequireComponent(typeof(MeshRenderer))]
public abstract class AutoSpriteControlBase : MonoBehaviour, IUIObject
{
	public float width;
	public float height;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float delay;
	[SerializeField] protected bool m_controlIsEnabled = true;
	protected EZValueChangedDelegate changeDelegate;
	bool m_started;

	// Before Start the value is only kept; Start shows it.
	public bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			if(m_started) ShowEnabledState(false);
		}
	}

	public virtual void Start()
	{
		m_started = true;
		ShowEnabledState(true);
	}

	// Shows the enabled or disabled state (at Start without transitions).
	protected virtual void ShowEnabledState(bool atStart) { }

	public void SetValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate = del; }
	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }

	// Sizes are kept in world units and nothing is drawn, so there is no pixel size to recompute.
	public void UpdateCamera() { }

	protected void CallChangeDelegate()
	{
		if(changeDelegate != null) changeDelegate(this);
	}

	// A tap: the value-changed delegates, then the method named on the script.
	protected virtual void Tapped()
	{
		CallChangeDelegate();
		InvokeMethod();
	}

	protected void InvokeMethod()
	{
		if(scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
	}

	internal bool Pressable
	{
		get
		{
			if(!TakesInput || !m_started || !m_controlIsEnabled || !enabled || !gameObject.activeInHierarchy) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
	}

	// Whether the control reacts to the pointer at all.
	internal virtual bool TakesInput { get { return true; } }

	internal virtual void PointerDown() { }
	internal virtual void PointerUp(bool tapped) { if(tapped) Tapped(); }

	// The host's tap: press and release on the control; false when it takes no press.
	internal bool Press()
	{
		if(!Pressable) return false;
		PointerDown();
		PointerUp(true);
		return true;
	}

	internal bool Contains(Vector3 worldPoint)
	{
		Vector3 p = transform.position, s = transform.lossyScale;
		return Mathf.Abs(worldPoint.x - p.x) <= width * Mathf.Abs(s.x) * 0.5f
			&& Mathf.Abs(worldPoint.y - p.y) <= height * Mathf.Abs(s.y) * 0.5f;
	}
}
