/*
 * Raises the static OnDeviceBackButton event on each frame the Escape key goes down, but only
 * while some handler is subscribed.
 */
using UnityEngine;

public class BackButtonListener : MonoBehaviour 
{
	public static BackButtonListener instance;

	void Awake()
	{
		instance = this;
	}

	public static event System.Action OnDeviceBackButton;

	void Update()
	{
		if (OnDeviceBackButton != null) 
		{
			if (Input.GetKeyDown (KeyCode.Escape))
				OnDeviceBackButton ();
		}
	}
}
