// Stand-in for the iOS media-library plug-in (musicManager): there is no iOS music library on this
// machine, so each call says so and is counted.
using UnityEngine;

public static class musicManager
{
	public static int showMusicLibraryCalls, playPauseCalls, loadAudioClipCalls;
	static musicManager() { Engine.ResetStandIns += () => showMusicLibraryCalls = playPauseCalls = loadAudioClipCalls = 0; }

	public static void showMusicLibrary() { showMusicLibraryCalls++; Debug.Log("musicManager.showMusicLibrary: no iOS music library on this machine"); }
	public static void playPause() { playPauseCalls++; Debug.Log("musicManager.playPause: no iOS music library on this machine"); }
	public static void loadAudioClip() { loadAudioClipCalls++; Debug.Log("musicManager.loadAudioClip: no iOS music library on this machine"); }
}
