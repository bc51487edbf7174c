using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections;

/*
Shows the song selector from Apple's Mediaplayer Framework. 
Based on the build-in AVPlayer script. 
We use a GameObject with a AudioSource Component in it.
*/

public class iOSMusic : MonoBehaviour {


	// This WWW object is used to get the audio from the local filesystem
	private WWW musicLoader;

	// We will be using the AudioSource component on this GameObject to play the Audio
	public AudioSource audioSource;

	// This AudioClip will be loaded to the AudioSource
	private AudioClip audioClip;

	// A texture that will be loaded with the Artwork
	private GUITexture artworkTexture;

	// Some meta information that we will put into a string
	private GUIText metadataSummary;

	// metadata helpers
	private string currentSongName;
	private string currentSongArtist;
	
	// Fire up all the Listeners
	void Awake () { 
		#if UNITY_IPHONE	

		Debug.Log ("Setting event listeners");
		MusicEventManager.musicPick += loadAudioClip;
		MusicEventManager.titlePick += extractTitle; 
		MusicEventManager.artistPick += extractArtist;
		MusicEventManager.albumTitlePick += extractAlbumTitle;
		MusicEventManager.bpmPick += extractBPM;
		MusicEventManager.genrePick += extractGenre;
		MusicEventManager.lyricsPick += extractLyrics;
		MusicEventManager.durationPick += extractDuration;
		MusicEventManager.artworkPick += extractArtwork;
		MusicEventManager.songPickCancel += userDidCancel;

		#endif
	}
	
	// Use this for initialization
	void Start () {
	
	}

	private void loadAudioClip(string songTitle) {

		Debug.Log ("loadAudioClip recieved " + songTitle);

		// Destroy the current song and unload it from memory if a clip is currently playing or paused.
		if (audioSource.isPlaying) {
			audioSource.Stop ();
			Resources.UnloadAsset (audioSource.clip);
			Resources.UnloadUnusedAssets();
			if (audioSource.clip != null){ audioSource.clip = null;}
		}

		// Get the path of the persistentDataPath and trim it in order to get the virtural path of the DataPath/Documents/song.m4a
		string completePersistentAppPath = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
		completePersistentAppPath = completePersistentAppPath.Substring(0, completePersistentAppPath.LastIndexOf('/'));
		string localFilename = completePersistentAppPath + "/Documents/song.m4a";


		Song songmetadata = new Song();
		songmetadata.artistName = currentSongArtist;
		songmetadata.name = currentSongName;
		songmetadata.filePath = localFilename;
		songmetadata.length = 666f;
		UISongSelectController.LoadSong (songmetadata);

	}

	// An IEnumerator with yield is used to load the iPod audio file as a coroutine
	private IEnumerator LoadMusic(string songPath) {

		// Check if the song we want to play exists
		if (File.Exists(songPath)) { 
		
			// Load the file into WWW
			musicLoader = new WWW("file://" + songPath);

			// Pause this function until the WWW object is done loading.
			yield return musicLoader;
			if (musicLoader != null && musicLoader.isDone){
				
				// Load it into an AudioClip 
				audioClip = musicLoader.GetAudioClip(false, true, AudioType.AUDIOQUEUE);

				// Add the AudioClip to the AudioSource and play it
				audioSource.clip = audioClip;
				audioSource.loop = false;
				audioSource.Play ();

				Debug.Log ("Playing song through AudioSource!");
			}

		} else {
			Debug.Log ("Unable to locate song.");

		}
		
	}


	/*
	 * Song picker callbacks
	 * These functions recieve the requested metadata from the song that is currently picked
	 */

	private void extractTitle(string title) {
		Debug.Log("Title: " + title);
		currentSongName = title;
	}

	private void extractArtist(string artist) {	
		Debug.Log("Artist: " + artist);
		currentSongArtist = artist;
	}

	private void extractAlbumTitle(string albumTitle) {	
		Debug.Log ("Album title: " + albumTitle);
	}
	
	private	void extractBPM(string bpm) {	
		Debug.Log ("BPM: " + bpm);	
	}

	private void extractGenre(string genre) {	
		Debug.Log ("Genre: " + genre);	
	}

	private void extractLyrics(string lyrics) {	
		Debug.Log ("Lyrics: " + lyrics);	
	}

	private void extractDuration(string duration) {	
		Debug.Log ("Duration: " + duration);
	}

	private void extractArtwork() {	
		#if UNITY_IPHONE
		
		// Check if there is artwork imported already
		// and make sure it is destroyed
		if (artworkTexture != null){
			Destroy (artworkTexture);
		}

		// Get the artwork image from the MPMediaAPI
		Texture2D tempTexture = musicManager.getSongArtwork();

		// Check if there is artwork available at all
		if (tempTexture != null){ 
		
			// Get the Imagedata
			byte[] imageData = tempTexture.EncodeToPNG();  
					
			// Store it in the persistent device storage, because Unity can't load from the CameraRoll
			string pathToFile = Application.persistentDataPath + "/image.png";
			File.WriteAllBytes(pathToFile, imageData);
			
			string uriPath = "file://" + pathToFile;
			
			// Destroy the local temporary texture
			imageData = null;
			tempTexture = null;
			
			// Load it again from the persistent data storage
			WWW textureLoader = new WWW (uriPath);
			Texture2D artworkTexture = new Texture2D(2, 2); 
			textureLoader.LoadImageIntoTexture(artworkTexture);
						
			Debug.Log ("Artwork added");
			
			// Destroy the local tempTexture
			textureLoader.Dispose ();
			tempTexture = null;
			tempTexture = null;
			
		} else {
			Debug.Log ("No artwork available");
		}

		#endif
	}

	private void userDidCancel() {	
		Debug.Log ("User has cancelled the song selection.");
	}

}
