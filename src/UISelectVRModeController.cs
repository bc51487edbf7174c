/*
 * First choice in VR setup. The regular button levels the UI camera and picks NonVR, while the VR
 * button and the hover bar both pick Cardboard. Either way the choice is saved through Settings,
 * and UIManager.ExitSelectVR decides the next screen. A second container of headset buttons
 * (Oculus, Vive, Cardboard), shown by InitSelectVRType, saves the chosen type the same way.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

public class UISelectVRModeController : MonoBehaviour
{
    public GameObject _selectVRModeContainer;
    public GameObject _selectVRTypeContainer;

    //Button-based
    public Button _vrButton;
    public Button _regularButton;

    //Hover-based
    public SelectionSlider _hoverVRButton;

    //VR Type
    public Button _oculusButton;
    public Button _viveButton;
    public Button _cardboardButton;

    UIManager.UIStates uiToReturnTo;

    void Start()
    {

        _vrButton.onClick.AddListener(OnVRButtonClick);
        _regularButton.onClick.AddListener(OnRegularButtonClick);

        _hoverVRButton.OnBarFilled += OnVRButtonClick;

        _oculusButton.onClick.AddListener(() => { OnVRTypeSelect(VRTypesManager.VRTypes.Oculus); });
        _viveButton.onClick.AddListener(() => { OnVRTypeSelect(VRTypesManager.VRTypes.Vive); });
        _cardboardButton.onClick.AddListener(() => { OnVRTypeSelect(VRTypesManager.VRTypes.Cardboard); });
    }

    public void Init(UIManager.UIStates returnTo = UIManager.UIStates.Null)
    {
        //Set the panel correctly on each initialization
        _selectVRModeContainer.SetActive(true);
        // Every Init resets the screen to the mode container, so reopening it never starts on the
        // headset list.
        _selectVRTypeContainer.SetActive(false);
        uiToReturnTo = returnTo;
    }

    public void OnVRButtonClick()
    {

        // Goes straight to Cardboard without showing the headset list. With no return state,
        // ExitSelectVR then branches on Settings.parameters.currentVRType.
        Settings._instance.SetVRMode(VRTypesManager.VRTypes.Cardboard);
        SelectionComplete();
    }

    public void OnRegularButtonClick()
    {

        //Reset head position and tilt, as it might be wrong (gravity dictates that it's always level)
		Manager.instance.ResetUICameraRotation ();
		Settings._instance.SetVRMode (VRTypesManager.VRTypes.NonVR);
        SelectionComplete();
    }

    public void InitSelectVRType()
    {
        _selectVRModeContainer.SetActive(false);
        _selectVRTypeContainer.SetActive(true);
    }

    public void OnVRTypeSelect(VRTypesManager.VRTypes type)
    {
        Settings._instance.SetVRMode(type);
        SelectionComplete();
    }

    void SelectionComplete()
    {
        UIManager.instance.ExitSelectVR(uiToReturnTo);
    }
}
