/*
 * Plays a one-shot announcement: it pulses an Animator bool for one frame, waits five seconds,
 * then asks UIManager to hide the thank-you panel.
 */
using UnityEngine;
using System.Collections;

public class UIAnnouncementManager : MonoBehaviour {

    public enum uiAnnouncementTypes {
        Hide, ThankYou
    }

    public Animator _announcementAnimator;
    public static UIAnnouncementManager _instance;

    void Awake() {
        _instance = this;
    }

    void Start() {

    }



    public void DisplayThankYou() {
        PlayOneShot("ThankYou");
    }

    public static void PlayOneShot(string paramName) {
        // The static entry runs the coroutine on the shared instance, so this object's Awake must
        // have run and its GameObject must be active.
        _instance.StartCoroutine(_instance.PlayOneShotEnum(paramName));
    }

    public IEnumerator PlayOneShotEnum(string paramName) {
        _announcementAnimator.SetBool(paramName, true);
        // The bool stays true for one frame so the Animator sees it, then clears so the same
        // trigger can fire again.
        yield return null;

        _announcementAnimator.SetBool(paramName, false);
        yield return new WaitForSeconds(5f);

		UIManager.instance.ExitPurchaseThankYou();
    }
}
