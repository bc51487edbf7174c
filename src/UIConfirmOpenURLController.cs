/*
 * Confirmation dialog for leaving the app. Init stores the URL, confirm records it to analytics
 * and opens it, and both buttons close the dialog through UIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIConfirmOpenURLController : MonoBehaviour {

    string URL;

    public Button _confirmButton;
    public Button _cancelButton;

    public void Start() {
        _confirmButton.onClick.AddListener(OnClickConfirm);
        _cancelButton.onClick.AddListener(OnClickCancel);
    }

    public void Init(string url) {
        // Init has to run before confirm, because OnClickConfirm uses whatever URL was stored
        // last.
        URL = url;
    }

    void OnClickConfirm() {

        //Analytics
        Dictionary<string, object> analyticsParam = new Dictionary<string, object>();
        analyticsParam.Add("URL", URL);
        RecordAnalytics.RecordEventWithParameters("Open URL", analyticsParam);
        Application.OpenURL(URL);
        Debug.Log("Opening " + URL);
        UIManager.instance.ExitConfirmOpenURL();
    }

    void OnClickCancel() {
        UIManager.instance.ExitConfirmOpenURL();
    }
}
