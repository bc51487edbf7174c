/*
 * Both the regular close button and the hover close button dismiss the disclaimer through
 * UIManager, which moves on to the title screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBetaDisclaimerController : MonoBehaviour {

    public Button _closeButton;
    public Button _hoverCloseButton;

    public void Awake() {
        _closeButton.onClick.AddListener(CloseDisclaimer);
        _hoverCloseButton.onClick.AddListener(CloseDisclaimer);
    }

    public void CloseDisclaimer() {
        UIManager.instance.ExitBetaDisclaimer();
    }

    public void LaunchMail() {
    }
    }
