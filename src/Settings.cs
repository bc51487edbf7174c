/*
 * Loads and saves a SettingsProfile as XML in the persistent data folder and keeps it in a static
 * field for other scripts. Awake reads the file, or builds defaults when the file is missing or
 * Left Shift is held, which also clears prefs. Each setter updates the profile, rewrites the whole
 * file and notifies the related manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Settings : MonoBehaviour {

    public static Settings _instance;

    public static SettingsProfile parameters;

    public enum interactionTypes
    {
        clickBased = 0,
        buttonBased,
        hoverBased
    }

    static string filename = "Settings.xml";

    static string path;

    void Awake()
    {
        // Set in Awake, and ReadSettingsData and WriteSettingsData build their file path from it.
        path = Application.persistentDataPath + "/";

        _instance = this;

        if (Input.GetKey(KeyCode.LeftShift))
        {
            Debug.LogWarning("******* DELETING SETTINGS AND PREF DATA");
            GlobalManager.DeletePrefs();
            // A fresh profile is written and read back instead of loading the old file.
            InitSettings();
            return;
        }
        else
        {

            ReadSettingsData();
        }
    }

    void InitSettings()
    {
        Debug.Log("First Launch: Init Settings");
        parameters = new SettingsProfile();
        // These first-run values differ from SettingsProfile's field initializers (High and Vive),
        // which apply only to profiles created another way, such as elements missing from the XML.
        parameters.qualitySetting = QualityManager.qualityTypes.Mid;
        parameters.currentVRType = VRTypesManager.VRTypes.Cardboard;
        WriteSettingsData();
        // The file was just written, so this read finds it and does not loop back into
        // InitSettings.
        ReadSettingsData();
        StartCoroutine(DelayedEnableDefaultVR());
    }

    public IEnumerator DelayedEnableDefaultVR()
    {
        // Applies the VR type one second after first-run setup.
        yield return new WaitForSeconds(1f);
        VRTypesManager.instance.LoadSetVRType();
    }

    public void SetVRMode(VRTypesManager.VRTypes setTo)
    {
        parameters.currentVRType = setTo;
        WriteSettingsData();
        VRTypesManager.instance.LoadSetVRType();
    }

    public void SetControlType(interactionTypes setTo)
    {
        parameters.interactionType = setTo;
        WriteSettingsData();
        // The control change is passed on only when the VR type is Vive.
        if(parameters.currentVRType == VRTypesManager.VRTypes.Vive)
        {
            VRTypesManager.instance.OnControllerAvailabilityChange();
        }
    }

    public void SetQuality(QualityManager.qualityTypes type)
    {
        parameters.qualitySetting = type;
        // The new value is stored before QualityManager.SetQuality is called, and that call takes
        // no argument.
        QualityManager.instance.SetQuality();
        WriteSettingsData();
    }

    public void ReadSettingsData()
    {
        if (!System.IO.File.Exists(path + filename))
        {
            InitSettings();
            return;
        }
        Debug.Log("reading from " + path + filename);
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(SettingsProfile));
        using (var stream = new System.IO.FileStream(path + filename, System.IO.FileMode.Open))
            parameters = serializer.Deserialize(stream) as SettingsProfile;
    }

    public void WriteSettingsData()
    {
        var serializer = new System.Xml.Serialization.XmlSerializer(typeof(SettingsProfile));
        // FileMode.Create truncates any existing file, so each write replaces the whole profile.
        var stream = new System.IO.FileStream(path + filename, System.IO.FileMode.Create);
        serializer.Serialize(stream, parameters);
        stream.Close();
    }

    void VerifyData()
    {
        bool isValid = true;
        SettingsProfile set = parameters;
        Debug.Log("erumm. " + set.interactionType);

        if (!isValid)
        {
            Debug.Log("/\\/\\/\\/\\ Data invalid, re-initing settings /\\/\\/\\/\\");
            InitSettings();
        }

    }
}

/// <summary>
/// XmlSerializer writes the public fields as the contents of Settings.xml, and elements missing on
/// read keep these initial values.
/// </summary>
public class SettingsProfile
{
    public Settings.interactionTypes interactionType;
    public VRTypesManager.VRTypes currentVRType = VRTypesManager.VRTypes.Vive;
    public QualityManager.qualityTypes qualitySetting = QualityManager.qualityTypes.High;
    public bool skipDevDisclaimer = false;

    public bool demoMode = false;

}
