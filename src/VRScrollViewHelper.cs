/*
 * Scrolls a ScrollRect while the gaze rests on an up or down button: hovering starts a coroutine
 * that steps the vertical position, and looking away zeroes the direction so the loop ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class VRScrollViewHelper : MonoBehaviour 
{
	public ScrollRect _scrollRect;
	public VRStandardAssets.Utils.VRInteractiveItem _scrollUpButton;
	public VRStandardAssets.Utils.VRInteractiveItem _scrollDownButton;
	private float scrollDirection;
	private Coroutine scrollCycle;

	void OnEnable()
	{
		_scrollUpButton.OnOver += ScrollUp;
		_scrollUpButton.OnOut += StopScroll;
		_scrollDownButton.OnOver += ScrollDown;
		_scrollDownButton.OnOut += StopScroll;
	}
	void OnDisable()
	{
		_scrollUpButton.OnOver -= ScrollUp;
		_scrollUpButton.OnOut -= StopScroll;
		_scrollDownButton.OnOver -= ScrollDown;
		_scrollDownButton.OnOut -= StopScroll;
		// Resets the direction as well, so a hover after re-enabling starts a fresh loop instead
		// of hitting the guard.
		StopScroll ();
	}
	public void ScrollUp()
	{
		// A repeated hover in the same direction is ignored, so no second coroutine starts.
		if (scrollDirection == .1f)
			return;

		scrollDirection = .1f;
		
		scrollCycle = StartCoroutine (ScrollCycle ());
	}


	public void StopScroll()
	{
		scrollDirection = 0f;
		
		if (scrollCycle != null)
			StopCoroutine (scrollCycle);
	}


	public void ScrollDown()
	{
		if (scrollDirection == -.1f)
			return;

		scrollDirection = -.1f;
		
		scrollCycle = StartCoroutine (ScrollCycle ());
	}
	
	IEnumerator ScrollCycle()
	{

		while( scrollDirection != 0f )
		{
			// Each step moves 0.1 of the normalized range every 0.2 s; from 0.3, one second of
			// hover on up gives five steps and reaches 0.8.
			_scrollRect.normalizedPosition = new Vector2( _scrollRect.normalizedPosition.x, _scrollRect.normalizedPosition.y + scrollDirection );
			yield return new WaitForSeconds(.2f);
		}
		
	}

}
