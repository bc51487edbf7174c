/*
 * Drives the debug menu through the console. The first test walks every page (root, control type,
 * motion styles, IAP, misc) and checks both the game state and the label:value text on screen; the
 * second picks each VR type and checks that the last pick, saved, decides the rig at the next
 * launch.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class DebugMenuTests
{
	[Fact]
	public void DebugMenu_EveryButtonOfEveryPageDoesWhatItsLabelSays()
	{
		using (var game = new Game())
		{
			game.Run("click _buttonPressSettingsButton", "click _closeButton", "enable DebugMenu", "gui [+]", "gui Toggle Use MouseLook", "wait 0.02");
			Assert.True(GlobalManager.useMouseLookInVR == 1 && VRTypesManager.instance._mouseLook.enabled);
			string root = game.Run("screen");
			// Each entry reads label:value followed by a closing quote, so matching the quote
			// makes the value match whole: FullApp:0 would not pass for FullApp:01.
			foreach (var item in new[] { "Toggle Use MouseLook:1", "VR Mode:Cardboard", "Control Mode:buttonBased", "FullApp:0" })
				Assert.Contains(item + "\"", root);

			game.Run("gui Control Type", "gui Set Hover");
			Assert.Equal(Settings.interactionTypes.hoverBased, Settings.parameters.interactionType);
			game.Run("gui Set Click");
			Assert.Equal(Settings.interactionTypes.clickBased, Settings.parameters.interactionType);
			game.Run("gui Set Button", "gui [BACK]", "wait 0.02");
			Assert.Contains("Control Mode:buttonBased\"", game.Run("screen"));

			var locomotion = Locomotion.instance.transform;
			game.Run("gui Motion Styles", "gui Set Ascending");
			// Motion styles tilt the locomotion object about x: ascending 90, descending -90
			// (which localEulerAngles reports as 270), forward 0.
			Assert.Equal(90f, locomotion.localEulerAngles.x, 3);
			game.Run("gui Set Descending");
			Assert.Equal(270f, locomotion.localEulerAngles.x, 3);
			game.Run("gui Set Forward", "gui [BACK]");
			Assert.Equal(0f, locomotion.localEulerAngles.x, 3);

			game.Run("gui IAP Debug", "gui Test Display Thank You");
			Assert.True(game.Shows("_announcementManager/Heading"));
			game.Run("gui Purchase DonateLow", "gui Purchase DonateMid", "gui Purchase DonateHigh", "wait 0.1");
			// Each Purchase button starts one store attempt with its product id; none is approved
			// here, as FullApp stays 0 below.
			Assert.Equal(new[] { "donate_low", "donate_mid", "donate_high" }, StandInStore.attempts);
			game.Run("gui Increase donatedLowTimes", "gui Increase donatedMidTimes", "gui Increase donatedHighTimes", "gui Increase donatedHighTimes", "wait 0.02");
			string iap = game.Run("screen");
			foreach (var item in new[] { "FullApp:0", "donatedLowTimes:1", "donatedMidTimes:1", "donatedHighTimes:2" })
				Assert.Contains(item + "\"", iap);
			Assert.Equal(2, PlayerPrefs.GetInt("donatedHighTimes"));
			game.Run("gui Reset donated times");
			// Reset clears the saved count and the static one alike, so their sum is 0.
			Assert.Equal(0, PlayerPrefs.GetInt("donatedHighTimes") + GlobalManager.donatedHighTimes);
			StandInStore.ApproveNextPurchases(true);
			game.Run("gui Purchase DonateLow", "wait 0.1");
			// Once the store approves, one low donation is enough to make the app full.
			Assert.Equal(1, GlobalManager.appIsFull);

			game.Run("gui [BACK]", "gui Misc", "gui Set FullApp to False");
			Assert.Equal(0, PlayerPrefs.GetInt("appIsFull") + GlobalManager.appIsFull);
			Assert.False(game.Shows("FPS"));
			game.Run("gui Toggle FPS");
			Assert.True(game.Shows("FPS"));
			game.Run("gui Skip Dev Disclaimer", "gui Demo Mode", "gui Toggle Disable Menu Music", "wait 0.02");
			Assert.True(Settings.parameters.skipDevDisclaimer && Settings.parameters.demoMode);
			Assert.Equal(1, GlobalManager.disableMenuMusicInEditor);
			string misc = game.Run("screen");
			foreach (var item in new[] { "Skip Dev Disclaimer:True", "Demo Mode:True", "Toggle Disable Menu Music In Editor:1" })
				Assert.Contains(item + "\"", misc);
			// Demo Mode is written to Settings.xml in the test's data folder, not only held in
			// memory.
			Assert.Contains("<demoMode>true</demoMode>", System.IO.File.ReadAllText(game.DataPath + "/Settings.xml"));
			game.Run("gui Reset PlayerPrefs");
			// Reset PlayerPrefs deletes the saved launch count while the running session keeps its
			// value of 1.
			Assert.False(PlayerPrefs.HasKey("launchCount"));
			Assert.Equal(1, GlobalManager.launchCount);
			game.Run("gui Hide Debug Menu", "wait 0.1");
			Assert.DoesNotContain("DebugMenu", game.Run("screen"));

			// After hiding, the menu is enabled again; BACK then [-] fold it down to its [+]
			// button with no DEBUG text left.
			game.Run("enable DebugMenu", "gui [BACK]", "gui [-]", "wait 0.1");
			string closed = game.Run("screen");
			Assert.Contains("DebugMenu: button \"[+]\"", closed);
			Assert.DoesNotContain("DEBUG", closed);
		}
	}

	[Fact]
	public void DebugMenu_VRTypeIsSavedAndTakesHoldAtTheNextLaunch()
	{
		using (var game = new Game())
		{
			game.Run("click _buttonPressSettingsButton", "click _closeButton", "enable DebugMenu", "gui [+]", "gui VR Type");
			foreach (var type in new[] { VRTypesManager.VRTypes.Oculus, VRTypesManager.VRTypes.GearVR, VRTypesManager.VRTypes.Cardboard, VRTypesManager.VRTypes.NonVR })
			{
				game.Run("gui " + type);
				Assert.Equal(type, Settings.parameters.currentVRType);
			}
			// The pick changes the saved settings at once but the rig only at a launch: after it,
			// NonVR shows the plain camera's UI, uses click input and turns the eye raycaster off.
			game.Relaunch();
			Assert.True(game.Shows("CenterEyeAnchor/VRUIContainer"));
			Assert.False(game.Shows("CardboardCameraRig") || game.Shows("SteamVRRig"));
			Assert.Equal(Settings.interactionTypes.clickBased, Settings.parameters.interactionType);
			Assert.False(VRTypesManager.instance._vrEyeRaycaster.enabled);
		}
	}
}
