/*
 * Coroutine that counts down from countDownAmount to zero, replaying _countAnim and waiting one
 * second per number, then calls UIManager.InitStartShow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LaunchCountdownController : MonoBehaviour
{
	public static LaunchCountdownController instance;

	private void Awake()
	{
		instance = this;
	}

	public int countDownAmount;
	public Text _countText;

	public IEnumerator DoCountDown ()
	{
		_countText.text = countDownAmount.ToString();

		int count = countDownAmount;

		// Zero is included, so countDownAmount 3 shows 3, 2, 1, 0 over four seconds.
		while(count>=0)
		{
			_countAnim.Rewind();
			_countAnim.Play();

			_countText.text = count.ToString();
			yield return new WaitForSeconds(1.0f);
			count--;
		}

		UIManager.instance.InitStartShow();
	}

	public Animation _countAnim;
}
