/*
 * Letter button that gets its letter from Init and, when clicked, passes it to
 * UIMediaBrowser.OnAlphabetPip.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlphabetPip : MonoBehaviour
{
	public Text _text;
	public Button _button;
	public string letter;

	void Start()
	{
		_button.onClick.AddListener(OnPipClick);
	}

	public void Init(string ltr)
	{
		letter = ltr;
		_text.text = ltr;
	}

	void OnPipClick()
	{
		UIMediaBrowser.instance.OnAlphabetPip(letter);
	}
}
