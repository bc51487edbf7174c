using UnityEngine;

/// <summary>
/// Forwards OnReadyToPlay received here on to _notify.
/// </summary>
public class NotifyWhenRhythmToolIsReady : MonoBehaviour 
{
	public GameObject _notify; //must have a method called "OnReadyToPlay"
	void OnReadyToPlay()
	{
		_notify.SendMessage ("OnReadyToPlay");
	}
}
