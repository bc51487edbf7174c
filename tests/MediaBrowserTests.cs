// The media scan (Media.xml, Cache.xml) and the song browser (views, paging, pips, history).
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MediaBrowserTests
{
	/// <summary>
	/// Only on a first launch is _buttonPressSettingsButton clicked before the rest.
	/// </summary>
	static void OpenBrowser(Game g, bool firstLaunch = true)
	{
		if (firstLaunch) g.Run("click _buttonPressSettingsButton");
		g.Run("click _closeButton", "click _startButton", "wait 0.1");
	}

	/// <summary>The shown entries' texts, "artist / title / time" for a song.</summary>
	static string[] Entries(Game g)
	{
		// A page has at most 18 MediaButton slots; missing ones are skipped and empty texts
		// dropped from the join, so an artist entry reads just its name.
		return Enumerable.Range(0, 18).Select(i => g.Find<UIMediaButton>("MediaButton_" + i)).Where(b => b != null)
			.Select(b => string.Join(" / ", new[] { b._artistName, b._songName, b._albumName }.Select(t => t.text).Where(t => t != ""))).ToArray();
	}

	static string Text(Game g, string name) { return g.Find<Text>(name).text; }

	/// <summary>Writes the raw list a scan would have saved: "artist|album|title|file", empty parts untagged.</summary>
	static void WriteMediaXml(Game g, params string[] entries)
	{
		// An empty part writes no element, so "|||u1.mp3" gives an entry with only file name, path
		// and length; every file gets length 125.7 s, shown as 02:05.
		string Tag(string name, string value) { return value == "" ? "" : "<" + name + ">" + value + "</" + name + ">"; }
		var xml = entries.Select(e => e.Split('|')).Select(p => "<MediaFile>" + Tag("artistName", p[0]) + Tag("songName", p[2]) + Tag("albumName", p[1])
			+ Tag("fileName", p[3]) + Tag("filePath", "/nowhere/" + p[3]) + "<length>125.7</length></MediaFile>");
		File.WriteAllText(Path.Combine(g.DataPath, "Media.xml"), "<ArrayOfMediaFile>" + string.Concat(xml) + "</ArrayOfMediaFile>");
	}

	[Fact]
	public void ScanShowsProgressWritesBothFilesALaterLaunchReadsThemAndRescanStartsOver()
	{
		using var music = new Music();
		using var g = new Game();
		music.AlsoUnderStorage();
		// Twelve songs whose artists run from Artist A to Artist L ('A' + 11).
		for (int i = 0; i < 12; i++) music.Add("song" + i + ".mp3", "Artist " + (char)('A' + i), "Album", "Title " + i);
		g.Run("click _buttonPressSettingsButton", "click _closeButton", "click _startButton");
		// Read straight after the click, the status shows the file count, 11 or 12 at that point,
		// and the file being scanned.
		Assert.Matches(@"^Files:1[12]\nScanning:\n" + music.Folder + "/song", Text(g, "_scanningStatus"));
		Assert.False(g.Shows("_rescanButton"));
		g.Run("key Escape", "wait 0.1");   // the back key waits for the scan
		// When done, the raw list is in Media.xml, the artist groups in Cache.xml and the status
		// is cleared.
		string media = Path.Combine(g.DataPath, "Media.xml"), cache = Path.Combine(g.DataPath, "Cache.xml");
		Assert.Contains("<songName>Title 11</songName>", File.ReadAllText(media));
		Assert.Contains("<name>Artist L</name>", File.ReadAllText(cache));
		Assert.Equal("", Text(g, "_scanningStatus"));
		Assert.Equal("Artist A / Title 0 / 00:06", Entries(g)[0]);

		// A later launch reads the cache and does not scan: one Scanning Directories line in the
		// log, twelve entries, the new file unseen.
		music.Add("new.mp3", "Aardvark", "Album", "New");
		g.Relaunch();
		OpenBrowser(g, false);
		Assert.Contains("reading from " + cache, g.Log);
		Assert.Single(g.Log.Split('\n'), l => l == "Scanning Directories");
		Assert.Equal(12, Entries(g).Length);

		// Rescan scans again (a second log line) and picks up the new song, which sorts first as
		// Aardvark.
		g.Run("click _rescanButton", "wait 0.1");
		Assert.Equal(2, g.Log.Split('\n').Count(l => l == "Scanning Directories"));
		Assert.Equal(13, Entries(g).Length);
		Assert.Equal("Aardvark / New / 00:06", Entries(g)[0]);
		Assert.Contains("<songName>New</songName>", File.ReadAllText(media));
	}

	[Fact]
	public void BrowsingViewsArtworkMissingFileGazeScrollPressAndBack()
	{
		using var music = new Music();
		using var g = new Game();
		music.Add("z1.mp3", "Zeta Band", "Last Album", "Omega");
		music.Add("a1.mp3", "Alpha Crew", "First Album", "One", new Texture2D(3, 2).EncodeToPNG());
		string gone = music.Add("b1.mp3", "Blue Duo", "Blue Album", "Two");
		music.Add("untagged.mp3", null, null, null);
		OpenBrowser(g);
		// Songs sort by artist; the untagged file shows as Unknown with its file name as title.
		Assert.Equal(("DISPLAYING ALL SONGS", "Page 1 of 1"), (Text(g, "_displayingText"), Text(g, "_pageStats")));
		Assert.Equal(new[] { "Alpha Crew / One / 00:06", "Blue Duo / Two / 00:06", "Unknown / untagged.mp3 / 00:06", "Zeta Band / Omega / 00:06" }, Entries(g));
		// The 3x2 PNG cover becomes a 3x2 sprite; a song without a cover gets none.
		var art = g.Find<Image>("MediaButton_0/_songArt").sprite;
		Assert.Equal((3f, 2f), (art.rect.width, art.rect.height));
		Assert.Null(g.Find<Image>("MediaButton_1/_songArt").sprite);

		// A file deleted after the scan is noticed on click: its path is printed and the entry
		// marked File not found.
		File.Delete(gone);
		string shown = g.Run("click MediaButton_1", "screen");
		Assert.Contains("FILE NOT FOUND: " + gone, shown);
		Assert.Contains("MediaButton_1 \"Blue Duo / Two / 00:06 / File not found\"", shown);

		// Artists lead to albums and then songs; each back out goes one level up, and the button
		// hides at the top.
		g.Run("click _artistsButton");
		Assert.Equal(new[] { "Alpha Crew", "Blue Duo", "Unknown", "Zeta Band" }, Entries(g));
		Assert.NotNull(g.Find<Image>("MediaButton_0/_songArt").sprite);
		g.Run("click MediaButton_3");
		Assert.Equal(("Zeta Band", "DISPLAYING ALL ALBUMS", "Last Album"), (Text(g, "_headerText"), Text(g, "_displayingText"), Entries(g)[0]));
		g.Run("click MediaButton_0");
		Assert.Equal(("Last Album", "Zeta Band / Omega / 00:06"), (Text(g, "_displayingText"), Entries(g)[0]));
		g.Run("click _backOutButton");
		Assert.Equal("Last Album", Entries(g)[0]);
		g.Run("click _backOutButton");
		Assert.Equal("DISPLAYING ALL ARTISTS", Text(g, "_displayingText"));
		Assert.False(g.Shows("_backOutButton"));

		var scroll = g.Find<ScrollRect>("_mediaGrid");
		// Gazing at the scroll buttons moves the list from its top (y = 1): one second down lands
		// between 0.3 and 0.7, looking away holds it, and two seconds up clamps it back at 1.
		g.Run("gaze _scrollDownButton", "wait 1");
		float y = scroll.normalizedPosition.y;
		Assert.InRange(y, 0.3f, 0.7f);
		g.Run("gaze", "wait 1");
		Assert.Equal(y, scroll.normalizedPosition.y);
		g.Run("gaze _scrollUpButton", "wait 2");
		Assert.Equal(1f, scroll.normalizedPosition.y);
		g.Run("gaze _scrollDownButton", "wait 0.25", "gaze", "wait 0.1", "gaze _scrollDownButton", "wait 0.5");
		Assert.InRange(scroll.normalizedPosition.y, 0.45f, 0.55f);

		// After SetDisableButton(false) a gaze press on MediaButton_1 leaves the artists list as
		// it was; one on MediaButton_0 opens Alpha Crew's albums.
		g.Find<UIMediaButton>("MediaButton_1").SetDisableButton(false);
		g.Run("gaze MediaButton_1", "press");
		Assert.Equal("DISPLAYING ALL ARTISTS", Text(g, "_displayingText"));
		g.Run("gaze MediaButton_0", "press");
		Assert.Equal(("Alpha Crew", "First Album"), (Text(g, "_headerText"), Entries(g)[0]));

		// The back button returns to the title screen and removes the browser.
		g.Run("click _backButton");
		Assert.True(g.Shows("_titleScreen/_startButton"));
		Assert.False(g.Shows("_newBrowser"));
	}

	[Fact]
	public void UnsortedFilesGroupByArtistAndAlbumAndUntaggedOnesShowAsUnknown()
	{
		using var g = new Game();
		WriteMediaXml(g, "Zed|Two|z1|z1.mp3", "|||u1.mp3", "Abba|Gold|a1|a1.mp3", "Zed|One|z2|z2.mp3", "|||u2.mp3", "Zed|Two|z3|z3.mp3", "Abba||a2|a2.mp3");
		OpenBrowser(g);
		g.Run("click _artistsButton");
		// Artists sort by name with Unknown between; Zed's albums are not alphabetical (Two before
		// One), and Two's songs come as z1, z3.
		Assert.Equal(new[] { "Abba", "Unknown", "Zed" }, Entries(g));
		g.Run("click MediaButton_2");
		Assert.Equal(new[] { "Two", "One" }, Entries(g));
		g.Run("click MediaButton_0");
		Assert.Equal(new[] { "Zed / z1 / 02:05", "Zed / z3 / 02:05" }, Entries(g));
		// Untagged files and Abba's song without album land in Unknown Album; the order of those
		// two albums in the albums view is left open.
		g.Run("click _artistsButton", "click MediaButton_1");
		Assert.Equal(new[] { "Unknown Album" }, Entries(g));
		g.Run("click MediaButton_0");
		Assert.Equal(new[] { "Unknown / u1.mp3 / 02:05", "Unknown / u2.mp3 / 02:05" }, Entries(g));
		g.Run("click _albumsButton");
		var albums = Entries(g);
		Assert.Equal(new[] { "Abba / Gold", "Zed / One", "Zed / Two" }, albums.Take(3));
		Assert.Equal(new[] { "Abba / Unknown Album", "Unknown / Unknown Album" }, albums.Skip(3).OrderBy(a => a));
	}

	[Fact]
	public void PagingStaysInBoundsAndPipsAndBackOutReturnToTheirPage()
	{
		using var g = new Game();
		// 41 songs: Many with 19 albums (M00 to M18), 20 untagged files, Zed and Abba; at 18 per
		// page that is three pages of 18, 18 and 5.
		var entries = Enumerable.Range(0, 19).Select(i => "Many|M" + i.ToString("00") + "|m" + i + "|m" + i + ".mp3")
			.Concat(Enumerable.Range(0, 20).Select(i => "|||u" + i.ToString("00") + ".mp3")).Concat(new[] { "Zed|Z|z1|z1.mp3", "Abba|A|a1|a1.mp3" });
		WriteMediaXml(g, entries.ToArray());
		OpenBrowser(g);
		Assert.Equal(("Page 1 of 3", 18), (Text(g, "_pageStats"), Entries(g).Length));
		Assert.False(g.Shows("_prevButton") || g.Shows("_prevFasterButton"));
		// These two clicks reach the last page from page 1, and there the next buttons hide, as
		// the previous ones do on page 1.
		g.Run("click _nextFasterButton", "click _nextButton");
		Assert.Equal("Page 3 of 3", Text(g, "_pageStats"));
		Assert.Equal("Zed / z1 / 02:05", Entries(g).Last());
		Assert.Equal(5, Entries(g).Length);
		Assert.False(g.Shows("_nextButton") || g.Shows("_nextFasterButton"));
		// Pips jump to their letter's page; after U and Q page 2 shows, where sorted positions 19
		// and 20 (from 0) are the last Many and the first Unknown.
		g.Run("click Pip_A");
		Assert.Equal(("Page 1 of 3", "Abba / a1 / 02:05"), (Text(g, "_pageStats"), Entries(g)[0]));
		g.Run("click Pip_U", "click Pip_Q");
		Assert.Equal(("Page 2 of 3", "Many", "Unknown"), (Text(g, "_pageStats"), Entries(g)[1].Split(' ')[0], Entries(g)[2].Split(' ')[0]));
		g.Run("click Pip_Z");
		Assert.Equal("Page 3 of 3", Text(g, "_pageStats"));
		// Three steps back from page 3 stop at page 1.
		g.Run("click _prevFasterButton", "click _prevButton", "click _prevButton");
		Assert.Equal("Page 1 of 3", Text(g, "_pageStats"));

		// an artist's albums, page 2 → an album → back out to that page, then to the artists
		g.Run("click _artistsButton", "click MediaButton_1", "click _nextButton");
		Assert.Equal(("Page 2 of 2", "M18"), (Text(g, "_pageStats"), Entries(g)[0]));
		g.Run("click MediaButton_0", "click _backOutButton");
		Assert.Equal(("Page 2 of 2", "M18", "Many"), (Text(g, "_pageStats"), Entries(g)[0], Text(g, "_headerText")));
		g.Run("click _backOutButton");
		Assert.Equal(("Page 1 of 1", "DISPLAYING ALL ARTISTS"), (Text(g, "_pageStats"), Text(g, "_displayingText")));

		// an album's songs page on; albums page 2 → an album → back out to albums page 2
		g.Run("click MediaButton_2", "click MediaButton_0", "click _nextButton");
		Assert.Equal(new[] { "Unknown / u18.mp3 / 02:05", "Unknown / u19.mp3 / 02:05" }, Entries(g));
		// The albums view has 22 entries (Abba's, Many's 19, Unknown Album, Zed's), so page 2
		// starts with the 19th, Many / M17, and backing out returns there.
		g.Run("click _albumsButton", "click _nextButton", "click MediaButton_0", "click _backOutButton");
		Assert.Equal(("Page 2 of 2", "DISPLAYING ALL ALBUMS", "Many / M17"), (Text(g, "_pageStats"), Text(g, "_displayingText"), Entries(g)[0]));
	}
}
