/*
 * Loads a song file through WWW, hands the clip to RhythmTool, waits for the ready flag, then asks
 * Manager to begin the countdown. StartSong plays the song and starts a coroutine that calls
 * Manager.EndShow once playback has stopped and is not merely paused. The static instance set in
 * Awake backs the static isSongPlaying and GetSongProgress that the visualizers read. If the app
 * quits while the song is playing, an analytics event records how far the song got.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
	public static AudioManager instance;
	
	public static Song currentSong;
	public AudioSource _audioSource;
	
	public RhythmTool _rhythmTool;
	public enum playingStates {Playing, Paused, Stopped};
	playingStates currentAudioState;

	/// <summary>
	/// Reads instance, so Awake must have run before any caller uses this.
	/// </summary>
	public static bool isSongPlaying {get{return instance._audioSource.isPlaying;}}

	bool isSongReady;
	
	void Awake(){
		instance = this;
	}
	
	public void StartSong() {
		_rhythmTool.Play();
		currentAudioState = playingStates.Playing;
    	StartCoroutine(TriggerEndShow());
	}

	public void PauseSong( ) {
		currentAudioState = playingStates.Paused;
		_audioSource.Pause();
	}
	
	public void ResumeSong() {
		currentAudioState = playingStates.Playing;
		_audioSource.Play();
	}
	
	public IEnumerator TriggerEndShow() {
		// Pausing clears isPlaying, so the Paused state is what keeps this loop waiting; only a
		// stop or the natural end of the song gets past it.
		while(_audioSource.isPlaying || currentAudioState == playingStates.Paused) {
			yield return null;
		}
		StartCoroutine(Manager.instance.EndShow());
	}
	
	public static float GetSongProgress() {
		// Seconds played divided by song length, so 30 s of a 120 s song gives 0.25; LoadSong must
		// have set currentSong first.
		return(instance._audioSource.time/currentSong.length);
	}
	
	public void LoadSong(Song sng) {
		currentSong = sng;
		Debug.Log(string.Format("Loading {0} - {1}", sng.artistName, sng.name ));

		string songPath = sng.filePath;
		// An empty or null path leaves currentSong set but starts no load.
		if(songPath == string.Empty || songPath == null) {return;}
		songPath = songPath.Replace("\\", "/");
		StartCoroutine(LoadSongProcess(songPath));
	}

	public IEnumerator LoadSongProcess( string songPath ) {
		while(Caching.ready == false) {
			yield return null;
		}
		
		// Cleared before the new clip goes to RhythmTool, so the wait further down ends only when
		// OnReadyToPlay sets it again.
		isSongReady = false;		
		//url to the place where the song is for WWW
		using (WWW www = new WWW("file://" + songPath)) {
			Debug.Log("Loading song : " + www.url);
			//wait for the download to complete
			while(!www.isDone) {
				yield return null;
			}
		    yield return www;
			
		    if (!string.IsNullOrEmpty(www.error)) {
		        Debug.LogError("WWW download had an error:" + www.error);
				// On a download error the coroutine ends here, so the countdown is never started.
				yield break;
		    }
			Debug.Log("Feeding Rhythm Tool");
			_rhythmTool.Stop();
			
			//get the audioclip and name it after the file
			AudioClip ac = www.GetAudioClip (false,false);
			ac.name = System.IO.Path.GetFileNameWithoutExtension (songPath);
			
			_rhythmTool.NewSong(ac);
			

		}
		
		while(!isSongReady) {
			Debug.Log("Rhythm Tool Nom Nom");
			yield return new WaitForSeconds(1f);
		}

		VisualizerFrequencyReporter.instance.InitSong();
		
		if(!_audioSource.isPlaying && _audioSource.clip.isReadyToPlay) {
			Debug.Log("Loading Complete. Starting Show");
			Manager.instance.BeginCountDown();
		}
	}
	
	void OnReadyToPlay() {
		Debug.Log("Rhythm Tool is finished");
		isSongReady = true;
	}
	
	public void RecordQuitBeforeSongFinished() {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("Song Artist", currentSong.artistName);
		parameters.Add("Song Name", currentSong.name);
		parameters.Add("Song Time", _audioSource.time);
		parameters.Add("Song Complete Percentage", _audioSource.time / _audioSource.clip.length);
		RecordAnalytics.RecordEventWithParameters("User Quit Before Song Finished", parameters);
	}
	
	void OnApplicationQuit() {
		if(_audioSource.isPlaying) {
			RecordQuitBeforeSongFinished();
		}
	}
}
