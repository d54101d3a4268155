/*
 * Supporter keeps the most recently first-enabled instance in a static field. The field is cleared
 * on ImmDestroy or OnDestroy only when that same instance goes, and IsActivated reports whether
 * one is set. Activate adds a minimap entry after the base activation.
 */
using UnityEngine;

public class Supporter : Helper {
	
	private static Supporter s_instance = null;
	public static Supporter Instance {
		get {
			return s_instance;
		}
	}
	
	public static bool IsActivated() { 		
		return null != s_instance;
	}
	
	public override void Activate() {
		base.Activate();
		
		Minimap.Add(gameObject, Minimap.Category.FRIEND);
	}

	protected override void OnEnable() {
		if(false == m_instantiated) {
			s_instance = this;
		}
		
		base.OnEnable();
	}
	
	protected override void OnDestroy() {
		if(s_instance == this) {
			s_instance = null;
		}
		
		base.OnDestroy();
	}
	
	public override void ImmDestroy() {
		if(s_instance == this) {
			s_instance = null;
		}
		
		base.ImmDestroy();
	}
	
}
