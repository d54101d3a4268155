// PREPARE's content checker (Downloader) when the app ships an expansion file: it
// checks the expansion folder, has the phone fetch a missing main file, loads it, and a tap on
// TAP TO START goes on to INTRO.
using UnityEngine;
using Xunit;

public class DownloaderTests : GameTest
{
	static GameObject Checker
	{
		get { return Object.FindObjectOfType<Prepare>().m_contentChecker; }
	}

	static string Prompt
	{
		get { return SystemNotification.IsOpened ? SystemNotification.Instance.m_captionText.Text : null; }
	}

	void RunUntilChecker()
	{
		Engine.LoadScene("PREPARE");
		RunUntil(() => Checker.activeSelf, 15, "the content checker after the logos");
		Assert.Equal("PREPARE", Engine.CurrentScene);
	}

	[Fact]
	public void AMissingMainFileIsFetchedAndLoadedThenATapGoesToIntro()
	{
		Phone.Device.AppHasExpansionFile = true;
		RunUntilChecker();
		RunUntil(() => Log.Contains("Log: LOADING COMPLETED FROM OBB"), 5, "the main file loaded");
		Assert.Contains("GooglePlayDownloader.FetchOBB()", Phone.Device.Calls);
		Assert.True(Phone.Device.ExpansionFilePresent);
		RunUntil(() => "TAP TO START" == Prompt, 2, "the tap prompt");
		Engine.Run(1f);
		Assert.Equal("PREPARE", Engine.CurrentScene);

		Engine.Touch(0, new Vector2(480, 320), TouchPhase.Began);
		RunUntil(() => "INTRO" == Engine.CurrentScene, 1, "INTRO after the tap");
		Assert.False(SystemNotification.IsOpened);
	}

	[Fact]
	public void APresentMainFileLoadsWithoutFetchingAndTheBackKeyQuits()
	{
		Phone.Device.AppHasExpansionFile = true;
		Phone.Device.ExpansionFilePresent = true;
		RunUntilChecker();
		RunUntil(() => "TAP TO START" == Prompt, 5, "the tap prompt");
		Assert.DoesNotContain("GooglePlayDownloader.FetchOBB()", Phone.Device.Calls);
		Engine.PressKey(KeyCode.Escape);
		Engine.Frame();
		Assert.True(Engine.QuitRequested);
	}
}
