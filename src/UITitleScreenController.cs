/*
 * Runs the title screen: Awake wires every button and the start hover slider once, and sets which
 * optional buttons appear. Start goes to song select, settings and donate open their screens
 * through UIManager, and each link button opens a confirmation screen with a fixed address rather
 * than leaving the app directly. The device back key quits the application while this screen is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITitleScreenController : MonoBehaviour
{
	public RawImage _logo;
	public Button _startButton;
	public Button _donateButton;
	public Button _homepageButton;
	public Button _settingsButton;
	public Button _quitButton;
	public Button _greenLightButton;
    public Button _feedbackButton;
    public Button _mailingListButton;
	public Button _twitterButton;

	public VRStandardAssets.Utils.SelectionSlider _hoverStartButton;

	void Awake()
	{
		_startButton.onClick.AddListener (OnStartButtonClicked);
		_donateButton.onClick.AddListener (OnDonateButtonClicked);
		_homepageButton.onClick.AddListener (OnHomepageButtonClicked);
		_settingsButton.onClick.AddListener (OnSettingsButtonClicked);
		_quitButton.onClick.AddListener (OnQuitButtonClicked);
		_greenLightButton.onClick.AddListener (OnGreenLightButtonClicked);
        _feedbackButton.onClick.AddListener(OnFeedbackButtonClicked);
        _mailingListButton.onClick.AddListener (OnMailingListButtonClicked);
		_twitterButton.onClick.AddListener (OnTwitterButtonClicked);

		// Filling the hover slider acts the same as clicking Start.
		_hoverStartButton.OnBarFilled += OnStartButtonClicked;

		// Homepage, quit and green light start hidden; donate, mailing list and the last link
		// button start visible, and feedback keeps its prefab state.
		_homepageButton.gameObject.SetActive( false );
		_quitButton.gameObject.SetActive(false );
		_donateButton.gameObject.SetActive (true );
		_greenLightButton.gameObject.SetActive(false );
        _mailingListButton.gameObject.SetActive(true);
		_twitterButton.gameObject.SetActive (true);
	}

	public void Init()
	{
		// Demo mode hides donate; once hidden it stays hidden even after demo mode ends, because
		// only an active button is updated.
		if(_donateButton.gameObject.activeSelf) _donateButton.gameObject.SetActive ( Settings.parameters.demoMode? false : true);
	}

	void OnEnable()
	{
		BackButtonListener.OnDeviceBackButton += OnQuitButtonClicked;
	}
	void OnDisable()
	{
		BackButtonListener.OnDeviceBackButton -= OnQuitButtonClicked;
	}


	public void OnStartButtonClicked()
	{
		UIManager.instance.InitSongSelect ();
	}
	public void OnHomepageButtonClicked()
	{
		UIManager.instance.InitConfirmOpenURL ("http://studio.example/noisetube");
	}
	public void OnDonateButtonClicked()
	{
		UIManager.instance.InitPurchase ();
	}
	public void OnSettingsButtonClicked()
	{
		UIManager.instance.InitSettings ();
	}
	public void OnGreenLightButtonClicked()
	{
		UIManager.instance.InitConfirmOpenURL ("greenlightURL");
	}
    public void OnFeedbackButtonClicked()
    {
        UIManager.instance.InitConfirmOpenURL("http://studio.example/noisetube/feedback.html");
    }
    public void OnMailingListButtonClicked()
    {
        UIManager.instance.InitConfirmOpenURL("http://lists.studio.example/subscribe?u=LIST_USER_ID&id=LIST_ID");
    }
    public void OnTwitterButtonClicked()
    {
		UIManager.instance.InitConfirmOpenURL("https://twitter.com/example_account");
    }
    public void OnQuitButtonClicked()
	{
		// Ignored in the Unity editor.
		Application.Quit();
	}
}
