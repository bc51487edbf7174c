using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Test overlay of three 250x50 buttons at y 10, 60 and 110; Screen.width / 2 - 125 centres each,
/// e.g. x 375 on a 1000-pixel screen.
/// </summary>
public class iOSMusicGUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	// This GUI is temporary and only here for testing purposes.
	void OnGUI() {
		
		// Show the iOS Music showPicker GUI element
		if (GUI.Button (new Rect (Screen.width / 2 - 125, 10, 250, 50), "Open iOS Music and Play \nwith native audio player")) {
			musicManager.showMusicLibrary ();
		}
		
		// Play / pause song with native AVPlayer
		if (GUI.Button (new Rect (Screen.width / 2 - 125, 60, 250, 50), "Play / Pause (native audio player)")) {
			musicManager.playPause ();
		}
		
		// Show the iOS Music showPicker GUI element
		if (GUI.Button (new Rect (Screen.width / 2 - 125, 110, 250, 50), "Open iOS Music and Play \nwith AudioSource")) {
			musicManager.loadAudioClip();
		}

	}

}
