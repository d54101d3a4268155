// Stand-in for the Unity player's host side (UnityEngine.Engine, not Unity API): what a host or a
// test uses to drive the engine stand-in: where the project and the saved data are, the HTTP
// proxy for WWW, scene loading, running frames, the input queue, the log, and Reset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		static string s_root, s_persistent;

		// The folder holding Assets/ (default: the first such folder above the current directory or the app).
		public static string ProjectRoot
		{
			get { return s_root ?? (s_root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory()); }
			set { s_root = value; }
		}

		static string FindRoot(string dir)
		{
			for(; dir != null; dir = Path.GetDirectoryName(dir))
				if(Directory.Exists(Path.Combine(dir, "Assets"))) return dir;
			return null;
		}

		// Application.persistentDataPath; the folder is created when set.
		public static string PersistentDataPath
		{
			get { return s_persistent ?? (PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-data")); }
			set { Directory.CreateDirectory(value); s_persistent = value; }
		}

		// The proxy WWW sends through ("host:port" or "http://host:port"); null takes http_proxy/HTTP_PROXY.
		public static string HttpProxy { get; set; }

		public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string CurrentScene { get { return EngineCore.s_scene; } }
		public static bool QuitRequested { get; internal set; }

		// Application.LoadLevel: at once between frames, at the end of the frame inside one.
		public static void LoadScene(string name) { EngineCore.LoadLevel(name); }

		// A prefab layout as a template (path under Assets/ without extension, e.g. "Prefabs/Hero/MALE").
		public static GameObject LoadPrefab(string path) { return LayoutReader.Template(path); }

		public static void Frame() { EngineCore.Frame(); }

		// Runs frames for that many seconds of frame time (30 frames a second), stopping on Quit.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / EngineCore.FrameStep);
			for(int i = 0; i < frames && !QuitRequested; i++) EngineCore.Frame();
		}

		// Sends OnApplicationPause(paused) to every script, as the phone does when the app leaves or returns.
		public static void ApplicationPause(bool paused) { EngineCore.SendToAll("OnApplicationPause", paused, true); }

		public static void Reset() { EngineCore.Reset(); }

		// The effects played (PlayOneShot, PlayClipAtPoint, Play of a clip not looped), oldest first, as "clip volume" (and " muted"); the host clears it.
		public static readonly List<string> EffectsPlayed = new List<string>();

		public static event Action<LogType, string> LogMessage;
		public static bool LogToConsole { get; set; } = true;

		internal static void Log(LogType type, string message)
		{
			LogMessage?.Invoke(type, message);
			if(!LogToConsole) return;
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
			Console.WriteLine(prefix + message);
		}

		// Input queue: each frame takes one queued event per finger; a finger held in between is Stationary.
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase) { Input.Queue(fingerId, position, phase); }
		// One frame of a finger held on the screen: put down at `down` the first time, then moved to `at`;
		// a null `at` lifts it.
		public static void Hold(int fingerId, Vector2 down, Vector2? at) { Input.Hold(fingerId, down, at); }
		public static void PressKey(KeyCode key) { Input.QueueKey(key); }
		public static void SetAxis(string name, float value) { Input.SetAxis(name, value); }
	}
}
