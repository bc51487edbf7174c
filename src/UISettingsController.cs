/*
 * Drives the settings screen: Start wires each button to a handler that switches screens through
 * UIManager, restores purchases, recenters the view or changes the quality level. Quality handlers
 * write the new level into Settings and then refresh the three selected markers so the one
 * matching it is shown. OnEnable decides which optional buttons appear for the current VR setup
 * and listens for the device back key, which returns to the title screen like the Back button and
 * its hover slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingsController : MonoBehaviour 
{
	public Button _selectVRMode;
	public Button _selectVRControlType;
	public Button _recenterCardboard;
	public Button _back;
	public VRStandardAssets.Utils.SelectionSlider _hoverBack;
	public Button _restorePurchases;
	public Button _qualityLow;
	public Button _qualityMid;
	public Button _qualityHigh;

	public GameObject _qualityHighSelected;
	public GameObject _qualityMidSelected;
	public GameObject _qualityLowSelected;


	void Start()
	{
		_back.onClick.AddListener (OnClickBack);
		_hoverBack.OnBarFilled += OnClickBack;

		_selectVRMode.onClick.AddListener (OnClickSelectVRMode);
		_selectVRControlType.onClick.AddListener (OnClickSelectVRControlType);
		_restorePurchases.onClick.AddListener (OnClickRestorePurchases);
		_recenterCardboard.onClick.AddListener (OnClickRecenterCardboard);
		_qualityLow.onClick.AddListener (OnClickQualityLow);
		_qualityMid.onClick.AddListener (OnClickQualityMid);
		_qualityHigh.onClick.AddListener (OnClickQualityHigh);

		// Marks the stored quality level before any button is pressed.
		UpdateQualitySelected ();

		// These two buttons are forced hidden after their listeners are wired, whatever the prefab
		// says.
		_selectVRMode.gameObject.SetActive (false); //incase we forget to do this in prefab
		_restorePurchases.gameObject.SetActive (false); //incase we forget to do this in prefab
	}

	public void Init()
	{
		

	}

	void OnEnable()
	{
		// Checked on each enable rather than once in Start, so it reflects the VR type current at
		// that moment.
		_recenterCardboard.gameObject.SetActive( VRTypesManager.instance.DoesCurrentVRQualifyForRecenter() );
		// Shown for every VR type except NonVR.
		_selectVRControlType.gameObject.SetActive (Settings.parameters.currentVRType != VRTypesManager.VRTypes.NonVR? true : false );
		BackButtonListener.OnDeviceBackButton += OnClickBack;
	}
	void OnDisable()
	{
		BackButtonListener.OnDeviceBackButton -= OnClickBack;
	}

	public void OnClickBack()
	{
		UIManager.instance.InitTitleScreen ();
	}
	public void OnClickSelectVRMode()
	{
		UIManager.instance.InitSelectVR (UIManager.UIStates.Settings);
	}
	public void OnClickSelectVRControlType()
	{
		UIManager.instance.InitSelectVRControl (UIManager.UIStates.Settings);

	}
	public void OnClickRestorePurchases()
	{
		IAPManager.instance.RestorePurchases ();
	}
	public void OnClickRecenterCardboard()
	{
		UIManager.instance.RecenterCardboard ();
	}

	public void OnClickQualityLow()
	{
		Settings._instance.SetQuality (QualityManager.qualityTypes.Low);
		// The markers are refreshed after the call so they read the new value from
		// Settings.parameters.
		UpdateQualitySelected ();

	}
	public void OnClickQualityMid()
	{
		Settings._instance.SetQuality (QualityManager.qualityTypes.Mid);
		UpdateQualitySelected ();
	}
	public void OnClickQualityHigh()
	{
		Settings._instance.SetQuality (QualityManager.qualityTypes.High);
		UpdateQualitySelected ();
	}
	void UpdateQualitySelected()
	{
		// Each marker is on only for its own level; a setting outside the three levels turns all
		// of them off.
		_qualityHighSelected.SetActive (Settings.parameters.qualitySetting == QualityManager.qualityTypes.High? true : false );
		_qualityMidSelected.SetActive (Settings.parameters.qualitySetting == QualityManager.qualityTypes.Mid? true : false );
		_qualityLowSelected.SetActive (Settings.parameters.qualitySetting == QualityManager.qualityTypes.Low? true : false );
	}


}
