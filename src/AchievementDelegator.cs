/*
 * Component whose Activate adds m_point progress to achievements matching m_condition and returns
 * how many matched.
 */
using UnityEngine;

public class AchievementDelegator : MonoBehaviour
{
	[HideInInspector] public string m_condition;
	[HideInInspector] public int m_point = 1;

	protected virtual void Awake() {}

	public virtual int Activate()
	{
		return AchievementManager.Instance.CheckWithAdd(m_condition, m_point);
	}
}
