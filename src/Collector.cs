using UnityEngine;

/// <summary>
/// Only one Collector is tracked. The last one enabled outside instantiation replaces any earlier
/// one.
/// </summary>
public class Collector : Helper {
	
	private static Collector s_instance = null;
	public static Collector Instance {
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
		// Set only when enabled outside instantiation.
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
		// Cleared both here and in OnDestroy, so IsActivated turns false as soon as the tracked
		// Collector goes.
		if(s_instance == this) {
			s_instance = null;
		}
		
		base.ImmDestroy();
	}
}
