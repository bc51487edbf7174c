/*
 * Holds app-wide counters and flags as static fields. It loads them from ZPlayerPrefs in Awake and
 * writes the whole set back after each change. Awake also counts a launch, logs the time since the
 * last recorded song play and starts crash reporting. The static helpers save through the instance
 * set in Awake, so Awake must run before they are called. Several flags are ints, with 1 meaning
 * on and 0 off.
 */
using UnityEngine;
using UnityEngine.CrashLog;

public class GlobalManager : MonoBehaviour {
	public static GlobalManager instance;
	public static readonly float version = 0.12f; //MAKE SURE TO SYNC WITH VERSION IN THE CORRESPONDING SCRIPT
	public static string lastSongPlay = string.Empty;
	public static System.TimeSpan timeSinceLastSongPlay;
	public static int cooldownTime = 12;
	public static int maxPlayCountAllowedOnFree = 3;
	public static int launchCount;
	public static int playCount;
	public static int totalPlayCount;
	public static int firstPlaySurvey;
	
	//number of times the player has donated
	public static int donatedLowTimes;
	public static int donatedMidTimes;
	public static int donatedHighTimes;
	
	//determine if the app is full, if 1, then it is full,
	//if 0, it is free
	public static int appIsFull;
	
	//setting for VR development version
	public static int useMouseLookInVR; //1 if true, 0 if false
	public static int disableMenuMusicInEditor;
	
	void Awake() {
		instance = this;
		
		// Runs before ReadPrefs and IncrementLaunchCount, which both go through ZPlayerPrefs.
		ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
		
		ReadPrefs();
		// The count is raised after the read, so the stored value grows by one on each Awake.
		IncrementLaunchCount();
		
		DetermineTimeSinceLastSongPlay();
		CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID", version.ToString(), "");
		Debug.Log("appIsFull: " + appIsFull);
	}
	
	public void IncrementLaunchCount() {
		launchCount ++;
		Debug.Log("Launch Count: " + launchCount);
		WritePrefs();
	}
	
	public void IncrementPlayCount() {
		// playCount is never read from or written to prefs, so it covers only this session, while
		// totalPlayCount is stored.
		playCount ++;
		totalPlayCount ++;
		Debug.Log("Play Count: " + totalPlayCount);
		WritePrefs();
	}
	
	//set the firstPlaySurvey status when played for the first time
	public void SetFirstPlaySurvey() {
		firstPlaySurvey = 1;
		WritePrefs();
	}
	
	public void SetMouseLookInVR(bool setTo) {
		if(setTo) {
			useMouseLookInVR = 1;
		}
		else {
			useMouseLookInVR = 0;
		}
		WritePrefs();
		VRTypesManager.instance.LoadSetVRType();
	}
	
	public void ToggleMenuMusicInEditor() {
		if(disableMenuMusicInEditor == 1) {
			disableMenuMusicInEditor = 0;
		}
		else {
			disableMenuMusicInEditor = 1;
		}
		WritePrefs();
	}
	
	public void ReadPrefs() {
		launchCount = ZPlayerPrefs.GetInt("launchCount");
		totalPlayCount = ZPlayerPrefs.GetInt("totalPlayCount");
		lastSongPlay = ZPlayerPrefs.GetString("lastSongPlay");
		// These reads pass the field's current value as the fallback, so a missing key leaves that
		// field unchanged.
		firstPlaySurvey = ZPlayerPrefs.GetInt("firstPlaySurvey", firstPlaySurvey);
		useMouseLookInVR = ZPlayerPrefs.GetInt("useMouseLookInVR", useMouseLookInVR);
		disableMenuMusicInEditor = ZPlayerPrefs.GetInt("disableMenuMusicInEditor", disableMenuMusicInEditor);
		appIsFull = ZPlayerPrefs.GetInt("appIsFull", 0);
		donatedLowTimes = ZPlayerPrefs.GetInt("donatedLowTimes", 0);
		donatedMidTimes = ZPlayerPrefs.GetInt("donatedMidTimes", 0);
		donatedHighTimes = ZPlayerPrefs.GetInt("donatedHighTimes", 0);
	}
	
	/// <summary>
	/// Rewrites all ten keys and saves; RecordSongPlayTime does not call this, so its value is
	/// stored on the next write.
	/// </summary>
	public void WritePrefs() {
		ZPlayerPrefs.SetInt("launchCount", launchCount);
		ZPlayerPrefs.SetInt("totalPlayCount", totalPlayCount);
		ZPlayerPrefs.SetString("lastSongPlay", lastSongPlay);
		ZPlayerPrefs.SetInt("firstPlaySurvey", firstPlaySurvey);
		ZPlayerPrefs.SetInt("useMouseLookInVR", useMouseLookInVR);
		ZPlayerPrefs.SetInt("disableMenuMusicInEditor", disableMenuMusicInEditor);
		ZPlayerPrefs.SetInt("appIsFull", appIsFull);
		ZPlayerPrefs.SetInt("donatedLowTimes", donatedLowTimes);
		ZPlayerPrefs.SetInt("donatedMidTimes", donatedMidTimes);
		ZPlayerPrefs.SetInt("donatedHighTimes", donatedHighTimes);
		ZPlayerPrefs.Save();
	}
	
	public static void DeletePrefs() {
		// Clears storage only; the static fields keep their values and are stored again by the
		// next WritePrefs.
		ZPlayerPrefs.DeleteAll();
	}
	
	public static void UnlockFull() {
		appIsFull = 1;
		instance.WritePrefs();
	}
	
	public static void IncreaseDonationType(IAPManager.availableProducts product) {
		// A product other than the three donate values changes no counter but is still saved.
		if(product == IAPManager.availableProducts.donate_low) {
			donatedLowTimes += 1;
		}
		else if(product == IAPManager.availableProducts.donate_mid) {
			donatedMidTimes += 1;
		}
		else if(product == IAPManager.availableProducts.donate_high) {
			donatedHighTimes += 1;
		}
		instance.WritePrefs();
	}
	
	public static void LockFull() {
		appIsFull = 0;
		instance.WritePrefs();
	}
	
	public void DetermineTimeSinceLastSongPlay() {
		// No play has been recorded yet, so there is nothing to measure.
		if(lastSongPlay == string.Empty) {
			return;
		}
		//convert string to long
		long binaryDate = System.Convert.ToInt64(lastSongPlay);
		//convert long to DateTime
		System.DateTime date1 = System.DateTime.FromBinary (binaryDate);
		Debug.Log ("Last Song Play: " + date1);
		
		System.TimeSpan ts = System.DateTime.Now.Subtract(date1);
		Debug.Log ("Time Since Last Song Play: " + ts);
	}
	
	public static void RecordSongPlayTime() {
		// ToBinary keeps the DateTime kind, so FromBinary above gets back the same local time.
		lastSongPlay = System.DateTime.Now.ToBinary().ToString();
	}
}
