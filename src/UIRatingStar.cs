/*
 * A single rating star: it is lit when its foreground image is enabled, over a background that
 * this code never changes. Start and Reset turn it off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRatingStar : MonoBehaviour {

    public Image _background;
    public Image _foreground;

	// Use this for initialization
	void Start () {
        Reset();
	}

    public void Reset() {
        _foreground.enabled = false;
    }
    public void SetStar(bool setTo) {
        _foreground.enabled = setTo;
    }
}
