// The developer tools as the DEV_TOOLS scene places them, each doing its one thing through
// the engine stand-in.
using System.Linq;
using UnityEngine;
using Xunit;

public class DevToolTests : GameTest
{
	// A weapon without a bearer counts its bullets with a development warning.
	int Shots
	{
		get { return Log.Count(l => l.Contains("DO NOT CALL THIS METHOD")); }
	}

	[Fact]
	public void PluginTestShowsThePhonesProgressForFiveSecondsAndFPSCounterReports()
	{
		Engine.LoadScene("DEV_TOOLS");
		Engine.Frame();
		Assert.Equal(new[] { "SHOW PROGRESS DIALOG", "LOG IN" }, GUI.LastFrameLabels);
		GUI.QueuePress("SHOW PROGRESS DIALOG");
		Engine.Frame();
		Engine.Frame();
		Assert.True(Phone.Device.ProgressShown);
		Engine.Run(4.8f);
		Assert.True(Phone.Device.ProgressShown);
		Engine.Run(0.2f);
		Assert.False(Phone.Device.ProgressShown);

		FPSCounter fps = new FPSCounter();
		Object.FindObjectOfType<PluginTest>().StartCoroutine(fps.Update());
		Engine.Run(1.1f);
		Assert.Equal(30f, fps.current, 2);
	}

	[Fact]
	public void FlyThroughCameraWeaponTestAndTriggerTestAnswerTheirInput()
	{
		Engine.LoadScene("DEV_TOOLS");
		Transform fly = Camera.main.transform;
		Engine.SetAxis("Vertical", 1f);
		Engine.Frame();
		Assert.Equal(new Vector3(0, 0, 1), fly.position);
		// The mouse's sideways move turns the view only while the right button is held.
		Engine.SetAxis("Mouse X", 90f);
		Engine.Frame();
		Assert.Equal(new Vector3(0, 0, 2), fly.position);
		Engine.PressKey(KeyCode.Mouse1);
		Engine.Frame();
		Assert.Equal(1f, fly.position.x, 3);
		Assert.DoesNotContain("Log: TRIGGER ENTER - MAIN_CAMERA", Log);
		// Flown on to the box ahead, the camera's body sets off TriggerTest.
		Engine.SetAxis("Mouse X", -90f);
		Engine.PressKey(KeyCode.Mouse1);
		Engine.Run(0.3f);
		Assert.Contains("Log: TRIGGER ENTER - MAIN_CAMERA", Log);
		Engine.SetAxis("Vertical", 0f);

		Engine.PressKey(KeyCode.Tab);
		Engine.Run(1f);
		Assert.NotEmpty(Object.FindObjectsOfType<Projectile>());
		Engine.PressKey(KeyCode.Tab);
		Engine.Run(0.5f);
		int shots = Shots;
		Engine.Run(1f);
		Assert.Equal(shots, Shots);
		for (int frame = 0; frame < 30; frame++)
		{
			Engine.PressKey(KeyCode.Mouse0);
			Engine.Frame();
		}
		Assert.True(Shots > shots);
	}
}
