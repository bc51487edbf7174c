/*
 * Sends Unity Analytics custom events through static helpers, under a per-install user ID set in
 * Awake. The ID is a GUID kept in PlayerPrefs and created on the first run. On quit it reports
 * whether a song was played, the chosen VR type and the session's play count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class RecordAnalytics : MonoBehaviour {

    /// <summary>
    /// Set by Manager.StartShow and read at quit.
    /// </summary>
    public static bool hasPlayedSong = false;

    /// <summary>
    /// Checked only by RecordEventWithParameters.
    /// </summary>
    public static bool isEnabled = true; //disables all gameplay analytics, for testing puiposes

    private void Awake()
    {
        string sUDID = PlayerPrefs.GetString("androidUDID");
        // A missing key returns an empty string, which leads to creating and saving a new GUID.
        if (sUDID==null || sUDID == string.Empty)
        {
            sUDID = System.Guid.NewGuid().ToString();
            print("Creating new GUID. androidUDID IS " + sUDID);
            PlayerPrefs.SetString("androidUDID", sUDID);

        }
        else
        {
            print("Found an existing androidUDID:" + sUDID);
        }
        Analytics.SetUserId(sUDID);
    }

    public static void RecordEvent(string eventName)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        // All of these events share one event name, with the given name stored as a parameter set
        // to true.
        parameters.Add(eventName,true);

        Analytics.CustomEvent("Recorded Events", parameters);
    }

    public static void RecordEventWithParameters(string eventName, Dictionary<string, object> dict)
    {
        if (!isEnabled)
        {
            return;
        }

        Analytics.CustomEvent(eventName, dict);
    }

    public static void RecordSongPlay(string artist, string song, int songRating, int generalRating)
    {
        string eventName = "Song Rating";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("artist", artist);
        parameters.Add("name", song);
        parameters.Add("song rating", songRating);
        parameters.Add("general rating", generalRating);
        Analytics.CustomEvent(eventName, parameters);
    }

    private void OnApplicationQuit()
    {
        if (hasPlayedSong == false)
        {
            RecordEvent("User quit without playing song");
        }
        Dictionary<string, object> vrTypeParameters = new Dictionary<string, object>();
        // Sent on every quit, whether or not a song was played.
        vrTypeParameters.Add("VR Type", Settings.parameters.currentVRType);
        Analytics.CustomEvent("VR Types Selected", vrTypeParameters);

        Dictionary<string, object> playCountParameters = new Dictionary<string, object>();
        playCountParameters.Add("Play Count", GlobalManager.playCount);
        Analytics.CustomEvent("No of Songs Played Per Session", playCountParameters);
    }
}
