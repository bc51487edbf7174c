/*
 * Runs the donation screen against the test store, which declines until told to approve. The tests
 * check the counters, the unlocked app, which tier buttons hide, the thank-you announcement and
 * how long it stays, restore, and that only one purchase runs at a time.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class DonationTests
{
	static Game ToDonations()
	{
		var game = new Game();
		game.Run("click _buttonPressSettingsButton", "click _closeButton", "click _donateButton", "wait 1");
		return game;
	}

	[Fact]
	public void Donations_DeclinedChangesNothing_ApprovedCountsUnlocksHidesThatTierAndThanks()
	{
		using (var game = ToDonations())
		{
			// Declined: no counter moves, the button stays and no announcement shows.
			Assert.Contains("purchase of donate_low declined", game.Run("click _donateLowButton", "wait 0.1"));
			Assert.Equal(0, GlobalManager.donatedLowTimes + GlobalManager.appIsFull);
			Assert.True(game.Shows("_donateLowButton"));
			Assert.False(game.Shows("_announcementManager"));

			StandInStore.ApproveNextPurchases(true);
			game.Run("click _donateMidButton", "wait 0.1");
			// The declined attempt stays recorded, ahead of the approved one.
			Assert.Equal(new[] { "donate_low", "donate_mid" }, StandInStore.attempts);
			Assert.Equal((0, 1, 0, 1), (GlobalManager.donatedLowTimes, GlobalManager.donatedMidTimes, GlobalManager.donatedHighTimes, GlobalManager.appIsFull));
			Assert.True(game.Shows("_donateLowButton") && game.Shows("_donateHighButton"));
			Assert.False(game.Shows("_donateMidButton"));
			Assert.True(game.Shows("_announcementManager/Heading"));
			// The thanks stays up about five seconds: shown 4.8 s after the purchase, gone at 5.0
			// s.
			game.Run("wait 4.8");
			Assert.True(game.Shows("_announcementManager"));
			game.Run("wait 0.2");
			Assert.False(game.Shows("_announcementManager"));

			Assert.Contains("Transactions restored.", game.Run("click _purchase/_restoreButton", "wait 0.1"));
			game.Run("click _purchase/_backButton");
			Assert.True(game.Shows("_titleScreen/_donateButton"));

			// The counts are saved: after the relaunch mid is still 1, the app still full and the
			// mid button still hidden.
			game.Relaunch();
			Assert.Equal((1, 1), (GlobalManager.donatedMidTimes, GlobalManager.appIsFull));
			game.Run("click _donateButton", "wait 1");
			Assert.False(game.Shows("_donateMidButton"));
			Assert.True(game.Shows("_donateLowButton"));
		}
	}

	[Fact]
	public void Store_OnePurchaseAtATime_DeclineFreesTheNext_EachTierHidesOnlyItself_RestoreChangesNothing()
	{
		using (var game = ToDonations())
		{
			// Two taps before the store answers: the second is dropped while the first is in progress.
			game.Find<Button>("_donateLowButton").onClick.Invoke();
			game.Find<Button>("_donateHighButton").onClick.Invoke();
			// Only the low attempt reaches the store; the wait lets its decline arrive.
			Assert.Equal(new[] { "donate_low" }, StandInStore.attempts);
			game.Run("wait 0.1");

			StandInStore.ApproveNextPurchases(true);
			game.Run("click _donateHighButton");
			game.Find<Button>("_donateLowButton").onClick.Invoke();
			game.Run("wait 0.1");
			// Approved, high and then low both go through, each adding one to its own counter and
			// hiding only its own button while mid stays.
			Assert.Equal(new[] { "donate_low", "donate_high", "donate_low" }, StandInStore.attempts);
			Assert.Equal((1, 0, 1), (GlobalManager.donatedLowTimes, GlobalManager.donatedMidTimes, GlobalManager.donatedHighTimes));
			Assert.True(game.Shows("_donateMidButton"));
			Assert.False(game.Shows("_donateLowButton") || game.Shows("_donateHighButton"));

			// After the announcement has gone, restore brings no new one and changes no counter.
			game.Run("wait 5.1", "click _purchase/_restoreButton", "wait 0.1");
			Assert.False(game.Shows("_announcementManager"));
			Assert.Equal((1, 0, 1), (GlobalManager.donatedLowTimes, GlobalManager.donatedMidTimes, GlobalManager.donatedHighTimes));
		}
	}
}
