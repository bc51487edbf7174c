/*
 * Samples RhythmTool's per-band analysis frame by frame while a song plays and keeps the latest
 * values in public fields and statics. InitSong must run once the RhythmTool analyses exist: it
 * caches the four band Analysis objects in statics, scans for the peak magnitude that
 * ReturnNormalizedMagnitude divides by, and resets the frame cursor. Update then walks every frame
 * since the last one processed, copying magnitudes and onset data. It fires onBeatChange on beat
 * transitions and onChange on change frames.
 */
using UnityEngine;
using UnityEngine.Events;

public class VisualizerFrequencyReporter : MonoBehaviour {

    public static VisualizerFrequencyReporter instance;

	public float bassValue, midValue, highValue, allValue;
	public Onset onsetLow;
	public Onset onsetMid;
	public Onset onsetHigh;
	public Onset onsetAll;
	public bool isChange;

	public static float allSmoothedMagnitude;
	public static float allAverageMagnitude;
    public static float maximumMagnitude;

	public RhythmTool _rhythmTool;

	public static Analysis rtLow, rtMid, rtHigh, rtAll;

	public int lowRank, midRank, highRank, allRank;
	public float lowStrength, midStrength, highStrength, allStrength;

	private bool lastFrameIsBeat = false;

	private int lastFrame = 0;

	public class BeatEvent : UnityEvent<bool>
	{
	}

	public class OnChange : UnityEvent<int>
	{
	}

	public BeatEvent onBeatChange = new BeatEvent();
	public OnChange onChange = new OnChange();

    void Awake()
    {
        instance = this;
    }
 
    public void InitSong()
    {
		rtLow = _rhythmTool.Low;
		rtMid = _rhythmTool.Mid;
		rtHigh = _rhythmTool.High;
		rtAll = _rhythmTool.All;

        FindMaximumMagnitude();

		// Resetting the cursor makes Update start again from frame 1, and because lastFrameIsBeat
		// is false, the song's first beat frame counts as a transition.
		lastFrame = 0;
		lastFrameIsBeat = false;

    }

    //Go through entire song to find maximum magnitude
    public void FindMaximumMagnitude()
    {
        maximumMagnitude = 0f;
        for (int i = 0; i < _rhythmTool.TotalFrames - 1; i++)
        {
            maximumMagnitude = Mathf.Max(maximumMagnitude, rtAll.magnitude[i]);
        }
        Debug.Log("Maximum magnitude is : " + maximumMagnitude);
    }

    public float ReturnNormalizedMagnitude()
    {
        // Scales the current all-band magnitude by the song's peak; for example, allValue 0.5 with
        // a peak of 2 gives 0.25.
        return allValue / maximumMagnitude;
    }

	void Update()
	{
		// Runs once for each frame elapsed since the last Update (10 to 13 gives 3 passes), each pass
		// on its own frame, so the latest frame's values are what remain.
		for (int playerFrame = lastFrame + 1; playerFrame < _rhythmTool.CurrentFrame + 1; playerFrame++) {
			// Leaving without advancing lastFrame keeps the unread frames, so a later Update
			// processes them once the song is playing again.
			if (!AudioManager.isSongPlaying)
				return;

            bassValue = rtLow.magnitude[playerFrame];
            midValue = rtMid.magnitude[playerFrame];
            highValue = rtHigh.magnitude[playerFrame];
            allValue = rtAll.magnitude[playerFrame];

			allSmoothedMagnitude = rtAll.magnitudeSmooth[playerFrame];
			allAverageMagnitude = rtAll.magnitudeAvg[playerFrame];

			onsetLow = rtLow.GetOnset(playerFrame);
			onsetMid = rtMid.GetOnset(playerFrame);
			onsetHigh = rtHigh.GetOnset(playerFrame);
			onsetAll = rtAll.GetOnset(playerFrame);

			// Frames without an onset report rank and strength 0, instead of keeping values from
			// an earlier frame.
			if (onsetLow != 0)
			{
				lowRank = onsetLow.rank;
				lowStrength = onsetLow.strength;
			}
			else
			{
				lowRank = 0;
				lowStrength = 0;
			}

			if (onsetMid != 0)
			{
				midRank = onsetMid.rank;
				midStrength = onsetMid.strength;
			}
			else
			{
				midRank = 0;
				midStrength = 0;
			}

			if (onsetHigh != 0)
			{
				highRank = onsetHigh.rank;
				highStrength = onsetHigh.strength;
			}
			else
			{
				highRank = 0;
				highStrength = 0;
			}

			if (onsetAll != 0)
			{
				allRank = onsetAll.rank;
				allStrength = onsetAll.strength;
			}
			else
			{
				allRank = 0;
				allStrength = 0;
			}

			bool currentFrameIsbeat = _rhythmTool.IsBeat(playerFrame) == 1;

			// Fires only on a transition, with true when a beat starts and false when it ends, not
			// once per beat frame.
			if (currentFrameIsbeat != lastFrameIsBeat) {
				onBeatChange.Invoke(currentFrameIsbeat);
			}

			isChange = _rhythmTool.IsChange(playerFrame);
			if (isChange)
			{
				onChange.Invoke(playerFrame);
			}
			// Updated on every pass, so transitions are caught even when several frames are
			// processed in one Update.
			lastFrameIsBeat = currentFrameIsbeat;

			lastFrame = playerFrame;
		}
	}
}
