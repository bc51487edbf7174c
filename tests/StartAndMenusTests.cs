/*
 * Walks the start-up and menu flow of the booted game: boot timing, first and later launches, VR
 * mode and control-type choice, title links and screens, settings, the FPS counter, small UI
 * behaviours, and launch rules after skipping the disclaimer or buying. The helpers reach the UI
 * singleton, go from first launch to the title with button control, open a debug-menu page, and
 * read the PlayerPrefs text file in the game's data folder. After Relaunch, saved settings, prefs
 * and counts are read back, so state carries across launches within one test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using VRStandardAssets.Utils;
using Xunit;

public class StartAndMenusTests
{
	static UIManager UI { get { return UIManager.instance; } }

	/// <summary>First launch: button-press control type, close the disclaimer.</summary>
	static void ToTitle(Game game) { game.Run("click _buttonPressSettingsButton", "click _closeButton"); }

	/// <summary>
	/// Enables the debug menu, expands it with [+] and opens the named page.
	/// </summary>
	static void DebugPage(Game game, string page) { game.Run("enable DebugMenu", "gui [+]", "gui " + page); }

	/// <summary>
	/// Prefs are stored one per line as name, tab, value, as in "launchCount\t1".
	/// </summary>
	static string Prefs(Game game) { return File.ReadAllText(Path.Combine(game.DataPath, "PlayerPrefs.txt")); }

	[Fact]
	public void Boot_LoadsTheMainSceneAfterThreeSeconds()
	{
		using (var game = new Game(boot: false))
		{
			// Without the automatic boot, Boot is called directly. The init scene stays up through
			// 2.9 s and is gone by 3.1 s, replaced by the main scene's control-type screen.
			Program.Boot();
			game.Run("wait 2.9");
			Assert.True(game.Shows("Init"));
			Assert.False(game.Shows("UIManager"));
			game.Run("wait 0.2");
			Assert.False(game.Shows("Init"));
			Assert.True(game.Shows("_selectVRControl"));
		}
	}

	[Fact]
	public void FirstLaunch_GazeControlTypeDisclaimerTitle_LaterLaunchReadsBackAndShowsDisclaimer()
	{
		using (var game = new Game())
		{
			// First launch writes default settings, Cardboard and Mid quality, and a launch count
			// of 1.
			string settings = File.ReadAllText(Path.Combine(game.DataPath, "Settings.xml"));
			Assert.Contains("<currentVRType>Cardboard</currentVRType>", settings);
			Assert.Contains("<qualitySetting>Mid</qualitySetting>", settings);
			Assert.Contains("launchCount\t1", Prefs(game));
			Assert.Equal(UIManager.UIStates.SelectVRControl, UI.currentUIState);

			// Gazing at the hover button for 2 s picks hover control and saves it at once.
			game.Run("gaze _hoverSettingsButton", "wait 2", "gaze");
			Assert.Equal(Settings.interactionTypes.hoverBased, Settings.parameters.interactionType);
			Assert.Equal(UIManager.UIStates.BetaDisclaimer, UI.currentUIState);
			Assert.Contains("hoverBased", File.ReadAllText(Path.Combine(game.DataPath, "Settings.xml")));
			Assert.True(game.Find<UnityEngine.UI.Button>("_hoverCloseButton").interactable);
			game.Run("gaze _hoverCloseButton", "wait 2.1", "gaze");
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);

			// On the next launch the count becomes 2, hover control is read back, and the
			// disclaimer shows again.
			game.Relaunch();
			Assert.Equal(2, GlobalManager.launchCount);
			Assert.Contains("launchCount\t2", Prefs(game));
			Assert.Equal(Settings.interactionTypes.hoverBased, Settings.parameters.interactionType);
			Assert.Equal(UIManager.UIStates.BetaDisclaimer, UI.currentUIState);
			game.Run("click _closeButton");
			Assert.True(game.Shows("_titleScreen/_startButton"));
		}
	}

	[Fact]
	public void VRModeScreen_ChoicesAreSavedAndTheRigIsSetUp()
	{
		using (var game = new Game())
		{
			var vr = VRTypesManager.instance;
			// On this setup the VR screen offers the regular button but not the cardboard one.
			UI.InitSelectVR();
			game.Run("wait 0.1");
			Assert.True(game.Shows("_regularButton"));
			Assert.False(game.Shows("_cardboardButton"));
			// Choosing VR by gaze activates the cardboard rig, leaves the other rigs absent,
			// parents the UI to it, and points the reticle, raycaster and transition sphere at its
			// camera.
			game.Run("gaze _hoverVRButton", "wait 2", "gaze");
			Assert.Equal(UIManager.UIStates.SelectVRControl, UI.currentUIState);
			Assert.True(vr._cardboardCameraRig.activeSelf);
			Assert.True(vr._OculusCameraRig == null && vr._SteamVRRig == null);
			Assert.Same(vr._cardboardCameraRig.transform, vr._vrUIContainer.transform.parent);
			Assert.Same(vr._cardboardMainCamera, vr._reticle.cameraTransform);
			Assert.Same(vr._cardboardMainCamera, vr._vrEyeRaycaster.cameraTransform);
			Assert.Same(vr._cardboardMainCamera, vr._uiTransitionSphere.transToMatch);
			Assert.True(vr._cardboard.VRModeEnabled);

			// Regular levels the tilted camera root first; the flat rig was destroyed at start, so
			// the choice is saved and takes effect at the next launch.
			UI.InitSelectVR();
			var root = Manager.instance._cameraRoot;
			// The root is tilted to (20, 30, 10); choosing Regular must zero x and z and keep the
			// yaw of 30.
			root.eulerAngles = new Vector3(20f, 30f, 10f);
			game.Run("click _regularButton");
			Assert.Equal(0f, root.eulerAngles.x, 3);
			Assert.Equal(30f, root.eulerAngles.y, 3);
			Assert.Equal(0f, root.eulerAngles.z, 3);
			Assert.Contains("<currentVRType>NonVR</currentVRType>", File.ReadAllText(Path.Combine(game.DataPath, "Settings.xml")));

			// After relaunch the flat rig is active, the reticle and eye raycaster are off, VR
			// mode is off and control is click-based.
			game.Relaunch();
			vr = VRTypesManager.instance;
			Assert.True(vr._OculusCameraRig.activeSelf);
			Assert.True(vr._cardboardCameraRig == null && vr._SteamVRRig == null);
			Assert.Same(vr._OculusUIParent, vr._vrUIContainer.transform.parent);
			Assert.False(vr._standardReticle.activeSelf);
			Assert.False(vr._vrEyeRaycaster.enabled);
			Assert.False(vr._cardboard.VRModeEnabled);
			Assert.Equal(Settings.interactionTypes.clickBased, Settings.parameters.interactionType);

			UI.InitSelectVR();
			// The headset list has no _vrButton. Choosing Oculus turns the reticle and raycaster
			// back on and aims the reticle at the Oculus UI parent.
			game.Run("click _headsetTypeButton");
			Assert.False(game.Shows("_vrButton"));
			game.Run("click _oculusButton");
			Assert.Equal(VRTypesManager.VRTypes.Oculus, Settings.parameters.currentVRType);
			Assert.True(vr._standardReticle.activeSelf && vr._vrEyeRaycaster.enabled);
			Assert.Same(vr._OculusUIParent, vr._reticle.cameraTransform);
			Assert.Equal(UIManager.UIStates.SelectVRControl, UI.currentUIState);
		}
	}

	[Fact]
	public void TitleScreen_LinksGoThroughTheConfirmDialog_ButtonsOpenTheirScreens_BackKeyQuits()
	{
		using (var game = new Game())
		{
			ToTitle(game);
			game.Run("click _feedbackButton");
			Assert.True(game.Shows("_ConfirmOpenURL"));
			// Cancel closes the dialog without opening anything.
			Assert.DoesNotContain("OpenURL", game.Run("click _cancelButton"));
			Assert.False(game.Shows("_ConfirmOpenURL"));
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);

			// Each confirm logs an OpenURL line with that button's link. The homepage button is
			// not shown.
			Assert.Contains("OpenURL: http://studio.example/noisetube/feedback.html", game.Run("click _feedbackButton", "click _confirmButton"));
			Assert.Contains("OpenURL: http://lists.studio.example/subscribe", game.Run("click _mailingListButton", "click _confirmButton"));
			Assert.Contains("OpenURL: https://twitter.com/example_account", game.Run("click _twitterButton", "click _confirmButton"));
			Assert.False(game.Shows("_ConfirmOpenURL"));
			Assert.False(game.Shows("_homepageButton"));

			// Donate opens the purchase screen, whose back button leads on to settings; settings'
			// back and start then lead to the song list.
			game.Run("click _donateButton");
			Assert.Equal(UIManager.UIStates.Purchase, UI.currentUIState);
			game.Run("click _purchase/_backButton", "click _settingsButton");
			Assert.Equal(UIManager.UIStates.Settings, UI.currentUIState);
			game.Run("click _settings/_back", "click _startButton");
			Assert.Equal(UIManager.UIStates.SongSelect, UI.currentUIState);
			UI.InitTitleScreen();
			// Escape on the title logs Application.Quit as the last line. The \r strip makes the
			// match independent of line endings.
			Assert.EndsWith("Application.Quit\n", game.Run("key Escape").Replace("\r", ""));
			Assert.True(Engine.quitRequested);
		}
	}

	[Fact]
	public void Settings_QualityControlTypeRecenterAndBackThreeWays()
	{
		using (var game = new Game())
		{
			ToTitle(game);
			game.Run("click _settingsButton");
			// Mid is selected by default.
			Assert.True(game.Shows("_qualityMidSelected"));
			game.Run("click _qualityLow");
			// Low quality sets every camera's far clip to 400 and the sky sphere to 380. High
			// gives 1500 and 1480, so the sphere stays 20 inside the far clip.
			Assert.True(Engine.All<Camera>().All(c => c.farClipPlane == 400f));
			Assert.Equal(new Vector3(380f, 380f, 380f), game.Find<Transform>("SkySphere").localScale);
			Assert.True(game.Shows("_qualityLowSelected"));
			Assert.False(game.Shows("_qualityMidSelected") || game.Shows("_qualityHighSelected"));
			game.Run("click _qualityHigh");
			Assert.Equal(1500f, VRTypesManager.instance._cardboardMainCamera.GetComponent<Camera>().farClipPlane);
			Assert.Equal(1480f, game.Find<Transform>("SkySphere").localScale.x);

			game.Run("click _selectVRControlType");
			Assert.Equal(UIManager.UIStates.SelectVRControl, UI.currentUIState);
			// Picking a control type from settings returns to settings, not to the disclaimer.
			game.Run("gaze _hoverSettingsButton", "wait 2", "gaze");
			Assert.Equal(Settings.interactionTypes.hoverBased, Settings.parameters.interactionType);
			Assert.Equal(UIManager.UIStates.Settings, UI.currentUIState);

			var cardboard = VRTypesManager.instance._cardboard;
			// The recenter is delayed: not done at 1.4 s while the panel shows, done once by 1.6
			// s, and then the panel hides.
			game.Run("click _recenterCardboard", "wait 1.4");
			Assert.True(game.Shows("_recenterPanel"));
			Assert.Equal(0, cardboard.recenterCount);
			game.Run("wait 0.2");
			Assert.Equal(1, cardboard.recenterCount);
			Assert.False(game.Shows("_recenterPanel"));

			// Settings is left three ways: the back button, gazing at the hover back, and Escape.
			// Escape here must not request a quit.
			game.Run("click _settings/_back");
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);
			game.Run("click _settingsButton", "gaze _hoverBack", "wait 2", "gaze");
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);
			game.Run("click _settingsButton", "key Escape");
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);
			Assert.False(Engine.quitRequested);
		}
	}

	[Fact]
	public void FPSCounter_ShownFromTheDebugMenu_FlagsSlowFramesByColour()
	{
		using (var game = new Game())
		{
			Assert.False(game.Shows("FPS"));
			DebugPage(game, "Misc");
			// The counter reads 60fps at the default rate and holds a pool of 31 flags, none
			// active.
			game.Run("gui Toggle FPS", "wait 1");
			var fps = game.Find<FPS>("FPS");
			Assert.Equal("60fps", fps.GetComponent<UnityEngine.UI.Text>().text);
			Assert.Equal(31, fps.flagPool.Count);
			Assert.DoesNotContain(fps.flagPool, f => f.activeSelf);

			// After 3 s at 8 fps, active flags show the medium, low and critical colours.
			Application.targetFrameRate = 8;
			game.Run("wait 3");
			Assert.Equal("8fps", fps.GetComponent<UnityEngine.UI.Text>().text);
			var colours = fps.flagPool.Select(f => f.GetComponent<UnityEngine.UI.Image>().color).ToList();
			Assert.Contains(fps.mediumFPSColor, colours);
			Assert.Contains(fps.lowFPSColor, colours);
			Assert.Contains(fps.criticalFPSColor, colours);

			Application.targetFrameRate = 60;
			// Twelve seconds back at 60 fps leave no flag active.
			game.Run("wait 12");
			Assert.DoesNotContain(fps.flagPool, f => f.activeSelf);
		}
	}

	[Fact]
	public void SmallScripts_HoverClickFollowTurnPlatformPulseAndBackKey()
	{
		using (var game = new Game())
		{
			game.Run("click _buttonPressSettingsButton");
			// Under button control the hover close button cannot be tapped, yet its filled bar still clicks it.
			Assert.Contains("not interactable", game.Run("click _hoverCloseButton"));
			// Escape does not leave the disclaimer.
			game.Run("key Escape");
			Assert.Equal(UIManager.UIStates.BetaDisclaimer, UI.currentUIState);
			game.Run("gaze _hoverCloseButton", "wait 2", "gaze");
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);

			// Under button control, the mouse-look hint shows and the cardboard hint does not.
			Assert.False(game.Shows("CardboardHint"));
			Assert.True(game.Shows("DesktopMouseLookHint"));

			var sphere = VRTypesManager.instance._uiTransitionSphere.transform;
			float yaw = sphere.eulerAngles.y;
			// The transition sphere moves to the camera's position, and its yaw grows by 12
			// degrees over the one-second wait.
			VRTypesManager.instance._cardboardMainCamera.position = new Vector3(1f, 2f, 3f);
			game.Run("wait 1");
			Assert.Equal(new Vector3(1f, 2f, 3f), sphere.position);
			Assert.Equal(yaw + 12f, sphere.eulerAngles.y, 1);

			game.Run("click _settingsButton", "click _recenterCardboard");
			var prompt = game.Find<UnityEngine.UI.Text>("_recenterPanel");
			// The recenter prompt pulses: alpha is between 0.2 and 0.5 at 0.4 s and between 0.8
			// and 1 at 0.9 s.
			game.Run("wait 0.4");
			Assert.InRange(prompt.color.a, 0.2f, 0.5f);
			game.Run("wait 0.5");
			Assert.InRange(prompt.color.a, 0.8f, 1f);
		}
	}

	[Fact]
	public void LaterLaunches_SkipDevDisclaimerOrAnUnlockedAppGoStraightToTheTitle()
	{
		using (var game = new Game())
		{
			ToTitle(game);
			DebugPage(game, "Misc");
			// With the skip flag set, the next launch goes straight to the title.
			game.Run("gui Skip Dev Disclaimer");
			game.Relaunch();
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);

			DebugPage(game, "Misc");
			// The second toggle clears the skip flag. The approved low donation then makes the app
			// full, which also goes straight to the title on relaunch, now the third launch.
			game.Run("gui Skip Dev Disclaimer", "click _donateButton");
			StandInStore.ApproveNextPurchases(true);
			game.Run("click _donateLowButton", "wait 0.5");
			game.Relaunch();
			Assert.Equal(1, GlobalManager.appIsFull);
			Assert.False(Settings.parameters.skipDevDisclaimer);
			Assert.Equal(3, GlobalManager.launchCount);
			Assert.Equal(UIManager.UIStates.Titlescreen, UI.currentUIState);
		}
	}

	[Fact]
	public void NonVR_HidesRecenterAndControlType_OculusRecentresItsPose_StoredQualityAppliesAtLaunch()
	{
		using (var game = new Game())
		{
			ToTitle(game);
			// High quality is stored first. After switching to NonVR and relaunching, recenter and
			// control type are hidden, and High is applied to the flat camera.
			game.Run("click _settingsButton", "click _qualityHigh");
			DebugPage(game, "VR Type");
			game.Run("gui NonVR");
			game.Relaunch();
			game.Run("click _closeButton", "click _settingsButton");
			Assert.False(game.Shows("_recenterCardboard"));
			Assert.False(game.Shows("_selectVRControlType"));
			Assert.True(game.Shows("_qualityHighSelected"));
			Assert.Equal(1500f, VRTypesManager.instance._OculusUIParent.GetComponent<Camera>().farClipPlane);

			game.Run("click _settings/_back");
			DebugPage(game, "VR Type");
			// With Oculus, the recenter button resets the headset pose through OVRManager.display
			// after the delay.
			game.Run("gui Oculus", "click _settingsButton", "click _selectVRControlType");
			Assert.Equal(UIManager.UIStates.SelectVRControl, UI.currentUIState);
			game.Run("click _buttonPressSettingsButton", "click _recenterCardboard", "wait 1.6");
			Assert.Equal(1, OVRManager.display.recenterCount);
		}
	}
}
