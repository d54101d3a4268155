/*
 * DissolveDelegate fades a creature out with a dissolve material and then destroys it. It stays
 * disabled until Dissolve moves the creature to the Corpse layer and, after the holding time plus
 * a delay, swaps in the dissolve material. Each frame then lowers _DissolvePower until it drops
 * below 0.2, at which point the creature's ImmDestroy is called.
 */
using UnityEngine;

public class DissolveDelegate : MonoBehaviour {

	const float FADE_TIME = 1.0f;
	const float DISSOLVE_SPEED = 0.25f;

	public Renderer m_targetRenderer;
	public Material m_dissolveMaterial;
	public float m_holdingTime = 1.0f;

	private Creature m_creature;
	private Material m_defaultMaterial;

	private float m_dissolveSliceAmount;
	private bool m_dissolving = false;
	
	void Awake() {
		m_creature = GetComponent<Creature>();
		// The component starts disabled so Update does nothing until _Dissolve enables it.
		enabled = false;
	}
	
	void OnEnable() {
		if(null == m_targetRenderer) {
			// The creature's renderer is taken only once, while none is set. The dissolve material
			// inherits that renderer's main texture.
			m_targetRenderer = m_creature.m_renderer;
			if(null != m_targetRenderer) {
				m_defaultMaterial = m_targetRenderer.material;
				m_dissolveMaterial.SetTexture("_MainTex", m_defaultMaterial.mainTexture);
			}
		}
		
		if(null != m_targetRenderer) {
			// Each enable restores the default material, undoing an earlier dissolve.
			m_targetRenderer.material = m_defaultMaterial;
		}
	}
		
	void OnDestroy() {
		CancelInvoke();
	}

	void Update () {
		if(m_dissolving) {
			if(null == m_targetRenderer) {
				enabled = false;
				m_creature.ImmDestroy();
				return;
			}
			m_dissolveSliceAmount -= Time.deltaTime * DISSOLVE_SPEED;
			// The power is 0.65 + sin(0.9) × slice, with sin(0.9) ≈ 0.783. The slice falls 0.25
			// per second, so the power passes 0.2 after about 2.3 s.
			m_targetRenderer.material.SetFloat("_DissolvePower", 0.65f + Mathf.Sin(0.9f) * m_dissolveSliceAmount);

			if(m_targetRenderer.material.GetFloat("_DissolvePower") < 0.2f) {
				enabled = false;
				m_creature.ImmDestroy();
			}
		} 
	}
		
	void _Dissolve() {
		enabled = true;
		m_dissolving = true;
		m_dissolveSliceAmount = 0.0f;

		if(null != m_targetRenderer) {
			m_targetRenderer.material = m_dissolveMaterial;
		}
	}

	public void Dissolve(float delayTime) {
		if(null == m_dissolveMaterial) {
			// Without a dissolve material the creature is destroyed at once.
			m_creature.ImmDestroy();
			return;
		}

		m_creature.gameObject.layer = LayerMask.NameToLayer("Corpse");

		float time = m_holdingTime + delayTime;
		// A total of zero or less starts dissolving immediately instead of through Invoke.
		if(0.0f < time) {
			Invoke("_Dissolve", time);
		} else {
			_Dissolve();
		}
	}
}
