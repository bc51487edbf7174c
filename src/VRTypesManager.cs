/*
 * Sets up the scene for the VR type chosen in Settings.parameters.currentVRType. Start calls
 * LoadSetVRType once; for the chosen type, it destroys the camera rigs that are not used and
 * activates the chosen one. It also reparents the shared UI container and points the reticle and
 * eye raycaster at that rig's camera or a controller. For Vive, OnControllerAvailabilityChange and
 * SwitchReticleToController pick which tracked controller carries the pointer. SetShowVRMode,
 * CardboardRecenter and the render-scale setter adjust the rig afterwards, based on the same
 * stored VR type.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class VRTypesManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one stored.
    /// </summary>
    public static VRTypesManager instance;

    public SimpleSmoothMouseLook _mouseLook;
    public GameObject _vrUIContainer;
    public MatchTransformPosition _uiTransitionSphere;
    public GameObject _sceneWorkCamera;

    [Header("Vr Control Objects")]
    public Reticle _reticle;
    public VRInput _vrInput;
    public GameObject _standardReticle;
    public VREyeRaycaster _vrEyeRaycaster;

    [Header("Oculus")]
    public GameObject _OculusCameraRig;
    public Transform _OculusUIParent;

    [Header("SteamVR")]
    public GameObject _SteamVRRig;
    public Transform _SteamVRUIParent;
    public SteamVR_TrackedObject _ViveTrackedControllerLeft;
    public SteamVR_TrackedObject _ViveTrackedControllerRight;
    public GameObject _Pointer;
	/// <summary>
	/// Preferred Vive controller for the pointer; OnControllerAvailabilityChange falls back to the
	/// other hand when this one's object is inactive, and a value of Head makes that method change
	/// nothing.
	/// </summary>
	public VRControllers dominateHand = VRControllers.Right;

    [Header("Cardboard")]
    public GameObject _cardboardCameraRig;
    public Cardboard _cardboard;
    public CardboardAudioListener _cardboardAudio;
    public Transform _cardboardMainCamera;

	public enum VRTypes
	{
		NonVR,
		Oculus,
		GearVR,
		Vive,
		Cardboard
	}

    public enum VRControllers
    {
        Left,
        Right,
        Head
    }

	void Awake()
	{
		instance = this;
		// The scene work camera goes off before Start activates one of the rigs.
		_sceneWorkCamera.SetActive(false);
	}

	void Start()
	{
		LoadSetVRType();

		Debug.Log("currentVRType : " + Settings.parameters.currentVRType);
	}

	public void LoadSetVRType()
	{
        //Whether to use the mouselook in VR
		bool useMouseLook = false;
		// The global setting is an int; only the value 1 turns mouse look on in the VR cases.
		if (GlobalManager.useMouseLookInVR == 1)
			useMouseLook = true;

		switch (Settings.parameters.currentVRType)
		{
			// NonVR still runs on the Oculus rig and its UI parent, but with mouse look, the
			// standard reticle and the eye raycaster off, and with click-based interaction.
			case VRTypes.NonVR:
                //Change parent for UI objects
				_vrUIContainer.transform.parent = _OculusUIParent;
				SetUITransitionParent(_OculusUIParent);
                                    
                //Disable other VR objects
				Destroy(_cardboardCameraRig);
				Destroy(_SteamVRRig);

				_OculusCameraRig.SetActive(true);
				_mouseLook.enabled = false;
                Settings._instance.SetControlType(Settings.interactionTypes.clickBased);

                _standardReticle.SetActive(false);
				_cardboard.VRModeEnabled = false;

                _vrEyeRaycaster.enabled = false;
				break;

			case VRTypes.Oculus:
			case VRTypes.GearVR:
				//Disable other VR objects
				Destroy(_cardboardCameraRig);
				Destroy(_SteamVRRig);

				_OculusCameraRig.SetActive(true);

				_vrUIContainer.transform.parent = _OculusUIParent;
				SetUITransitionParent(_OculusUIParent);

				_reticle.SetCamera(_OculusUIParent);
				_vrEyeRaycaster.SetCamera(_OculusUIParent);

                _mouseLook.enabled = useMouseLook;

                _standardReticle.SetActive(true);
				_cardboard.VRModeEnabled = false;

                _vrEyeRaycaster.enabled = true;
				break;

			case VRTypes.Vive:
                //Disable other VR objects
				Destroy(_cardboardCameraRig);
				Destroy(_OculusCameraRig);

				// Unlike the other cases, the reticle and raycaster are not aimed at a camera
				// here; OnControllerAvailabilityChange below aims them at a controller or at the
				// head.
				_SteamVRRig.SetActive(true);

				_vrUIContainer.transform.parent = _SteamVRUIParent;
				SetUITransitionParent(_SteamVRUIParent);

				_mouseLook.enabled = useMouseLook;

				_standardReticle.SetActive(true);
				_cardboard.VRModeEnabled = false;

				_vrEyeRaycaster.enabled = true;

				OnControllerAvailabilityChange();
				break;
			case VRTypes.Cardboard:
                //Disable other VR objects
				Destroy(_OculusCameraRig);
				Destroy(_SteamVRRig);

				_cardboardCameraRig.SetActive(true);
                                
				// The UI container follows the rig root, while the transition sphere, reticle and
				// raycaster follow the main camera inside it.
				_vrUIContainer.transform.parent = _cardboardCameraRig.transform;
				SetUITransitionParent(_cardboardMainCamera.transform);
				_reticle.SetCamera(_cardboardMainCamera);
				_vrEyeRaycaster.SetCamera(_cardboardMainCamera);

				_mouseLook.enabled = useMouseLook;

				_standardReticle.SetActive(true);
				_cardboard.VRModeEnabled = true;

				_vrEyeRaycaster.enabled = true; //enabled means it latches onto the exitVRSphere and the resetpositionsphere
                                     //when off, controlling gaze becomes frustrating sometimes

				break;
		}
	}

	public void SetShowVRMode(bool setTo)
	{
		bool useMouseLook = false;
		if (GlobalManager.useMouseLookInVR == 1)
			useMouseLook = true;

		// True only for NonVR with setTo true; for example, NonVR with true turns mouse look on,
		// while Oculus with true leaves it to the global flag.
		bool isVR = Settings.parameters.currentVRType == VRTypes.NonVR && setTo;
		_mouseLook.enabled = isVR || useMouseLook;


		//standard reticle has only 1 use case in NonVR, after turning on VR mode
		if (Settings.parameters.currentVRType != VRTypes.NonVR)
		{
			// For VR types, the reticle shows only while setTo is false.
			_standardReticle.SetActive(!setTo);
		}

		if (Settings.parameters.currentVRType == VRTypes.Vive){
			_Pointer.SetActive(!setTo);
		}
	}

    // 0 - 2 ; 1 - default
    public static void SetRenderScale(float val)
    {
        // Unity multiplies the eye render-target resolution by this value.
        UnityEngine.VR.VRSettings.renderScale = val;
    }

    public void CardboardRecenter()
    {
        // Despite the method name, Oculus and GearVR are recentered through OVRManager, while Vive
        // and NonVR only log an error.
        switch (Settings.parameters.currentVRType)
        {
            case VRTypes.Cardboard:
                _cardboard.Recenter();
                break;
            case VRTypes.Oculus:
            case VRTypes.GearVR:
                OVRManager.display.RecenterPose();
                break;
            default:
                Debug.LogError("Invalid VR Type to use ReCenter on! : " + Settings.parameters.currentVRType);
                break;
        }
    }

	public void SetUITransitionParent(Transform obj)
	{
		_uiTransitionSphere.SetMatchTransform(obj);
	}

	public bool DoesCurrentVRQualifyForRecenter()
	{
		// Matches exactly the types that CardboardRecenter handles without logging an error.
		return Settings.parameters.currentVRType == VRTypes.Cardboard || Settings.parameters.currentVRType == VRTypes.Oculus || Settings.parameters.currentVRType == VRTypes.GearVR;
	}

	public void OnControllerAvailabilityChange()
	{
		// In hover-based interaction the reticle always follows the head, whatever controllers are
		// present.
		if (Settings.parameters.interactionType == Settings.interactionTypes.hoverBased)
		{
			SwitchReticleToController(VRControllers.Head);
			return; //don't update to controllers from here if the progress setting is turned on
		}

		// The dominant hand is used when its controller object is active; otherwise the other hand
		// is chosen without checking whether that one is active.
		if (dominateHand == VRControllers.Left)
		{
			if (_ViveTrackedControllerLeft.gameObject.activeSelf)
			{
				SwitchReticleToController(VRControllers.Left);
			}
			else
			{
				SwitchReticleToController(VRControllers.Right);
			}
		}
		else if (dominateHand == VRControllers.Right)
		{
			if (_ViveTrackedControllerRight.gameObject.activeSelf)
			{
				SwitchReticleToController(VRControllers.Right);
			}
			else
			{
				SwitchReticleToController(VRControllers.Left);
			}
		}
	}

	/// <summary>
	/// Moves the reticle, the raycaster and the pointer onto the chosen controller's transform; for
	/// Head, they use the SteamVR UI parent and the pointer is hidden.
	/// </summary>
	void SwitchReticleToController(VRControllers newController)
	{
		if (newController == VRControllers.Left)
		{
			_reticle.SetCamera(_ViveTrackedControllerLeft.gameObject.transform);
			_vrEyeRaycaster.SetCamera(_ViveTrackedControllerLeft.gameObject.transform);
			_Pointer.transform.SetParent(_ViveTrackedControllerLeft.gameObject.transform);
			_Pointer.SetActive(true);
		}
		else if (newController == VRControllers.Right)
		{
			_reticle.SetCamera(_ViveTrackedControllerRight.gameObject.transform);
			_vrEyeRaycaster.SetCamera(_ViveTrackedControllerRight.gameObject.transform);
			_Pointer.transform.SetParent(_ViveTrackedControllerRight.gameObject.transform);
			_Pointer.SetActive(true);
		}
		else if (newController == VRControllers.Head)
		{
			_reticle.SetCamera(_SteamVRUIParent);
			_vrEyeRaycaster.SetCamera(_SteamVRUIParent);
			_Pointer.SetActive(false);
		}
		// Zeroing the local pose puts the pointer at the new parent's origin, facing along it; for
		// Head, this applies under whatever parent the pointer last had.
		_Pointer.transform.localPosition = Vector3.zero;
		_Pointer.transform.localEulerAngles = Vector3.zero;
	}
}
