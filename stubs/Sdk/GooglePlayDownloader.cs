// Stand-in for the Google Play expansion-file downloader plugin (GooglePlayDownloader): the expansion folder
// lies under Application.persistentDataPath (Android/obb/<package>); the main OBB is
// "main.<version code>.<package>.obb" there; FetchOBB has the phone's download service place it (blank),
// the download screen taking the phone meanwhile.
using System.IO;
using UnityEngine;
using Phone;

public class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return RuntimePlatform.Android == Application.platform;
	}

	public static string GetExpansionFilePath()
	{
		return Device.ExpansionFolder;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath))
		{
			return null;
		}
		string path = Path.Combine(expansionFilePath, Device.MainOBBName);
		return File.Exists(path) ? path : null;
	}

	public static void FetchOBB()
	{
		Device.Record("GooglePlayDownloader.FetchOBB");
		Debug.Log("download service: " + Device.MainOBBName);
		Device.ExpansionFilePresent = true;
		Device.LeaveApp();
	}
}
