/*
 * Central screen state machine. SwitchScreen activates at most one panel, the one matching the
 * requested state, and deactivates all others. The Init and Exit methods chain screens into a
 * setup flow (VR mode, control type, beta disclaimer, title) and a show flow (song select,
 * countdown, show, with pause and post-show). Each screen also toggles two particle groups.
 * Overlays such as the loading text, URL confirmation and purchase thank-you turn a single panel
 * on without going through SwitchScreen. Other controllers reach this class through the static
 * instance set in Awake.
 */
using UnityEngine;
using System.Collections;

public class UIManager : MonoBehaviour {



    /// <summary>
    /// Null has no panel, so switching to it hides everything. The select-VR methods also use it to
    /// mean that there is no screen to return to.
    /// </summary>
    public enum UIStates {
        Null, SelectVRMode, SelectVRControl, BetaDisclaimer, Titlescreen, Settings, Purchase, SongSelect, LaunchCountdown, Show, Pause, PostShow, ConfirmOpenURL,
        PurchaseThankYou
    }

    public static UIManager instance;

    /// <summary>
    /// Tracks only the last SwitchScreen call. Overlays opened through InitConfirmOpenURL or
    /// InitPurchaseThankYou leave it unchanged.
    /// </summary>
    public UIManager.UIStates currentUIState;

    //PARTICLES
    public ParticlePlayground.PlaygroundParticlesC[] _titleScreenParticles;
    public ParticlePlayground.PlaygroundParticlesC[] _generalMenuParticles;

    //RECENTER
    public GameObject _recenterPanel;

    public GameObject _loadingSongText;

    //PANELS
    public UISelectVRModeController _selectVRMode;
    public UISelectVRControlTypeController _selectVRControl;
    public UIBetaDisclaimerController _betaDisclaimer;
    public UITitleScreenController _titleScreen;
    public UISettingsController _settings;
    public UIPurchaseController _purchase;
    public UISongSelectController _loadSong;
    public LaunchCountdownController _launchCountDown;
    public UIShowController _show;
    public UIPauseController _pause;
    public PostShowController _postShow;
    public UIConfirmOpenURLController _ConfirmOpenURL;
    public UIAnnouncementManager _announcementManager;


    void Awake() {
        instance = this;
        // Hides every panel at startup, because Null matches none of them.
        SwitchScreen(UIStates.Null);
    }

    // Use this for initialization
    void Start() {

        _loadingSongText.SetActive(false);

        //recenter panel
        _recenterPanel.SetActive(false);

        //Set particles on
        SetParticlesEmit(_titleScreenParticles, false);
        SetParticlesEmit(_generalMenuParticles, true);

        UITransitionManager._instance.InvokeTransition(UITransitionManager.uiTransitionTypes.FadeIn);
    }

    public void SwitchScreen(UIStates newScreen) {


        // Every panel's active state is a comparison with newScreen. Any switch therefore also
        // closes an open URL-confirmation or thank-you overlay unless that overlay's own state is
        // requested.
        _selectVRMode.gameObject.SetActive(newScreen == UIStates.SelectVRMode);
        _selectVRControl.gameObject.SetActive(newScreen == UIStates.SelectVRControl);
        _betaDisclaimer.gameObject.SetActive(newScreen == UIStates.BetaDisclaimer);
        _titleScreen.gameObject.SetActive(newScreen == UIStates.Titlescreen);
        _settings.gameObject.SetActive(newScreen == UIStates.Settings);
        _purchase.gameObject.SetActive(newScreen == UIStates.Purchase);
        _loadSong.gameObject.SetActive(newScreen == UIStates.SongSelect);
        _launchCountDown.gameObject.SetActive(newScreen == UIStates.LaunchCountdown);
        _show.gameObject.SetActive(newScreen == UIStates.Show);
        _pause.gameObject.SetActive(newScreen == UIStates.Pause);
        _postShow.gameObject.SetActive(newScreen == UIStates.PostShow);
        _ConfirmOpenURL.gameObject.SetActive(newScreen == UIStates.ConfirmOpenURL);
        _announcementManager.gameObject.SetActive(newScreen == UIStates.PurchaseThankYou);

        currentUIState = newScreen;
    }

    public void SetParticlesEmit(ParticlePlayground.PlaygroundParticlesC[] particles, bool setTo) {
        foreach(ParticlePlayground.PlaygroundParticlesC particleSystem in particles) {
            particleSystem.Emit(setTo);
        }
    }

    #region CARDBOARD STUFF

    public void RecenterCardboard() {
        StartCoroutine(RecenterCardboardEnum()); //Coroutine used for buffer
    }

    public IEnumerator RecenterCardboardEnum() {
        _recenterPanel.SetActive(true);

        // Waits 1.5 s of unscaled time, so the delay still passes when Time.timeScale is zero. The
        // recenter panel stays visible for the whole wait.
        float time = 1.5f;
        float start = Time.unscaledTime;

        while(Time.unscaledTime < start + time) {
            yield return null;
        }

        VRTypesManager.instance.CardboardRecenter();

        _recenterPanel.SetActive(false);

    }

    #endregion

    #region TITLE SCREEN

    public void InitTitleScreen() {
        SwitchScreen(UIStates.Titlescreen);
        _titleScreen.Init();

        SetParticlesEmit(_titleScreenParticles, true);
        SetParticlesEmit(_generalMenuParticles, true);
    }

    #endregion

    #region POST SHOW

