using UnityEngine;

/// <summary>
/// Empty template with no behaviour.
/// </summary>
public class ASGUIHud : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
