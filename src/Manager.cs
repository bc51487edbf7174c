/*
 * Runs the show lifecycle: it picks the first screen at start, then moves through countdown,
 * playback, pause, end and reset by calling the UI, audio, rail, locomotion and VR managers.
 * PauseShow sets the time scale to zero, and the value read in Awake is what resume and reset
 * restore. EndShow, SelectNewSong and QuitShow each call Reset. Each of them also turns the intro
 * ambient animator flag back on unless GlobalManager's menu-music setting disables it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class Manager : MonoBehaviour {

    public static Manager instance;

    public AudioManager _audioManager;

    public Animator _internalAudioAnimator;

    public Transform _cameraRoot;

    private float timeScaleOrig;

    /// <summary>
    /// True only when GlobalManager's value is exactly 1.
    /// </summary>
    private bool disableMenuMusicInEditor
    {
        get
        {
            return GlobalManager.disableMenuMusicInEditor == 1 ? true : false;
        }
    }

    void Awake()
    {
        instance = this;
        timeScaleOrig = Time.timeScale;
    }

    void Start()
    {
        // The first launch opens the VR control choice. Later launches show the beta disclaimer
        // unless the settings skip it, and otherwise the title screen.
        if (GlobalManager.launchCount == 1)
        {
			UIManager.instance.InitSelectVRControl(UIManager.UIStates.Null);
		}
        else if (!Settings.parameters.skipDevDisclaimer)
        {
            UIManager.instance.InitBetaDisclaimer();
        }
        else
        {
            UIManager.instance.InitTitleScreen();
        }

        // turn off so function can always toggle to true instantly
        VRTypesManager.instance.SetShowVRMode(false);

        // turn on here after events are fired agressively
        if(!disableMenuMusicInEditor){
            _internalAudioAnimator.SetBool("PlayIntroAmbient",true);
        }
    }

    public void BeginCountDown()
    {
        _internalAudioAnimator.SetBool("PlayIntroAmbient",false);
        // The rail is generated for the whole song before the countdown UI appears.
        RailGenerator.instance.GenerateRail();
        UITransitionManager._instance.InvokeTransition(UITransitionManager.uiTransitionTypes.DissolveFadeIn);
        UIManager.instance.ExitLoadingSong();
        UIManager.instance.InitCountDown();
    }

    public void StartShow()
    {
        _audioManager.StartSong();
        GlobalManager.instance.IncrementPlayCount();
        RecordAnalytics.hasPlayedSong = true;
        // Locomotion is enabled together with the song, so motion starts at playback and not
        // during the countdown.
        Locomotion.instance.EnableLocomotion(true);
    }

    public void PauseShow()
    {
        // A timeScale of 0 freezes scaled time and physics until ResumeShow, Reset or a menu path
        // restores the stored value.
        Time.timeScale = 0;
        UIManager.instance.InitPause();
        _audioManager.PauseSong();

    }

    public void ResumeShow()
    {
        Time.timeScale = timeScaleOrig;
        UIManager.instance.ExitPause();
        _audioManager.ResumeSong();
    }

    /// <summary>
    /// A coroutine, so it must be started with StartCoroutine. It yields every frame while the
    /// fade-out plays, so the UI switch and reset happen behind the fade.
    /// </summary>
    public IEnumerator EndShow()
    {
        UITransitionManager._instance.InvokeTransition(UITransitionManager.uiTransitionTypes.FadeOut);
        while (UITransitionManager.isAnimating)
        {
            yield return 0;
        }
        UIManager.instance.InitPostShow();
        VRTypesManager.instance.SetShowVRMode(false);
        Reset();
        if(!disableMenuMusicInEditor){
            _internalAudioAnimator.SetBool("PlayIntroAmbient", true);
        }
        UITransitionManager._instance.InvokeTransition(UITransitionManager.uiTransitionTypes.FadeIn);
    }

    public void SelectNewSong()
    {
        AudioManager.instance.RecordQuitBeforeSongFinished();
        Time.timeScale = timeScaleOrig;
        UIManager.instance.InitSongSelect();
        Reset();
        if (!disableMenuMusicInEditor)
        {
            _internalAudioAnimator.SetBool("PlayIntroAmbient", true);
        }
    }

    public void QuitShow()
	{
        AudioManager.instance.RecordQuitBeforeSongFinished();
        VRTypesManager.instance.SetShowVRMode(false);
        Time.timeScale = timeScaleOrig;
        UIManager.instance.InitTitleScreen();
        Reset();
        if (!disableMenuMusicInEditor)
        {
            _internalAudioAnimator.SetBool("PlayIntroAmbient", true);
        }
    }

    /// <summary>
    /// Shared by every path back to a menu. It also restores timeScale, so a show that was paused
    /// does not leave the menus frozen.
    /// </summary>
    public void Reset()
    {
        ResetUICameraRotation();
        Resources.UnloadUnusedAssets();
        Time.timeScale = timeScaleOrig;
        _audioManager.PauseSong();
        RailGenerator.instance.WipeAndReset();
        Locomotion.instance.Reset();
    }

    public void ResetUICameraRotation()
    {
        // Keeps only the yaw and levels the camera root's pitch and roll.
        _cameraRoot.eulerAngles = new Vector3(0f, _cameraRoot.eulerAngles.y, 0f);
    }
}
