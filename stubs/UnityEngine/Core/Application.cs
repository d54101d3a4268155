// Stand-in for the Unity engine (UnityEngine.Application, Time, Screen, SleepTimeout, Debug,
// LogType, RuntimePlatform, SystemLanguage, NetworkReachability): the player on an Android phone
// with a fixed 960x640 screen, simulated time (30 frames a second, timeScale honoured) and the log
// handed to Engine.LogMessage.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public sealed class Application
	{
		public static void LoadLevel(string name) { EngineCore.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineCore.LoadLevel(levelName); }
		public static void Quit() { Engine.QuitRequested = true; }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return Engine.SystemLanguage; } }
		public static NetworkReachability internetReachability { get { return Engine.InternetReachability; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
	}

	public sealed class Time
	{
		public static float time { get { return (float)EngineCore.s_time; } }
		public static float deltaTime { get { return EngineCore.s_deltaTime; } }
		/// <summary>
		/// Read-only here and fixed at one frame step of 1/30 s, whereas Unity's fixedDeltaTime can
		/// be set and defaults to 0.02 s.
		/// </summary>
		public static float fixedDeltaTime { get { return EngineCore.FrameStep; } }
		public static int frameCount { get { return EngineCore.s_frameCount; } }
		public static float timeScale
		{
			get { return EngineCore.s_timeScale; }
			set { EngineCore.s_timeScale = Math.Max(0f, value); }
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Engine.Log(LogType.Log, Text(message)); }
		public static void LogWarning(object message) { Engine.Log(LogType.Warning, Text(message)); }
		public static void LogError(object message) { Engine.Log(LogType.Error, Text(message)); }
		public static void LogException(Exception exception) { Engine.Log(LogType.Exception, exception.ToString()); }
	}
}
