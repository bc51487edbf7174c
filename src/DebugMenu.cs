/*
 * Draws an IMGUI debug panel, scaled from the top-left corner. Its pages switch VR mode, control
 * type, motion style, purchase and donation state, and other settings. A single state enum picks
 * which block is drawn, and each button writes directly to the shared managers and settings, most
 * of which save the change at once. The component disables itself in Start, so nothing is drawn
 * until it is enabled again.
 */
using UnityEngine;

public class DebugMenu : MonoBehaviour {

	/// <summary>
	/// Closed shows only the [+] button; each other value is one page of the menu.
	/// </summary>
	enum debugMenuStates {Closed, RootMenu, MotionStyle, ControlType, VRType, IAP, Misc}
	debugMenuStates debugMenuState;
	
	public GameObject _FPSDisplay;

	Vector2 pivotPoint;
	/// <summary>
	/// The initializer reads Screen.width when the component is created; on a screen 1000 px wide,
	/// both axes scale by 1.5.
	/// </summary>
	Vector2 scale = new Vector2(0.15f * Screen.width * 0.01f, 0.15f * Screen.width * 0.01f);
	
	// Use this for initialization
	void Start () {
		// A disabled component gets no OnGUI calls, so the panel stays hidden until enabled is set
		// back to true.
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void ToggleUseMouseLook() {
		// The flag is stored as 1 or 0; any value other than 1 counts as off, and this turns it
		// on.
		if(GlobalManager.useMouseLookInVR == 1) {
			GlobalManager.instance.SetMouseLookInVR(false);
		}
		else {
			GlobalManager.instance.SetMouseLookInVR(true);
		}
	}
	
	void OnGUI () {
		pivotPoint.x = 0;
		pivotPoint.y = 0;
		GUIUtility.ScaleAroundPivot (scale, pivotPoint );
		
		GUILayout.BeginVertical("box");
		
		// Only the block that matches debugMenuState is drawn; a button that changes the state
		// affects the blocks that come after it in the same call.
		if(debugMenuState == debugMenuStates.Closed) {
			if(GUILayout.Button("[+]")) {
				debugMenuState = debugMenuStates.RootMenu;
			}
		}
		
		if(debugMenuState == debugMenuStates.RootMenu) {
			GUILayout.Box("DEBUG");
			if(GUILayout.Button("[-]")) {
				debugMenuState = debugMenuStates.Closed;
			}
			if(GUILayout.Button("VR Type")) {
				debugMenuState = debugMenuStates.VRType;
			}
			if(GUILayout.Button("Control Type")) {
				debugMenuState = debugMenuStates.ControlType;
			}
			if(GUILayout.Button("Motion Styles")) {
				debugMenuState = debugMenuStates.MotionStyle;
			}
			if(GUILayout.Button("IAP Debug")) {
				debugMenuState = debugMenuStates.IAP;
			}
			if(GUILayout.Button("Misc")) {
				debugMenuState = debugMenuStates.Misc;
			}
			// This clears stored prefs only; GlobalManager's static fields keep their values and
			// are saved again on its next write.
			if(GUILayout.Button("Reset PlayerPrefs")) {
				GlobalManager.DeletePrefs();
			}
			// The label shows the raw stored value, 1 or 0.
			if(GUILayout.Button("Toggle Use MouseLook:" + GlobalManager.useMouseLookInVR)) {
				ToggleUseMouseLook();
			}
			
			GUILayout.Box("VR Mode:" + Settings.parameters.currentVRType);
			GUILayout.Box("Control Mode:" + Settings.parameters.interactionType);
			GUILayout.Box("Is UITransition Animating:" + UITransitionManager.isAnimating);
			GUILayout.Box("FullApp:" + GlobalManager.appIsFull);
		}
		
		if(debugMenuState == debugMenuStates.ControlType) {
			if(GUILayout.Button("[BACK]")) {
				debugMenuState = debugMenuStates.RootMenu;
			}
			if(GUILayout.Button("Set Click")) {
				Settings._instance.SetControlType(Settings.interactionTypes.clickBased);
			}
			if(GUILayout.Button("Set Button")) {
				Settings._instance.SetControlType(Settings.interactionTypes.buttonBased);
			}
			if(GUILayout.Button("Set Hover")) {
				Settings._instance.SetControlType(Settings.interactionTypes.hoverBased);
			}
		}
		
		if(debugMenuState == debugMenuStates.VRType) {
			if(GUILayout.Button("[BACK]")) {
				debugMenuState = debugMenuStates.RootMenu;
			}
			if(GUILayout.Button("NonVR")) {
				Settings._instance.SetVRMode(VRTypesManager.VRTypes.NonVR);
			}
			if(GUILayout.Button("Cardboard")) {
				Settings._instance.SetVRMode(VRTypesManager.VRTypes.Cardboard);
			}
			if(GUILayout.Button("GearVR")) {
				Settings._instance.SetVRMode(VRTypesManager.VRTypes.GearVR);
			}
			if(GUILayout.Button("Oculus")) {
				Settings._instance.SetVRMode(VRTypesManager.VRTypes.Oculus);
			}
			if(GUILayout.Button("Vive")) {
				Settings._instance.SetVRMode(VRTypesManager.VRTypes.Vive);
			}
		}
		
		if(debugMenuState == debugMenuStates.MotionStyle) {
			if(GUILayout.Button("[BACK]")) {
				debugMenuState = debugMenuStates.RootMenu;
			}
			if(GUILayout.Button("Set Forward")) {
				Locomotion.instance.SetMotionType(Locomotion.motionType.Forward);
			}
			if(GUILayout.Button("Set Ascending")) {
				Locomotion.instance.SetMotionType(Locomotion.motionType.Ascending);
			}
			if(GUILayout.Button("Set Descending")) {
				Locomotion.instance.SetMotionType(Locomotion.motionType.Descending);
			}
		}
		
		if(debugMenuState == debugMenuStates.IAP) {
			if(GUILayout.Button("[BACK]")) {
				debugMenuState = debugMenuStates.RootMenu;
			}
			if(GUILayout.Button("Test Display Thank You")) {
				UIManager.instance.InitPurchaseThankYou();
			}
			// Calls the donate handlers on UIManager's purchase component straight from this menu.
			if(GUILayout.Button("Purchase DonateLow")) {
				UIManager.instance._purchase.OnClickDonateLowButton();
			}
			if(GUILayout.Button("Purchase DonateMid")) {
				UIManager.instance._purchase.OnClickDonateMidButton();
			}
			if(GUILayout.Button("Purchase DonateHigh")) {
				UIManager.instance._purchase.OnClickDonateHighButton();
			}
			if(GUILayout.Button("Increase donatedLowTimes")) {
				// IncreaseDonationType raises the matching counter and saves it; no purchase is
				// made.
				GlobalManager.IncreaseDonationType(IAPManager.availableProducts.donate_low);
			}
			if(GUILayout.Button("Increase donatedMidTimes")) {
				GlobalManager.IncreaseDonationType(IAPManager.availableProducts.donate_mid);
			}
			if(GUILayout.Button("Increase donatedHighTimes")) {
				GlobalManager.IncreaseDonationType(IAPManager.availableProducts.donate_high);
			}
			if(GUILayout.Button("Reset donated times")) {
				// Zeroes the three counters in memory, then writes them so the reset is stored.
				GlobalManager.donatedLowTimes = 0;
				GlobalManager.donatedMidTimes = 0;
				GlobalManager.donatedHighTimes = 0;
				GlobalManager.instance.WritePrefs();
			}
			GUILayout.Box("FullApp:" + GlobalManager.appIsFull);
			GUILayout.Box("donatedLowTimes:" + GlobalManager.donatedLowTimes);
			GUILayout.Box("donatedMidTimes:" + GlobalManager.donatedMidTimes);
			GUILayout.Box("donatedHighTimes:" + GlobalManager.donatedHighTimes);
		}
		
		if(debugMenuState == debugMenuStates.Misc) {
			if(GUILayout.Button("[BACK]")) {
				debugMenuState = debugMenuStates.RootMenu;
			}
			if(GUILayout.Button("Reset PlayerPrefs")) {
				GlobalManager.DeletePrefs();
			}
			if(GUILayout.Button("Set FullApp to False")) {
				// Sets appIsFull to 0 and saves, which GlobalManager treats as the free state.
				GlobalManager.LockFull();
			}
			if(GUILayout.Button("Hide Debug Menu")) {
				// Turning the component off hides the whole panel, [+] button included, until it
				// is enabled again.
				enabled = false;
			}
			if(GUILayout.Button("Toggle FPS")) {
				_FPSDisplay.SetActive(!_FPSDisplay.activeSelf);
			}
			// Each of these toggles flips the flag and writes the settings data straight away.
			if(GUILayout.Button("Skip Dev Disclaimer:" + Settings.parameters.skipDevDisclaimer)) {
				Settings.parameters.skipDevDisclaimer = !Settings.parameters.skipDevDisclaimer;
				Settings._instance.WriteSettingsData();
			}
			if(GUILayout.Button("Demo Mode:" + Settings.parameters.demoMode)) {
				Settings.parameters.demoMode = !Settings.parameters.demoMode;
				Settings._instance.WriteSettingsData();
			}
			// GlobalManager flips its 0/1 flag and saves it.
			if(GUILayout.Button("Toggle Disable Menu Music In Editor:" + GlobalManager.disableMenuMusicInEditor)) {
				GlobalManager.instance.ToggleMenuMusicInEditor();
			}
		}
		
		GUILayout.EndVertical();
	}
}
