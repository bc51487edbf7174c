/*
 * When the hover slider fills, asks the file browser to select this button's file, passing true;
 * the hook is attached only while enabled.
 */
using UnityEngine;

public class FileBrowserDoubleClickOnHoverClick : MonoBehaviour 
{
	public VRStandardAssets.Utils.SelectionSlider _hoverButton;
	public UnityEngine.UI.Button _button;
	public UI_FileBrowser _fileBrowser;

	void OnEnable()
	{
		_hoverButton.OnBarFilled += CallMethod;
	}


	void OnDisable()
	{
		_hoverButton.OnBarFilled -= CallMethod;
	}
	
	void CallMethod()
	{
		_fileBrowser.SelectFile( _button, true );
	}
}
