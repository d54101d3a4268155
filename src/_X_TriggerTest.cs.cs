using UnityEngine;

/// <summary>
/// Logs the name of every collider that enters this object's trigger.
/// </summary>
public class TriggerTest : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("TRIGGER ENTER - " + other.name);
    }
}
