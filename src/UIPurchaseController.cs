/*
 * Donation screen. Each tier's button shows only while GlobalManager's count for that tier is
 * zero. Clicking a tier starts an IAPManager purchase and arms a static flag, and
 * DisplayRelevantThankYou opens the thank-you overlay only when that flag is armed. Back returns
 * to the title screen, and restore asks IAPManager to restore purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPurchaseController : MonoBehaviour {

    //STRUCTURE OF A DONATION (for in-game donations)
    public enum donationLevels {
        Low, Medium, High
    }

    public Button _backButton;
    public Button _donateLowButton;
    public Button _donateMidButton;
    public Button _donateHighButton;
    public Button _restoreButton;

    //This is used to display a 'thank you' in IAPManager's OnPurchaseSuccessful
    private static bool okForPositiveResponse = false;

    // Use this for initialization
    void Start () {
        _backButton.onClick.AddListener(OnClickBack);
        _donateLowButton.onClick.AddListener(OnClickDonateLowButton);
        _donateMidButton.onClick.AddListener(OnClickDonateMidButton);
        _donateHighButton.onClick.AddListener(OnClickDonateHighButton);
        _restoreButton.onClick.AddListener(OnClickRestoreButton);

        // Button visibility is checked only once here, when the component starts. Calling
        // CheckDisplayDonationButtons again refreshes it after a purchase.
        CheckDisplayDonationButtons();
	}

    void OnClickBack() {
        UIManager.instance.InitTitleScreen();
    }

    /// <summary>
    /// Hides buttons for donations that were already made.
    /// </summary>
    public void CheckDisplayDonationButtons() {
        // A zero count shows the button. For example, donatedMidTimes of 1 hides only the mid
        // button.
        _donateLowButton.gameObject.SetActive(GlobalManager.donatedLowTimes == 0);
        _donateMidButton.gameObject.SetActive(GlobalManager.donatedMidTimes == 0);
        _donateHighButton.gameObject.SetActive(GlobalManager.donatedHighTimes == 0);
    }
	
	public void OnClickDonateLowButton() {
        IAPManager.instance.AttemptPurchase(IAPManager.availableProducts.donate_low);
        // The flag is set after the purchase attempt is made. Nothing in this class sets it back
        // to false.
        okForPositiveResponse = true;
    }

    public void OnClickDonateMidButton() {
        IAPManager.instance.AttemptPurchase(IAPManager.availableProducts.donate_mid);
        okForPositiveResponse = true;
    }

    public void OnClickDonateHighButton() {
        IAPManager.instance.AttemptPurchase(IAPManager.availableProducts.donate_high);
        okForPositiveResponse = true;
    }

    public void DisplayRelevantThankYou() {
        if(okForPositiveResponse) {
            // Opens the overlay on top of the current screen; UIAnnouncementManager closes it
            // after its wait.
            UIManager.instance.InitPurchaseThankYou();
        }
    }

    void OnClickRestoreButton() {
        IAPManager.instance.RestorePurchases();
    }

    void ProcessDonateButton(donationLevels donationType) {

    }


   



}
