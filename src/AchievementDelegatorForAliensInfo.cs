/*
 * Keeps a shared list of encountered alien ids. Activate picks one at random as the achievement
 * condition, shows a notification naming that alien, and then adds progress through the base
 * Activate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchievementDelegatorForAliensInfo : AchievementDelegator
{
	/// <summary>
	/// Static, so every instance shares this list until ResetEncounteredList. Duplicate names stay
	/// in it, which makes those aliens more likely to be picked.
	/// </summary>
	private static List<string> s_encounteredAliens = new List<string>();
	
	public static void ResetEncounteredList() { s_encounteredAliens.Clear(); }
	public static void AddEncounteredAlien(string name) {	s_encounteredAliens.Add(name); }
	
	public override int Activate()
	{
		if(0 < s_encounteredAliens.Count)
		{
			m_condition = s_encounteredAliens[UnityEngine.Random.Range(0, s_encounteredAliens.Count)];
			UIGenerator.Instance.ShowNotification(string.Format(TextManager.Instance.Get("SYSTEM_ACQUIRED_ALIENS_INFO"), TextManager.Instance.Get(m_condition + "_NAME")));
			return base.Activate();
		}
		// An empty list shows no notification and records nothing.
		return 0;
	}
};
