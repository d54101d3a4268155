// Shared by the tests: one server stand-in for the whole run, and for each test a fresh engine,
// phone, save folder and game statics, with the log kept for the checks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract partial class GameTest : IDisposable
{
	protected static readonly GameServer Server = GameServer.Start();
	protected readonly List<string> Log = new List<string>();
	readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Engine.Reset();
		Phone.Device.Reset();
		ResetGameStatics();
		Engine.PersistentDataPath = m_dataPath;
		Engine.HttpProxy = Server.ProxyAddress;
		Engine.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Engine.SystemLanguage = SystemLanguage.English;
		Engine.LogToConsole = false;
		Engine.LogMessage += OnLog;
		UnityEngine.Random.seed = 1;
	}

	/// <summary>
	/// The game's statics start over as in a new process: singletons, first-time flags and the
	/// collections that began empty. Their first values are taken before any test runs the game.
	/// </summary>
	static Dictionary<FieldInfo, object> s_firstStatics;
	static List<System.Collections.ICollection> s_firstEmpty;

	static void ResetGameStatics()
	{
		if (null == s_firstStatics)
		{
			s_firstStatics = new Dictionary<FieldInfo, object>();
			s_firstEmpty = new List<System.Collections.ICollection>();
			foreach (Type type in typeof(Scene).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters) continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (field.IsLiteral) continue;
					object value = s_firstStatics[field] = field.GetValue(null);
					if ((value is System.Collections.IDictionary || value is System.Collections.IList list && !list.IsFixedSize) && 0 == ((System.Collections.ICollection)value).Count) s_firstEmpty.Add((System.Collections.ICollection)value);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> first in s_firstStatics)
		{
			if (!first.Key.IsInitOnly) first.Key.SetValue(null, first.Value);
		}
		foreach (System.Collections.ICollection empty in s_firstEmpty)
		{
			if (empty is System.Collections.IDictionary table) table.Clear();
			else ((System.Collections.IList)empty).Clear();
		}
	}

	void OnLog(LogType type, string message)
	{
		Log.Add(type + ": " + message);
	}

	public void Dispose()
	{
		Engine.Reset();
		Engine.LogMessage -= OnLog;
		Directory.Delete(m_dataPath, true);
	}

	/// <summary>Runs frames until the condition holds, failing after the given game time.</summary>
	protected void RunUntil(Func<bool> condition, float seconds, string what)
	{
		for (int frame = 0; frame < seconds * 30 && !condition(); frame++) Engine.Frame();
		Assert.True(condition(), what + " (log:\n" + string.Join("\n", Log) + ")");
	}

	/// <summary>Taps the control once it shows (a dialog scales open first), as a player waits for it.</summary>
	protected void Tap(string control)
	{
		for (int frame = 0; !EZGUIHost.Tap(control); frame++)
		{
			Assert.True(frame < 30, "no control " + control + " to tap");
			Engine.Frame();
		}
		Engine.Frame();
	}
}
