/*
 * Pause menu for a running show. Init fills in the current track and its progress, shows recenter
 * only when the current VR type qualifies, and always hides VR-mode selection. Each button hands
 * off to Manager or UIManager. While the panel is enabled, the device back button acts as Resume.
 * Skip finds the next song through the media browser, leaves the show via SelectNewSong, and then
 * loads that song if one was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseController : MonoBehaviour {

    public Button _selectVRMode;
    public Button _selectNewSong;
    public Button _skipToNextSong;
    public Button _recenter;
    public Button _resume;
    public Button _quitToTitle;
    public GameObject _buttons;

    //Song info
    public Text _textCurrentTrack;
    public Slider _trackProgressSlider;

    void Start() {
        _selectVRMode.onClick.AddListener(OnClickSelectVRMode);
        _selectNewSong.onClick.AddListener(OnClickSelectNewSong);
        _skipToNextSong.onClick.AddListener(OnClickSkipToNextSong);
        _recenter.onClick.AddListener(OnClickRecenter);
        _resume.onClick.AddListener(OnClickResume);
        _quitToTitle.onClick.AddListener(OnClickQuitToTitle);
    }

    public void Init() {

        //Hide recenter if NonVR is selected
        _recenter.gameObject.SetActive(VRTypesManager.instance.DoesCurrentVRQualifyForRecenter());

        //Always Hide selectVR — No real way to switch the ControlType back to headphones, and we might boot the user into no movement mode
        _selectVRMode.gameObject.SetActive(false);

        //Song info
        _textCurrentTrack.text = string.Format("{0} - {1}", AudioManager.currentSong.artistName, AudioManager.currentSong.name);
        // Progress is read once per Init, and nothing here updates the slider after that.
        _trackProgressSlider.value = AudioManager.GetSongProgress();
    }

    #region ANDROID BACK BUTTON HANDLING
    void OnEnable() {
        // Subscribed only while the panel is enabled, so the back button resumes only when the
        // pause menu is showing. OnDisable unsubscribes, so the handler is never added twice.
        BackButtonListener.OnDeviceBackButton += OnClickResume;
    }

    void OnDisable() {
        BackButtonListener.OnDeviceBackButton -= OnClickResume;
    }


    #endregion

    public void OnClickSelectVRMode() {
        UIManager.instance.InitSelectVR(UIManager.UIStates.Pause);
    }

    public void OnClickSelectNewSong() {
        Manager.instance.SelectNewSong();
    }

    public void OnClickSkipToNextSong() {
        // Looked up first, before SelectNewSong runs. A null result means nothing is loaded
        // afterwards.
        Song next = UIMediaBrowser.instance.GetNextSong(AudioManager.currentSong);
        Manager.instance.SelectNewSong();
        if(next != null) UISongSelectController.LoadSong(next);
    }

    public void OnClickRecenter() {
        UIManager.instance.RecenterCardboard();
    }

    public void OnClickResume() {
        Manager.instance.ResumeShow();
    }

    public void OnClickQuitToTitle() {
        Manager.instance.QuitShow();
    }
}
