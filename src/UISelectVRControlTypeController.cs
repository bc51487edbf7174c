/*
 * Lets the player choose between button-press and hover interaction, the latter confirmed by
 * filling a selection bar. The choice is saved through Settings, then control passes back to
 * UIManager with the return screen that Init stored.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class UISelectVRControlTypeController : MonoBehaviour {

    public Button _buttonPressSettingsButton;
    public SelectionSlider _hoverSettingsButton;

    private UIManager.UIStates uiToReturnTo;

    void Start() {
        _buttonPressSettingsButton.onClick.AddListener(OnButtonPressTypeSelect);
        _hoverSettingsButton.OnBarFilled += OnHoverTypeSelect;
    }

    public void Init(UIManager.UIStates returnTo = UIManager.UIStates.Null) {
        // Null sends the setup flow on to the beta disclaimer; any other state is returned to
        // directly.
        uiToReturnTo = returnTo;
    }

    public void OnHoverTypeSelect() {
        Settings._instance.SetControlType(Settings.interactionTypes.hoverBased);
        SelectionComplete();
    }

    public void OnButtonPressTypeSelect() {
        Settings._instance.SetControlType(Settings.interactionTypes.buttonBased);
        SelectionComplete();
    }

    void SelectionComplete() {
        UIManager.instance.ExitSelectVRControl(uiToReturnTo);
    }
}
