using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class RecordAnalytics : MonoBehaviour {

    public static bool hasPlayedSong = false;

    public static bool isEnabled = true; //disables all gameplay analytics, for testing puiposes

    private void Awake()
    {
        string sUDID = PlayerPrefs.GetString("androidUDID");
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
        Dictionary<string, object> x = new Dictionary<string, object>();
        x.Add(eventName,true);

        Analytics.CustomEvent("Recorded Events", x);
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
        Dictionary<string, object> x = new Dictionary<string, object>();
        x.Add("artist", artist);
        x.Add("name", song);
        x.Add("song rating", songRating);
        x.Add("general rating", generalRating);
        Analytics.CustomEvent(eventName, x);
    }

    private void OnApplicationQuit()
    {
        if (hasPlayedSong == false)
        {
            RecordEvent("User quit without playing song");
        }
        Dictionary<string, object> x = new Dictionary<string, object>();
        x.Add("VR Type", Settings.parameters.currentVRType);
        Analytics.CustomEvent("VR Types Selected", x);

        Dictionary<string, object> y = new Dictionary<string, object>();
        y.Add("Play Count", GlobalManager.playCount);
        Analytics.CustomEvent("No of Songs Played Per Session", y);
    }
}
