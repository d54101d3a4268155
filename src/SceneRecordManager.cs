/*
 * Declares a per-scene record (scene id, latest date and grade) and a lazily created shared
 * instance; the class shown stores no records itself.
 */
using UnityEngine;


public class SceneRecordManager : MonoBehaviour 
{
	public class Record
	{
		public string m_scendId;
		public System.DateTime m_latestDate;
		public int m_grade;
	}
	
	private static SceneRecordManager s_instance = null;	// singleton

	///////////////////////////////////////////////////////////////////////////////////////////////
	public static void Instantiate() { SceneRecordManager temp = SceneRecordManager.Instance; }
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	public static SceneRecordManager Instance
	{
		get
		{
			if (null == s_instance)
			{
				s_instance = new GameObject("SceneRecordManager").AddComponent<SceneRecordManager>();
			}
			
			return s_instance;
		}
	}
}
