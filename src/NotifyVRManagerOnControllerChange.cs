/*
 * Tells the VR manager whenever this object is enabled or disabled, through a zero-delay Invoke by
 * method name rather than a direct call.
 */
using UnityEngine;

public class NotifyVRManagerOnControllerChange : MonoBehaviour 
{
	void OnEnable()
	{
		VRTypesManager.instance.Invoke ("OnControllerAvailabilityChange", 0f);
	}
	void OnDisable()
	{
		VRTypesManager.instance.Invoke ("OnControllerAvailabilityChange", 0f);
	}
}
