/*
 * Plays two sessions on the same data and checks the events each quit sends. The first opens the
 * link and quits without a song, the second quits while a song plays, and the user id from the
 * first launch must survive the relaunch.
 */
using System.Linq;
using UnityEngine.Analytics;
using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void Analytics_UserIdKept_QuitReportsVRTypeAndSongsPlayed_OpenedLinkAndQuitMidSongReported()
	{
		using (var music = new Music())
		using (var game = new Game())
		{
			music.Add("beat.mp3", "Tester", "Tests", "Beat");
			string id = Analytics.userId;
			Assert.False(string.IsNullOrEmpty(id));
			// The link is confirmed before quitting, so Open URL comes first and the session then
			// ends with no song played.
			string opened = game.Run("click _buttonPressSettingsButton", "click _closeButton", "click _twitterButton", "click _confirmButton", "quit");
			Assert.Contains("Application.OpenURL", opened);
			Assert.Equal(new[] { "Open URL", "Recorded Events", "VR Types Selected", "No of Songs Played Per Session" }, Analytics.sent.Select(e => e.name));
			Assert.Equal("https://twitter.com/example_account", Analytics.sent[0].data["URL"]);
			Assert.Equal(true, Analytics.sent[1].data["User quit without playing song"]);
			Assert.Equal(VRTypesManager.VRTypes.Cardboard, Analytics.sent[2].data["VR Type"]);
			Assert.Equal(0, Analytics.sent[3].data["Play Count"]);

			// After the relaunch sent holds only the second session's events, so the indexes below
			// count from its start.
			game.Relaunch();
			Assert.Equal(id, Analytics.userId);
			// Only a first launch needs the settings click; ten seconds into the song it still
			// shows, so the quit comes mid-song.
			game.Run("click _closeButton", "click _startButton", "wait 2", "click MediaButton_0", "wait 10");
			Assert.True(game.Shows("_show"));
			game.Run("quit");
			Assert.Equal(new[] { "VR Types Selected", "No of Songs Played Per Session", "User Quit Before Song Finished" }, Analytics.sent.Select(e => e.name));
			Assert.Equal(1, Analytics.sent[1].data["Play Count"]);
			Assert.Equal("Beat", Analytics.sent[2].data["Song Name"]);
		}
	}
}
