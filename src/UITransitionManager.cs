/*
 * Plays screen transitions on an animator and keeps a static flag true while one runs. Awake
 * registers the instance and shows the black fill. InvokeTransition sets exactly one style bool
 * true, finds the clip named like the style, and starts a coroutine that holds isAnimating for
 * that clip's length.
 */
using UnityEngine;
using System.Collections;
public class UITransitionManager : MonoBehaviour {
	// Attributes

	public string currentAnim;

	// References

	public Animator _transitionAnimator;
	public GameObject _blackFill;

	// Singleton

	public static UITransitionManager _instance = null;
	void Awake() {
		_instance = this;
		_blackFill. SetActive (true);
	}

	// Use this for initialization
	void Start () 
	{		
	}

	public void InvokeTransition(uiTransitionTypes style) {
		_transitionAnimator.SetBool ("Hide", style == uiTransitionTypes.Hide);
		_transitionAnimator.SetBool ("FadeOut", style == uiTransitionTypes.FadeOut);
		_transitionAnimator.SetBool ("FadeIn", style == uiTransitionTypes.FadeIn);
		_transitionAnimator.SetBool ("DissolveFadeIn", style == uiTransitionTypes.DissolveFadeIn);
		_transitionAnimator.SetBool ("DissolveFadeOut", style == uiTransitionTypes.DissolveFadeOut);

		currentAnim = style.ToString ();
		RuntimeAnimatorController ac = _transitionAnimator.runtimeAnimatorController;
		float animationTime = 0.0f;
		// If no clip name matches the style, animationTime stays 0 and the flag clears almost at
		// once. If several clips match, the last one's length wins.
		for(int i = 0; i < ac.animationClips.Length; i++) {
			if (ac.animationClips [i].name == style.ToString ()) {
				animationTime = ac.animationClips [i].length;
			}
		}

		StartCoroutine (UpdateAnimationStatus (animationTime));
	}		

	/// <summary>
	/// Static, so other code can poll it without holding the instance.
	/// </summary>
	public static bool isAnimating = false;
	public IEnumerator UpdateAnimationStatus(float waitTime) {
		isAnimating = true;
		yield return new WaitForSeconds (waitTime);
		isAnimating = false;

	}

	public enum uiTransitionTypes {Hide, FadeIn, FadeOut, DissolveFadeIn, DissolveFadeOut, Swipe};

}
