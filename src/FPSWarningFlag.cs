/*
 * Shows a colored flag that pops wide, settles, shrinks and then hides on timers; calling Init
 * again restarts the whole sequence.
 */
using UnityEngine;

public class FPSWarningFlag : MonoBehaviour 
{
	public float timeOut;
	private float spawnTime;


	public void Init( Color flagColor)
	{
		gameObject.GetComponent<UnityEngine.UI.Image>().color = flagColor;
		spawnTime = Time.time;
		// Pending steps from an earlier Init are cancelled so they cannot cut the new run short.
		CancelInvoke ("Normalize");
		CancelInvoke ("Shrink");
		CancelInvoke ("Timeout");
		gameObject.transform.localScale = new Vector3 (2f, 1f, 1f);
		// With timeOut 2, the flag is wide until 0.14 s, normal until 1 s, half width until 2 s,
		// then hidden.
		Invoke ("Normalize", timeOut * .07f);
		Invoke ("Shrink", timeOut / 2f);
		Invoke ("Timeout", timeOut);
	}

	void Normalize()
	{
		gameObject.transform.localScale = Vector3.one;
	}

	void Shrink()
	{
		gameObject.transform.localScale = new Vector3 (.5f, 1f, 1f);
	}

	void Timeout()
	{
		gameObject.SetActive(false);
	}
}
