/*
 * Checks device-specific parts: the Vive's two controllers and trigger, the iOS music buttons and
 * the gaze bar of the older file browser. The Vive tests pick the type in the debug menu and
 * relaunch, since it takes hold only at a launch; SteamVR_Controller lets a test connect,
 * disconnect and touch a controller by its index.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DeviceTests
{
	/// <summary>
	/// Device index of the right controller; once it is disconnected the tests use index 1, the
	/// left one.
	/// </summary>
	const int Right = 2;

	static Game LaunchWithVive()
	{
		var game = new Game();
		game.Run("click _buttonPressSettingsButton", "click _closeButton", "enable DebugMenu", "gui [+]", "gui VR Type", "gui Vive");
		game.Relaunch();
		return game;
	}

	/// <summary>
	/// The reticle, the eye raycaster and, when shown, the pointer must all follow the same
	/// transform; hover aiming hides the pointer.
	/// </summary>
	static void AssertAimsFrom(Transform from, bool pointer = true)
	{
		var vr = VRTypesManager.instance;
		Assert.Same(from, vr._reticle.cameraTransform);
		Assert.Same(from, vr._vrEyeRaycaster.cameraTransform);
		Assert.Equal(pointer, vr._Pointer.activeSelf);
		if (pointer) Assert.Same(from, vr._Pointer.transform.parent);
	}

	[Fact]
	public void Vive_ControllerComingAndGoingMovesTheReticle_TriggerSpawnsHoldsAndThrows()
	{
		using (var game = LaunchWithVive())
		{
			var vr = VRTypesManager.instance;
			Assert.True(game.Shows("Camera (eye)/VRUIContainer"));
			AssertAimsFrom(vr._ViveTrackedControllerRight.transform);
			// Disconnecting the right controller moves the aim to the left one within 0.05 s, and
			// reconnecting moves it back.
			SteamVR_Controller.SetConnected(Right, false);
			game.Run("wait 0.05");
			AssertAimsFrom(vr._ViveTrackedControllerLeft.transform);
			SteamVR_Controller.SetConnected(Right, true);
			game.Run("wait 0.05");
			AssertAimsFrom(vr._ViveTrackedControllerRight.transform);

			var device = SteamVR_Controller.Input(Right);
			device.SetTouch(SteamVR_Controller.ButtonMask.Trigger, true);
			game.Run("wait 0.1");
			// Touching the trigger spawns exactly one ThrowBall, joined by a FixedJoint to the
			// right controller's attach point.
			var joint = Engine.All<FixedJoint>().Single();
			Assert.Equal("ThrowBall", joint.name.Replace("(Clone)", ""));
			Assert.Same(vr._ViveTrackedControllerRight.GetComponent<SteamVR_TestThrow>().attachPoint, joint.connectedBody);

			// On release the joint goes, the ball takes the device velocity and its
			// maxAngularVelocity is 10, matching the angular velocity (0, 10, 0).
			device.velocity = new Vector3(0f, 2f, 5f);
			device.angularVelocity = new Vector3(0f, 10f, 0f);
			device.SetTouch(SteamVR_Controller.ButtonMask.Trigger, false);
			game.Run("wait 0.1");
			var ball = Engine.All<Rigidbody>().Single(b => b.name.StartsWith("ThrowBall"));
			Assert.Empty(Engine.All<FixedJoint>());
			Assert.Equal(new Vector3(0f, 2f, 5f), ball.velocity);
			Assert.Equal(10f, ball.maxAngularVelocity, 3);
			// The thrown ball is still there 14.8 s after release and gone by 15.1 s; a destroyed
			// object tests false through Unity's bool conversion.
			game.Run("wait 14.7");
			Assert.True(ball);
			game.Run("wait 0.3");
			Assert.False(ball);
		}
	}

	[Fact]
	public void Vive_HoverAimsFromTheHead_WithoutTheRightControllerTheLeftIsUsed_OneHeldObjectAtATime()
	{
		using (var game = LaunchWithVive())
		{
			var vr = VRTypesManager.instance;
			game.Run("enable DebugMenu", "gui [+]", "gui Control Type", "gui Set Hover");
			// With hover control the aim comes from the head transform whatever the controllers
			// do; back on button control it takes the left controller, as the right one is gone.
			AssertAimsFrom(vr._SteamVRUIParent, pointer: false);
			SteamVR_Controller.SetConnected(Right, false);
			game.Run("wait 0.05");
			AssertAimsFrom(vr._SteamVRUIParent, pointer: false);
			game.Run("gui Set Button");
			AssertAimsFrom(vr._ViveTrackedControllerLeft.transform);

			var device = SteamVR_Controller.Input(1);
			device.SetTouch(SteamVR_Controller.ButtonMask.Trigger, true);
			game.Run("wait 0.1");
			device.SetTouch(SteamVR_Controller.ButtonMask.Trigger, false);
			// Whatever the second touch does, only one object may be held at a time.
			device.SetTouch(SteamVR_Controller.ButtonMask.Trigger, true);
			game.Run("wait 0.1");
			Assert.Single(Engine.All<FixedJoint>());
		}
	}

	[Fact]
	public void iOSMusicButtons_ReachThePlugIn()
	{
		using (var game = new Game())
		{
			// Each gui label must match a button of iOSMusicGUI, and each press must reach its
			// plug-in call exactly once.
			string said = game.Run("enable iOSMusicGUI", "gui Open iOS Music and Play \\nwith native", "gui Play / Pause", "gui Open iOS Music and Play \\nwith AudioSource");
			Assert.Equal((1, 1, 1), (musicManager.showMusicLibraryCalls, musicManager.playPauseCalls, musicManager.loadAudioClipCalls));
			Assert.DoesNotContain("(no IMGUI button", said);
		}
	}

	[Fact]
	public void OlderFileBrowserEntry_AFilledGazeBarDoubleClicksIt_AlsoAfterLeavingAndReturning()
	{
		using (new Music())
		using (var game = new Game())
		{
			const string selected = "File browser: selected Entry (double click)";
			game.Run("click _buttonPressSettingsButton", "click _closeButton", "click _startButton", "wait 2");
			Assert.False(game.Shows("_fileBrowser/Entry"));
			UISongSelectController.instance._fileBrowserRoot.SetActive(true);
			// 1.5 s of gaze then looking away selects nothing and 2.1 s fills the bar; after
			// leaving the browser and coming back the entry works the same way.
			Assert.DoesNotContain("File browser", game.Run("gaze Entry", "wait 1.5", "gaze"));
			Assert.Contains(selected, game.Run("gaze Entry", "wait 2.1"));
			Assert.Contains(selected, game.Run("gaze", "key Escape", "wait 2", "click _startButton", "wait 2", "gaze Entry", "wait 2.1"));
		}
	}
}