    public void InitPostShow() {

        //Set particles — Don't set particles to false, this ruins the transition between screens
        SetParticlesEmit(_generalMenuParticles, true);

        //Only go here if we're not in the demo
        if(!Settings.parameters.demoMode) {
            SwitchScreen(UIStates.PostShow);
            _postShow.Init();

            //Set that the post show was played
            GlobalManager.instance.SetFirstPlaySurvey();
        } else {
            InitTitleScreen();
        }

    }

    public void ExitPostShow() {
        InitTitleScreen();
    }

    #endregion

    #region SELECT SONG

    public void InitSongSelect() {
        SetParticlesEmit(_titleScreenParticles, false);
        SwitchScreen(UIStates.SongSelect);
        _loadSong.Init();
    }

    #endregion

    #region LAUNCH COUNTDOWN

    public void InitCountDown() {
        //Set particles
        SetParticlesEmit(_generalMenuParticles, false);

        SwitchScreen(UIStates.LaunchCountdown);
        // The countdown coroutine runs on UIManager, not on the countdown panel. It therefore
        // keeps running even if that panel is later deactivated.
        StartCoroutine(_launchCountDown.DoCountDown());

        VRTypesManager.instance.SetShowVRMode(true); //Cardboard-specific behavior


    }

    #endregion

    #region START SHOW

    public void InitStartShow() {

        //Set manager size of rooms
        Manager.instance.StartShow();

        SwitchScreen(UIStates.Show);
        _show.Init();
    }

    #endregion

    #region SELECT VR MODE
    /// <summary>
    /// Defaults to Null, which continues the setup chain after the choice. Passing a real state
    /// such as Pause returns straight to that screen.
    /// </summary>
    public void InitSelectVR(UIStates uiToReturnTo = UIStates.Null) {
        _selectVRMode.Init(uiToReturnTo);
        SwitchScreen(UIStates.SelectVRMode);
    }

    public void ExitSelectVR(UIStates uiToReturnTo = UIStates.Null) {
        // For example, ExitSelectVR(Pause) simply switches back to Pause. With Null and Cardboard
        // selected, it opens control-type selection. With Null and NonVR selected, it skips
        // straight to the disclaimer.
        if(uiToReturnTo != UIStates.Null) {
            SwitchScreen(uiToReturnTo);
        }

        //If a headset was selected, (implicitly not nonVR) — Go to select VR control type
        else if(Settings.parameters.currentVRType != VRTypesManager.VRTypes.NonVR) {
            InitSelectVRControl();
        } else {
            InitBetaDisclaimer();
        }
    }
    #endregion

    #region SELECT VR CONTROL TYPE

    public void InitSelectVRControl(UIStates uiToReturnTo = UIStates.Null) {
        _selectVRControl.Init(uiToReturnTo);
        SwitchScreen(UIStates.SelectVRControl);
    }

    public void ExitSelectVRControl(UIStates uiToReturnTo = UIStates.Null) {
        if(uiToReturnTo != UIStates.Null) {
            SwitchScreen(uiToReturnTo);
        }
        //Otherwise, we're good to move on to the rest of the proceedings.
        else {
            InitBetaDisclaimer();
        }
    }

    #endregion

    #region BETA DISCLAIMER

    public void InitBetaDisclaimer() {

        // When appIsFull equals 1, the disclaimer is skipped and the title screen opens directly.
        if(GlobalManager.appIsFull == 1) {
            ExitBetaDisclaimer();
        } else {
            SwitchScreen(UIStates.BetaDisclaimer);
        }
    }

    public void ExitBetaDisclaimer() {
        InitTitleScreen();
    }
    #endregion

    #region PURCHASE PANEL
    public void InitPurchase() {
        SwitchScreen(UIStates.Purchase);
    }
    #endregion

    #region SETTINGS PANEL
    public void InitSettings() {
        SetParticlesEmit(_titleScreenParticles, false);

        // Init runs before the panel is switched on. For a panel that was inactive, its OnEnable
        // therefore runs after Init has set it up; InitPause and InitSelectVR use the same order.
        _settings.Init();
        SwitchScreen(UIStates.Settings);
    }
    #endregion


    #region PAUSE
    public void InitPause() {

        _pause.Init();

        VRTypesManager.instance.SetShowVRMode(false); //Cardboard only

        SwitchScreen(UIStates.Pause);
    }

    public void ExitPause() {
        // Returns to Show without calling _show.Init again.
        SwitchScreen(UIStates.Show);

        VRTypesManager.instance.SetShowVRMode(true); //Cardboard only
    }
    #endregion

    public void InitLoadingSong() {
        _loadingSongText.SetActive(true);
    }

    public void ExitLoadingSong() {
        _loadingSongText.SetActive(false);
    }

    public void InitConfirmOpenURL(string URL) {
        // Opens as an overlay: only this panel is activated and currentUIState stays the same, so
        // the current screen remains visible beneath it.
        _ConfirmOpenURL.gameObject.SetActive(true);
        _ConfirmOpenURL.Init(URL);
    }

    public void ExitConfirmOpenURL() {
        _ConfirmOpenURL.gameObject.SetActive(false);
    }


	public void InitPurchaseThankYou() {
		// The panel is activated first because DisplayThankYou starts a coroutine on that object,
		// and Unity cannot start coroutines on an inactive GameObject. Its Awake, which sets
		// _instance, also runs on first activation.
		_announcementManager.gameObject.SetActive(true);
		UIAnnouncementManager._instance.DisplayThankYou();
	}

    public void ExitPurchaseThankYou() {
        // Called by UIAnnouncementManager once its five-second wait ends.
        _announcementManager.gameObject.SetActive(false);
    }
}
