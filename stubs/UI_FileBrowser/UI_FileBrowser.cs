// Stand-in for the older UI file-browser asset: keeps the entry that was selected.
using UnityEngine;

public class UI_FileBrowser : MonoBehaviour
{
	public string selectedEntry;
	public bool lastWasDoubleClick;

	public void SelectFile(UnityEngine.UI.Button button, bool doubleClick)
	{
		selectedEntry = button != null ? button.gameObject.name : null;
		lastWasDoubleClick = doubleClick;
		Engine.Print("File browser: selected " + selectedEntry + (doubleClick ? " (double click)" : ""));
	}
}
