/*
 * Controls the in-show overlay: a pause button shown only for hover interaction, a debug panel
 * hidden in demo mode, and a keyboard shortcut that pauses on almost any key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowController : MonoBehaviour 
{
	public Button _pauseButton;
	public GameObject _debugFloorPanel;

	void Start()
	{
		_pauseButton.onClick.AddListener (OnClickPause);
	}

	public void Init()
	{
		_debugFloorPanel.SetActive (Settings.parameters.demoMode? false : true );
	}

	public void OnClickPause()
	{
		Manager.instance.PauseShow ();
	}

	void OnEnable()
	{
		_pauseButton.gameObject.SetActive (Settings.parameters.interactionType == Settings.interactionTypes.hoverBased? true : false );
	}

	void Update()
	{
		// Any newly pressed key pauses the show except M, F9 and F10.
		if( Input.anyKeyDown && !Input.GetKeyDown (KeyCode.M) && !Input.GetKeyDown (KeyCode.F10) && !Input.GetKeyDown (KeyCode.F9) )
		{
			OnClickPause();
		}
	}

	SteamVR_Controller.Device viveControllerRight
	{
		// Returns null while the right controller object is inactive, so callers must check before
		// reading input; the left property works the same way.
		get{  return VRTypesManager.instance._ViveTrackedControllerRight.gameObject.activeSelf? SteamVR_Controller.Input((int)VRTypesManager.instance._ViveTrackedControllerRight.index) : null  ; }
	}
	SteamVR_Controller.Device viveControllerLeft
	{
		get{  return VRTypesManager.instance._ViveTrackedControllerLeft.gameObject.activeSelf? SteamVR_Controller.Input((int)VRTypesManager.instance._ViveTrackedControllerLeft.index)  : null  ; }
	}





}
