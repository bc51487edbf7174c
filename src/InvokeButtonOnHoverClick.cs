/*
 * Lets a filled hover slider fire the button's click listeners, and makes the button clickable
 * only when hover interaction is in use or the slider is always hover-enabled.
 */
using UnityEngine;

public class InvokeButtonOnHoverClick : MonoBehaviour 
{
	public VRStandardAssets.Utils.SelectionSlider _hoverButton;
	public UnityEngine.UI.Button _button;

	void OnEnable()
	{
		bool ifHoverBased =  (Settings.parameters != null && Settings.parameters.interactionType == Settings.interactionTypes.hoverBased)
			|| _hoverButton.m_HoverAlwaysEnabled;
		_button.interactable = ifHoverBased;
		_hoverButton.OnBarFilled += CallMethod;
	}

	void OnDisable()
	{
		_hoverButton.OnBarFilled -= CallMethod;
	}

	void CallMethod()
	{
		// Invokes the listeners directly, so they run even when the button is not interactable.
		_button.onClick.Invoke ();
	}
}
