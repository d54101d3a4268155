using UnityEngine;

public class SimpleLightIntensity : MonoBehaviour {
	
	public Light m_light;
	private float m_defIntensity = 1f;
	
	// Use this for initialization
	void Start () {
		if(null == m_light)
			m_light = GetComponent<Light>();
		m_defIntensity = m_light.intensity;
	}
	
	// Update is called once per frame
	void Update () {
		// Adds a new random offset of ±0.5 every frame around the intensity read at Start; at 1 it
		// ranges 0.5 to 1.5.
		m_light.intensity = m_defIntensity + Random.Range(-0.5f, 0.5f);
	}
}
