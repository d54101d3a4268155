/*
 * Serializable holder for a location id, defaulting to "UNKNOWN".
 */
using UnityEngine; 

[System.Serializable]
public class Location
{
	public string m_id = "UNKNOWN";
}
