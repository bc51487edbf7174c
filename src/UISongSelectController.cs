/*
 * Runs the song select screen and the hand-off from picking a song to playing it. LoadSong is
 * static and goes through the instance set in Start, so it can only be used after this screen has
 * started once. The load hides the browser, switches the UI to its loading state, waits for the
 * dissolve fade-out to finish, then hides the browser root and gives the song to AudioManager.
 */
using UnityEngine;
using System.Collections;
using VRStandardAssets.Utils;
using UnityEngine.UI;

public class UISongSelectController : MonoBehaviour 
{
	public static UISongSelectController instance;
	public UI_FileBrowser _fileBrowser;

	public GameObject _fileBrowserRoot;
	public GameObject _newBrowser;
	public Button _newBrowserBackButton;
	public iOSMusic _iOSMusicBrowser;
	public Text _processingSong;
	public Text _loadingSong;
	public Text _launchingBrowserText;

	void Start()
	{
		instance = this;

        // Start fixes the first layout: the launching text, the iOS browser and the old browser
        // root are hidden, and only the new browser shows.
        _launchingBrowserText.gameObject.SetActive(false);
		_iOSMusicBrowser.gameObject.SetActive (false); //in case we forget to do this in prefab
		_fileBrowserRoot.gameObject.SetActive (false);
		_newBrowser.SetActive (true);

		_newBrowserBackButton.onClick.AddListener (OnBackButton);
	}
		
	public void Init()
	{
		_loadingSong.gameObject.SetActive (false);

		_newBrowser.SetActive (true);
	}

	void OnEnable()
	{
		BackButtonListener.OnDeviceBackButton += OnBackButton;
	}
	void OnDisable()
	{
		BackButtonListener.OnDeviceBackButton -= OnBackButton;
	}

	void OnBackButton()
	{
		// Leaving would stop a scan for good, so the back key waits, as the hidden Back button does.
		if( !_newBrowserBackButton.gameObject.activeSelf ) return;
		if( UIManager.instance != null ) UIManager.instance.InitTitleScreen ();
	}

	public static void LoadSong( Song sng )
	{
		instance._loadingSong.gameObject.SetActive (true);

		instance.StartCoroutine (instance.FadeOutThenLoad (sng));

	}
	public IEnumerator FadeOutThenLoad( Song sng )
	{
		_newBrowser.SetActive (false);

		UIManager.instance.InitLoadingSong();

		UITransitionManager._instance.InvokeTransition( UITransitionManager.uiTransitionTypes.DissolveFadeOut );

		// Polled once per frame; the song is not loaded until the transition stops animating.
		while( UITransitionManager.isAnimating )
		{
			yield return 0;
		}

		instance._loadingSong.gameObject.SetActive (false);

		instance._fileBrowserRoot.SetActive (false);

		AudioManager.instance.LoadSong( sng );

	}

}
