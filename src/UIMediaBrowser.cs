/*
 * Finds mp3 files on device storage, reads their tags with TagLib into flat MediaFile records,
 * saves those to Media.xml, then groups them into artists, albums and songs and saves that
 * grouping to Cache.xml. At start Awake reads Media.xml if it exists or starts a scan, and
 * ParseAndSortMediaData loads Cache.xml instead of regrouping whenever that file exists. The
 * isMediaDataAvailable flag gates paging and the setup coroutines, which wait for it before
 * building the grid buttons and alphabet pips. PopulateButtons fills the grid for the current view
 * and page and queues artwork that a looping coroutine decodes one item per frame. A view history
 * lets the back-out button return to earlier artist or album pages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class UIMediaBrowser : MonoBehaviour {
	/// <summary>
	/// Set to this object in Awake; if more than one browser wakes, the last one is held.
	/// </summary>
	public static UIMediaBrowser instance;
	/// <summary>
	/// Root directory of the primary scan, assigned by ScanForMedia.
	/// </summary>
	string path;
	string xmlFilePath;
	string cacheFilePath;
	/// <summary>
	/// Picks which list PopulateButtons shows. Artist, Album and Song page through the full lists;
	/// ArtistAlbums and AlbumSongs page through one artist's albums or one album's songs and need
	/// the ids passed in.
	/// </summary>
	public enum mediaViews {
		Artist,
		ArtistAlbums,
		ArtistSongs,
		Album,
		AlbumSongs,
		Song
	};
	public GameObject _mediaFileButton;
	public Transform _mediaGrid;
	public Button _prevButton;
	public Button _prevFasterButton;
	public Button _nextButton;
	public Button _nextFasterButton;
	public GameObject _alphabetPip;
	public Transform _alphabetPipGrid;
	public Button _backOutButton;
	public Button _backButton;
	public Button _artistsButton;
	public Button _albumsButton;
	public Button _songsButton;
	public Button _rescanButton;
	public Button _parseDataButton;
	public Slider _progressMeter;
	public Text _headerText;
	public Text _displayingText;

	/// <summary>
	/// Raw per-file tag records, filled by a scan or read from Media.xml; these are the input to
	/// ParseAndSortMediaData.
	/// </summary>
	List<MediaFile> mediaFilesInfo= new List<MediaFile>();
	List<Artist> mediaArtists= new List<Artist>();
	List<Album> mediaAlbums= new List<Album>();
	List<Song> mediaSongs= new List<Song>();
	/// <summary>
	/// Both the page size and the number of grid buttons InitButtons creates; PopulateButtons and
	/// OnRescanButton index mediaButtons from 0 up to this value.
	/// </summary>
	int itemsPerPage= 18;
	/// <summary>
	/// A page index, not an item index: the first item shown is browseOffset * itemsPerPage, so
	/// page index 2 at 18 per page starts at item 36.
	/// </summary>
	int browseOffset;
	/// <summary>
	/// Created once by InitButtons and reused for every page and view.
	/// </summary>
	List<UIMediaButton> mediaButtons= new List<UIMediaButton>();
	public mediaViews currentView= mediaViews.Song;

	/// <summary>
	/// Used as a stack: AddViewHistory pushes the current view and page, StepViewHistoryBackward
	/// pops the newest entry.
	/// </summary>
	List< ViewHistoryInstance> viewHistory = new List<ViewHistoryInstance>();
	public Text _scanningStatus;
	public Text _pageStats;
	/// <summary>
	/// Cleared while scanning or reading, set once grouping finishes or the cache loads; page
	/// clicks are ignored and the setup coroutines wait while it is false.
	/// </summary>
	bool isMediaDataAvailable;
	Coroutine lma;
	/// <summary>
	/// Pending artwork loads, handled first in first out by LoadMediaArtwork and emptied on every
	/// repopulate.
	/// </summary>
	List<LoadArtworkQueueItem> loadArtQueue = new List<LoadArtworkQueueItem>();

	/// <summary>
	/// Awake runs before OnEnable, so the artwork loop starts with an empty queue and no buttons.
	/// Whichever path loads the data, InitButtons is started as well and waits until the data is
	/// ready.
	/// </summary>
	void Awake(){
		instance = this;

		xmlFilePath = Application.persistentDataPath + "/Media.xml";
		cacheFilePath = Application.persistentDataPath + "/Cache.xml";

		_scanningStatus.text = string.Empty;
		_pageStats.text = string.Empty;
		_headerText.text = string.Empty;
		_displayingText.text = string.Empty;
		_progressMeter.gameObject.SetActive (false);

		if (File.Exists (xmlFilePath)) {
			ReadMediaData ();
		} else {		
			StartCoroutine (ScanForMedia ());
		}
		StartCoroutine (InitButtons ());

		_prevButton.onClick.AddListener (OnPrevButton);
		// The faster previous and next buttons register the same handlers, so they also move one
		// page per click.
		_prevFasterButton.onClick.AddListener (OnPrevButton);
		_nextButton.onClick.AddListener (OnNextButton);
		_nextFasterButton.onClick.AddListener (OnNextButton);
		_backOutButton.onClick.AddListener (OnBackOutButton);
		_artistsButton.onClick.AddListener (OnArtistsButton);
		_albumsButton.onClick.AddListener (OnAlbumsButton);
		_songsButton.onClick.AddListener (OnSongsButton);
		_rescanButton.onClick.AddListener (OnRescanButton);
		_parseDataButton.onClick.AddListener (OnParseMediaDataButton);
	}

	/// <summary>
	/// Starts the artwork loop on every enable; lma holds the handle of the most recent one.
	/// </summary>
	void OnEnable(){
		lma = StartCoroutine (LoadMediaArtwork ());
	}

	void OnNextButton(){
		if(isMediaDataAvailable){
			ChangePage (1);
		}
	}

	void OnPrevButton(){
		if(isMediaDataAvailable){
			ChangePage (-1);
		}
	}

	/// <summary>
	/// Jumps to the page holding the first entry whose first character, uppercased, equals the
	/// pip's letter. The Song view matches on artist name because songs are sorted by artist. In
	/// the ArtistAlbums and AlbumSongs views count stays at zero, so the page does not move before
	/// the grid is redrawn.
	/// </summary>
	public void OnAlphabetPip(string letter){
		int idx= 0;
		int count= 0;
		switch (currentView) {
		case mediaViews.Album:
			count= mediaAlbums.Count;
			for (idx= 0; idx < mediaAlbums.Count; idx++) {
				if (mediaAlbums [idx].name == null || mediaAlbums [idx].name == string.Empty ) {
					break;
				}
				if (mediaAlbums [idx].name [0].ToString().ToUpper () == letter) {
					break;
				}
			}
			break;
		case mediaViews.AlbumSongs:
			break;
		case mediaViews.Artist:
			count= mediaArtists.Count;
			for (idx= 0; idx < mediaArtists.Count; idx++) {
				if (mediaArtists [idx].name == null || mediaArtists [idx].name == string.Empty) {
					break;
				}
				if (mediaArtists [idx].name [0].ToString().ToUpper () == letter) {
					break;
				}
			}
			break;
		case mediaViews.ArtistAlbums:
			break;
		case mediaViews.Song:
			count= mediaSongs.Count;
			for (idx= 0; idx < mediaSongs.Count; idx++) {
				if (mediaSongs [idx].artistName == null || mediaSongs [idx].artistName == string.Empty) {
					break;
				}
				if (mediaSongs [idx].artistName [0].ToString().ToUpper () == letter) {
					break;
				}
			}
			break;
		default:
			break;
		}
		// The index of the first match becomes its page. For example, index 40 at 18 per page
		// opens page index 2. If no name matches, idx equals the count and the page stays as it
		// is. The loop also stops early at the first empty or null name.
		if (idx < count) {
			browseOffset= idx / itemsPerPage;
		}
		PopulateButtons ();
	}

	void OnBackOutButton(){
		StepViewHistoryBackward ();
	}

	public void OnArtistsButton(){
		ViewArtists (0);
	}

	public void OnAlbumsButton(){
		ViewAlbums (0);
	}

	public void OnSongsButton(){
		currentView = mediaViews.Song;
		browseOffset = 0;
		PopulateButtons ();
	}

	/// <summary>
	/// Clears all four lists and hides the grid, then deletes Cache.xml so ParseAndSortMediaData
	/// regroups the new scan instead of reloading the old grouping. Media.xml is overwritten when
	/// the scan ends. ReInitButtons redraws without creating buttons again, and idstamp is not
	/// reset, so new ids continue from the previous run.
	/// </summary>
	void OnRescanButton(){
		mediaArtists.Clear ();
		mediaAlbums.Clear ();
		mediaSongs.Clear ();
		mediaFilesInfo.Clear ();

		currentView = mediaViews.Song;
		browseOffset = 0;

		// Needs mediaButtons to hold itemsPerPage entries, which is the case once InitButtons has
		// run.
		for (int ii = 0; ii < itemsPerPage; ii++) {		
			mediaButtons [ii].gameObject.SetActive (false);
		}

		if(File.Exists(cacheFilePath)){
			File.Delete (cacheFilePath);
		}

		StartCoroutine (ScanForMedia ());
		StartCoroutine (ReInitButtons ());
	}

	/// <summary>
	/// If Cache.xml exists this just reloads it rather than regrouping mediaFilesInfo.
	/// </summary>
	void OnParseMediaDataButton(){
		StartCoroutine (ParseAndSortMediaData ());
	}

	public void ViewArtists(int offset= 0){
		currentView= mediaViews.Artist;
		browseOffset= offset;
		PopulateButtons();
	}
	
	public void ViewAlbums(int offset = 0){
		currentView= mediaViews.Album;
		browseOffset= offset;
		PopulateButtons();
	}

	/// <summary>
	/// artistId is the Artist's id, not its position in mediaArtists; PopulateButtons resolves it
	/// by search.
	/// </summary>
	public void ViewArtistsAlbums(int artistId, int offset= 0){
		currentView= mediaViews.ArtistAlbums;
		browseOffset= offset;
		PopulateButtons (artistId);
	}

	/// <summary>
	/// Hidden while scanning or grouping and shown again when the data is ready.
	/// </summary>
	public void SetDisplayCategoryButtons(bool setTo){
		_artistsButton.gameObject.SetActive (setTo);
		_albumsButton.gameObject.SetActive (setTo);
		_songsButton.gameObject.SetActive (setTo);
		_rescanButton.gameObject.SetActive (setTo);
		_backButton.gameObject.SetActive (setTo);
	}

	/// <summary>
	/// Starts on the first page, and no offset parameter is taken.
	/// </summary>
	public void ViewAlbumsSongs(int artistId, int albumId){
		currentView= mediaViews.AlbumSongs;
		browseOffset= 0;
		PopulateButtons (artistId, albumId);
	}

	/// <summary>
	/// Accepts only -1 or 1. The forward limit is checked against mediaFilesInfo.Count: with 40
	/// files, page index 1 gives 18 + 18 = 36, which is not above 40, so it moves to page index 2,
	/// while there 36 + 18 = 54 is above 40 and the click is ignored.
	/// </summary>
	void ChangePage(int direction){
		if (direction != -1 && direction != 1) {
			return;
		}
		if (browseOffset == 0 && direction == -1) {
			return;
		}
		if ((browseOffset*itemsPerPage + itemsPerPage) > mediaFilesInfo.Count && direction == 1) {
			return;
		}
		browseOffset+= direction;	
		// An artist's albums and an album's songs need their ids, which the view's buttons hold.
		PopulateButtons (mediaButtons [0].artistId, mediaButtons [0].albumId);
	}

	/// <summary>
	/// Previous is shown whenever the page index is not zero; next is shown while items remain
	/// after this page. With 40 items at page index 1, 36 &lt; 40 keeps next visible, and at page
	/// index 2, 54 &lt; 40 fails and hides it. Active state is set only when it differs.
	/// </summary>
	void UpdateNavButtons(int count){
		bool prevActive= (browseOffset != 0);
		bool nextActive= ((browseOffset * itemsPerPage + itemsPerPage) < count);

		if (_prevButton.gameObject.activeSelf != prevActive) {
			_prevButton.gameObject.SetActive(prevActive);
		}
		if (_prevFasterButton.gameObject.activeSelf != prevActive) {
			_prevFasterButton.gameObject.SetActive(prevActive);
		}
		if (_nextButton.gameObject.activeSelf != nextActive) {
			_nextButton.gameObject.SetActive(nextActive);
		}
		if (_nextFasterButton.gameObject.activeSelf != nextActive) {
			_nextFasterButton.gameObject.SetActive (nextActive);
		}
	}

	/// <summary>
	/// Rounds the page count up: 40 items at 18 per page is 2.22, giving 3, so page index 1 reads
	/// "Page 2 of 3". An empty list reads "Page 1 of 0".
	/// </summary>
	void UpdatePageStats(int count){
		int pages= Mathf.CeilToInt((float)count / itemsPerPage);
		_pageStats.text= string.Format("Page {0} of {1}", browseOffset+1, pages);
		UpdateNavButtons (count);
	}

	/// <summary>
	/// Hides navigation first, then polls once a frame until the data is ready, builds itemsPerPage
	/// buttons and 27 pips, and draws the first page. It is meant to run once; ReInitButtons is the
	/// repeat path.
	/// </summary>
	IEnumerator InitButtons(){
		
		_prevButton.gameObject.SetActive (false);
		_nextButton.gameObject.SetActive (false);
		_prevFasterButton.gameObject.SetActive (false);
		_nextFasterButton.gameObject.SetActive (false);
		_backOutButton.gameObject.SetActive (false);
		while (!isMediaDataAvailable) {
			// A yield of a plain value such as false makes Unity resume the coroutine on the next
			// frame.
			yield return false;
		}

		int ii = 0;
		while (ii < itemsPerPage) {
			GameObject go= Instantiate (_mediaFileButton);
			go.transform.SetParent (_mediaGrid);
			Vector3 pos= go.transform.localPosition;
			// SetParent keeps the world position by default, so z and scale are reset afterwards
			// to sit flat and unscaled in the grid.
			pos.z= 0;
			go.transform.localPosition=pos;

			go.transform.localScale = Vector3.one;

			go.name= "MediaButton_" + ii;
			mediaButtons.Add (go.GetComponent<UIMediaButton> ());
			ii++;
		}

		// alphabet pips
		string alpha= "#ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		char[] alphabutt= alpha.ToCharArray();
		int bb= 0;
		while (bb < alphabutt.Length) {
			GameObject go= Instantiate (_alphabetPip);
			go.transform.SetParent (_alphabetPipGrid);
			Vector3 pos= go.transform.localPosition;
			pos.z= 0;
			go.transform.localPosition=pos;


			go.transform.localScale = Vector3.one;

			go.name= "Pip_" + alphabutt[bb];
			go.GetComponent<UIAlphabetPip>().Init(alphabutt[bb].ToString());
			bb++;
		}

		PopulateButtons ();

	}

	/// <summary>
	/// Same waiting as InitButtons, but reuses the existing buttons and pips after a rescan.
	/// </summary>
	IEnumerator ReInitButtons(){

		_prevButton.gameObject.SetActive (false);
		_nextButton.gameObject.SetActive (false);
		_prevFasterButton.gameObject.SetActive (false);
		_nextFasterButton.gameObject.SetActive (false);
		_backOutButton.gameObject.SetActive (false);
		while (!isMediaDataAvailable) {
			yield return false;
		}
		PopulateButtons ();
	}

	/// <summary>
	/// Clears the artwork queue first, so loads queued for the previous page never land on reused
	/// buttons. For each slot it works out the list index, fills an active button with labels, ids,
	/// an action and a queued artwork load, or hides the slot past the list end. Header, pip grid
	/// and page stats are set inside the loop, so UpdatePageStats runs once per slot with the same
	/// count.
	/// </summary>
	void PopulateButtons(int artistId= -1, int albumId= -1){
	
		ClearLoadArtworkQueue ();

		// For page index 2 at 18 per page this is 36, so the slots cover items 36 to 53.
		int ind= browseOffset * itemsPerPage;

		for (int ii = 0; ii < itemsPerPage; ii++) {
			int buttonIndex = ind + ii;
		
			if (currentView == mediaViews.Artist) {
				_backOutButton.gameObject.SetActive (false);
				if (buttonIndex < mediaArtists.Count) {
					string Artist= mediaArtists [buttonIndex].name;
					if (Artist == string.Empty || Artist == null) {
						Artist = "Unknown";
					}
					mediaButtons [ii].gameObject.SetActive (true);
					mediaButtons [ii].PopulateButton (Artist, string.Empty, string.Empty, -1, false);
					// Uses the first song of the artist's first album; grouping creates each album
					// together with its first song.
					QueueLoadArtwork (ii, mediaArtists [buttonIndex].albums [0].songs [0].filePath);

					mediaButtons [ii].artistId = mediaArtists [buttonIndex].id;
					mediaButtons [ii].buttonAction = UIMediaButton.buttonActions.SelectArtist;
				} else {				
					mediaButtons [ii].gameObject.SetActive (false);
				}
				_headerText.text= string.Empty;
				_displayingText.text= "DISPLAYING ALL ARTISTS";
				_alphabetPipGrid.gameObject.SetActive (true);
				UpdatePageStats (mediaArtists.Count);

			} else if (currentView == mediaViews.ArtistAlbums) {
				_backOutButton.gameObject.SetActive (true);
				// A missing id only logs; the lookup below still runs.
				if (artistId == -1) {
					Debug.LogError ("Artist Index not specified");
				}

				int artistIndex= RetrieveArtistIndex(artistId);
				if (buttonIndex < mediaArtists [artistIndex].albums.Count) {
					Album malb= mediaArtists [artistIndex].albums[buttonIndex];
					string artistName= mediaArtists [artistIndex].name;
					if (artistName == string.Empty || artistName == null) {
						artistName = "Unknown";
					}
					string albumName= malb.name;
					if (albumName == string.Empty || albumName == null) {
						albumName = "Unknown Album";
					}
					mediaButtons [ii].gameObject.SetActive (true);
					mediaButtons [ii].PopulateButton (albumName, string.Empty, string.Empty, -1, false);
					QueueLoadArtwork (ii, malb.songs [0].filePath);

					mediaButtons [ii].artistId = artistId;
					mediaButtons [ii].albumId = malb.id;
					mediaButtons [ii].buttonAction = UIMediaButton.buttonActions.SelectAlbum;
					// The header is set only from a slot that holds an album.
					_headerText.text= artistName;
				} else {				
					mediaButtons [ii].gameObject.SetActive (false);
				}
				_displayingText.text= "DISPLAYING ALL ALBUMS";
				_alphabetPipGrid.gameObject.SetActive (false);
				UpdatePageStats (mediaArtists [artistIndex].albums.Count);
			} else if (currentView == mediaViews.Album) {
				_backOutButton.gameObject.SetActive (false);
				if (buttonIndex < mediaAlbums.Count) {
					Album malb= mediaAlbums [buttonIndex];
					if (malb.name == string.Empty || malb.name == null) {
						// Assigns the placeholder to malb.name itself, whereas the other branches
						// keep their placeholder in a local string.
						malb.name= "Unknown Album";
					}
					// RetrieveArtistName returns "ERROR" if no artist has this id.
					string artistName = RetrieveArtistName (malb.artistId);
					mediaButtons [ii].gameObject.SetActive (true);
					mediaButtons [ii].PopulateButton (artistName, malb.name, string.Empty, -1, false);
					QueueLoadArtwork (ii, malb.songs [0].filePath);

					mediaButtons [ii].artistId = malb.artistId;
					mediaButtons [ii].albumId = malb.id;
					mediaButtons [ii].buttonAction = UIMediaButton.buttonActions.SelectAlbum;
				} else {				
					mediaButtons [ii].gameObject.SetActive (false);
				}
				_headerText.text= string.Empty;
				_alphabetPipGrid.gameObject.SetActive (true);
				_displayingText.text= "DISPLAYING ALL ALBUMS";	
				UpdatePageStats (mediaAlbums.Count);
			}

			else if (currentView == mediaViews.AlbumSongs) {
				_backOutButton.gameObject.SetActive (true);


				if (artistId == -1) {
					Debug.LogError ("Artist Index not specified");
				}
				if (albumId == -1) {
					Debug.LogError ("Album Index not specified!");
				}

				int artistIndex= RetrieveArtistIndex (artistId);
				// Searches this artist's albums by id, giving a position within that artist's
				// list.
				int albumIndex= RetrieveAlbumIndex (artistIndex, albumId);

				if (buttonIndex < mediaArtists [artistIndex].albums [albumIndex].songs.Count) {
					Song msong= mediaArtists [artistIndex].albums [albumIndex].songs [buttonIndex];
					string artistName = RetrieveArtistName (msong.artistId);
					string albumName = RetrieveAlbumName (msong.albumId);
					string songName= msong.name;
					if (songName == string.Empty || songName == null) {
						songName = msong.fileName;
					}
					string timeString = GetFormattedTimeSpan (msong.length);

					mediaButtons [ii].gameObject.SetActive (true);
					// Song buttons carry the song id and a true flag; the artist and album buttons
					// pass -1 and false.
					mediaButtons [ii].PopulateButton (artistName, songName, timeString, msong.id, true);
					QueueLoadArtwork (ii, msong.filePath);

					mediaButtons [ii].artistId = artistId;
					mediaButtons [ii].albumId = albumId;
					mediaButtons [ii].buttonAction = UIMediaButton.buttonActions.SelectSong;

					_headerText.text= artistName;
					_displayingText.text= albumName;
				} else {				
					mediaButtons [ii].gameObject.SetActive (false);
				}

				_alphabetPipGrid.gameObject.SetActive (false);
				UpdatePageStats (mediaArtists [artistIndex].albums [albumIndex].songs.Count);
			} else if (currentView == UIMediaBrowser.mediaViews.Song) {
				_backOutButton.gameObject.SetActive (false);
				if (buttonIndex < mediaSongs.Count) {
					Song msong= mediaSongs[buttonIndex];
					string artistName= RetrieveArtistName (msong.artistId);
					string albumName= RetrieveAlbumName (msong.albumId);
					string songName= mediaSongs [buttonIndex].name;
					if (songName == string.Empty || songName == null) {
						songName = msong.fileName;
					}
					string timeString = GetFormattedTimeSpan (msong.length);
					mediaButtons [ii].gameObject.SetActive (true);
					mediaButtons [ii].PopulateButton (artistName, songName, timeString, msong.id, true);
					QueueLoadArtwork (ii, mediaSongs [buttonIndex].filePath);

					// Ids are cleared here, so ChangePage in the Song view passes -1, which this
					// branch does not use.
					mediaButtons [ii].artistId = -1;
					mediaButtons [ii].albumId = -1;
					mediaButtons [ii].buttonAction = UIMediaButton.buttonActions.SelectSong;
				} else {
					mediaButtons [ii].gameObject.SetActive (false);
				}
				_headerText.text= string.Empty;
				_displayingText.text = "DISPLAYING ALL SONGS";
				_alphabetPipGrid.gameObject.SetActive (true);
				UpdatePageStats (mediaSongs.Count);
			}
		}
	}	

	/// <summary>
	/// Linear search by id that returns "ERROR" when nothing matches; the song sort calls it twice
	/// per comparison.
	/// </summary>
	string RetrieveArtistName(int id){
		string artist= "ERROR";
		for (int idx = 0; idx < mediaArtists.Count; idx++) {
			if (mediaArtists [idx].id == id) {
				artist= mediaArtists [idx].name;
				break;
			}
		}
		return artist;
	}

	/// <summary>
	/// Searches mediaAlbums, which is filled only in the second grouping pass, so before that every
	/// id gives "ERROR".
	/// </summary>
	string RetrieveAlbumName(int id){
		string album= "ERROR";
		for (int idx = 0; idx < mediaAlbums.Count; idx++) {
			if (mediaAlbums [idx].id == id) {
				album= mediaAlbums [idx].name;
				break;
			}
		}
		return album;
	}

	/// <summary>
	/// Compares album names within one artist only, so the same album name under two artists makes
	/// two albums. A null album list counts as no match.
	/// </summary>
	bool DoesAlbumAlreadyExist(Artist artist, string albumName){
		bool doesAlbumExist= false;
		if (artist.albums == null) {
			return doesAlbumExist;
		}
		for (int idx = 0; idx < artist.albums.Count; idx++) {
			if (artist.albums.Count == 0) {
				Debug.LogError ("WHAT");
			}
			if (artist.albums [idx].name == albumName) {
				doesAlbumExist= true;
				break;
			}
		}
		return doesAlbumExist;
	}

	/// <summary>
	/// Returns -1 when no name matches; a null album list is logged and the loop then reads it
	/// anyway.
	/// </summary>
	int RetrieveAlbumIndex(Artist artist, string albumName){
		int albumIndex= -1;
		if(artist.albums == null){
			Debug.LogError("THIS SHOULDN'T HAPPEN");
		}
		for (int idx = 0; idx < artist.albums.Count; idx++) {
			if (artist.albums [idx].name == albumName) {
				albumIndex= idx;
				break;
			}
		}
		return albumIndex;
	}

	/// <summary>
	/// artistIndex must be a valid position in mediaArtists; -1 is returned when no album has the
	/// id.
	/// </summary>
	int RetrieveAlbumIndex(int artistIndex, int albumId){
		int albumIndex= -1;
		for (int idx = 0; idx < mediaArtists [artistIndex].albums.Count; idx++) {
			if (mediaArtists [artistIndex].albums [idx].id == albumId) {
				albumIndex = idx;
				break;
			}
		}
		return albumIndex;
	}


	/// <summary>
	/// Each of these searches returns the first match's position, or -1 when there is none.
	/// </summary>
	int RetrieveArtistIndex(int artistId){
		int artistIndex= -1;
		for (int idx = 0; idx < mediaArtists.Count; idx++) {
			if (mediaArtists [idx].id == artistId) {
				artistIndex = idx;
				break;
			}
		}
		return artistIndex;
	}

	int RetrieveSongIndex(int songId){
		int songIndex= -1;
		for (int idx = 0; idx < mediaSongs.Count; idx++) {
			if (mediaSongs [idx].id == songId) {
				songIndex = idx;
				break;
			}
		}
		return songIndex;
	}

	int RetrieveArtistIndex(string artistName){
		int artistIndex= -1;
		for (int idx = 0; idx < mediaArtists.Count; idx++) {
			if (mediaArtists [idx].name == artistName) {
				artistIndex= idx;
				break;
			}
		}
		return artistIndex;
	}

	/// <summary>
	/// 125.7 seconds gives floor(2.095) = 2 minutes and floor(5.7) = 5 seconds, so "02:05". At 100
	/// minutes and above the minutes field grows past two digits, as in "100:00".
	/// </summary>
	public string GetFormattedTimeSpan(float totalSeconds){
		float minutes = Mathf.Floor (totalSeconds / 60);
		float seconds = Mathf.Floor (totalSeconds % 60);
		return string.Format( "{0:00}:{1:00}",minutes, seconds);
	}



	/// <summary>
	/// Hides the category buttons and clears the data flag, lists every mp3 under /sdcard/ and, if
	/// present, /storage/, parses each file while yielding every few files, then saves Media.xml
	/// and starts grouping. Both GetFiles listings run in full before the first yield.
	/// </summary>
	public IEnumerator ScanForMedia(){
		SetDisplayCategoryButtons (false);
		_pageStats.text = string.Empty;
		_headerText.text= string.Empty;
		_displayingText.text = string.Empty;
		isMediaDataAvailable = false;

		path = "/sdcard/";
		DirectoryInfo dir= new DirectoryInfo(path);
		FileInfo[] files = dir.GetFiles("*.mp3",SearchOption.AllDirectories);


		string extpath= "/storage/";
		FileInfo[] extfiles;
		if (Directory.Exists (extpath)) {
			DirectoryInfo extdir = new DirectoryInfo (extpath);
			extfiles = extdir.GetFiles ("*.mp3", SearchOption.AllDirectories);
		}else{
			extfiles= new FileInfo[0];
		}
		Debug.Log ("Scanning Directories");
		int count= 0;

		int scanCount= 0;
		int scansPerFrame= 10;

		// Primary storage is reached under /sdcard and again under /storage, so a file already
		// found (same name, size and time) is not scanned a second time.
		HashSet<string> scanned= new HashSet<string> ();

		foreach (FileInfo f in files) {
			// The key is name, byte length and last write ticks joined by '|'; only this first
			// loop adds keys for the second loop to check.
			scanned.Add (f.Name + "|" + f.Length + "|" + f.LastWriteTimeUtc.Ticks);
			ParseFileForMediaInfo (f);
			_scanningStatus.text =string.Format("Files:{0}\nScanning:\n{1}", mediaFilesInfo.Count, f.FullName);
			count++;
			scanCount++;
			// scanCount must pass 10, so the coroutine yields after every 11 files.
			if(scanCount > scansPerFrame){
				yield return false;
				scanCount= 0;
			}
			// The flag was cleared at the start of this coroutine, so this refresh runs only if it
			// becomes true while scanning; the raw list is then re-sorted by artist every 500
			// files and the grid redrawn.
			if (isMediaDataAvailable) {
				if (count > 500) {
					mediaFilesInfo.Sort (delegate(MediaFile x, MediaFile y) {
						return string.Compare (x.artistName, y.artistName);
					});
					PopulateButtons ();
					count = 0;
				}
			}
		}

		foreach (FileInfo f in extfiles) {
			if (!scanned.Add (f.Name + "|" + f.Length + "|" + f.LastWriteTimeUtc.Ticks)) {
				continue;
			}
			ParseFileForMediaInfo (f);
			_scanningStatus.text =string.Format("Files:{0}\nScanning:\n{1}", mediaFilesInfo.Count, f.FullName);
			// In the second loop the coroutine yields after every 6 files.
			scansPerFrame = 5;
			count++;
			scanCount++;
			if(scanCount > scansPerFrame){
				yield return false;
				scanCount= 0;
			}
		}
		// A zero-second wait still resumes no earlier than the next frame.
		yield return new WaitForSeconds (0f);


		Debug.Log ("mediaFilesInfo count is " + mediaFilesInfo.Count);
		// Saving the raw records first lets the next start read Media.xml and skip the scan.
		WriteMediaData ();
		StartCoroutine (ParseAndSortMediaData ());

	}

	/// <summary>
	/// The first performer tag becomes the artist. Null tags are kept here and replaced during
	/// grouping; any exception logs the path and the file is left out of mediaFilesInfo.
	/// </summary>
	void ParseFileForMediaInfo(FileInfo f){
		try{
			TagLib.File file= TagLib.File.Create(f.FullName);

			TagLib.Tag tags= file.Tag;

			MediaFile mf= new MediaFile();
			mf.artistName= tags.FirstPerformer;
			mf.songName= tags.Title;
			mf.albumName= tags.Album;
			mf.fileName= f.Name;
			mf.filePath= f.FullName;
			mf.length= (float)file.Properties.Duration.TotalSeconds;
			file.Dispose();
			mediaFilesInfo.Add(mf);
		}catch{
			Debug.Log("File Read Problem: " + f.FullName);
		}
	}

	/// <summary>
	/// One counter shared by artists, albums and songs, so ids are unique across all three kinds
	/// within a run.
	/// </summary>
	int idstamp= 0;

	int GenerateId(){
		idstamp++;
		return idstamp;
	}

	/// <summary>
	/// When Cache.xml exists the grouping is loaded and nothing else runs. Otherwise pass one
	/// builds Artist, Album and Song objects from mediaFilesInfo, pass two copies every artist's
	/// albums into mediaAlbums, then the three lists are sorted, the flag is set and the cache
	/// written. Both passes yield to keep frames responsive.
	/// </summary>
	public IEnumerator ParseAndSortMediaData(){
		SetDisplayCategoryButtons (false);

		if (File.Exists (cacheFilePath)) {
			ReadParsedMediaCache ();
			SetDisplayCategoryButtons (true);
			yield break;
		}

		_progressMeter.gameObject.SetActive (true);
		float startTime = Time.time;
		_scanningStatus.text= "Organizing Data 1/2";
		int ii= 0;
		int parsePerFrame= 100;
		int parseCount= 0;
		bool isLastFileParsed= false;
		while (ii < mediaFilesInfo.Count) {
			string artistName;
			// A null artist is replaced in the record itself, so the inner loop's comparison below
			// also sees "Unknown".
			try{
				if (mediaFilesInfo[ii].artistName == null) {
					mediaFilesInfo[ii].artistName= "Unknown";
				}
				artistName= mediaFilesInfo[ii].artistName;
			}catch{
				artistName= "Unknown";
			}

			bool isNewArtist= false;
			Artist ma;
			// Finds an existing artist by exact name; -1 means a new one is made with a fresh id.
			int checkIndex = RetrieveArtistIndex (artistName);
			if (checkIndex != -1) {
				ma = mediaArtists [checkIndex];
			} else {
				ma = new Artist ();
				ma.name = artistName;
				ma.id = GenerateId ();
				isNewArtist = true;
			}

			// Groups consecutive entries by artist, so songs of one artist only land in one Artist
			// object if the list is already ordered by artist name; an artist that reappears later
			// is found again through RetrieveArtistIndex and extended.
			while (mediaFilesInfo [ii].artistName == ma.name) {
				_progressMeter.normalizedValue = (float)ii / mediaFilesInfo.Count;
				Song ms = new Song ();
				ms.id= GenerateId();
				// A missing title falls back to the file name.
				if (mediaFilesInfo [ii].songName == null) {
					ms.name = mediaFilesInfo [ii].fileName;
				} else {
					ms.name = mediaFilesInfo [ii].songName;
				}
				ms.fileName= mediaFilesInfo [ii].fileName;
				ms.filePath= mediaFilesInfo [ii].filePath;

				string albumName;			
				if (mediaFilesInfo [ii].albumName == null) {
					albumName = "Unknown Album";
				}else{
					albumName = mediaFilesInfo [ii].albumName;
				}
				// Songs join an album of this artist with the same name; otherwise a new album is
				// created around this song.
				if (DoesAlbumAlreadyExist (ma, albumName)) {
					int idx = RetrieveAlbumIndex (ma, albumName);
					if (idx == -1) {
						Debug.LogError ("FUCK");
					}
					ms.albumId = ma.albums [idx].id;
					ms.artistId = ma.id;
					ma.albums [idx].songs.Add (ms);
				} else {
					Album malb = new Album ();
					malb.name = albumName;
					malb.id = GenerateId ();
					malb.artistId = ma.id;
					ms.albumId = malb.id;
					ms.artistId = ma.id;
					malb.songs.Add (ms);
					ma.albums.Add (malb);
				}
				ms.artistName = ma.name;
				ms.length = mediaFilesInfo [ii].length;
				mediaSongs.Add (ms);

				// Stepping is stopped at the last record, and isLastFileParsed ends both loops;
				// otherwise the inner comparison would read past the end of the list.
				if (ii < mediaFilesInfo.Count - 1) {
					ii++;
				} else {
					isLastFileParsed= true;
					break;
				}	

				parseCount++;
				// The counter must pass 100, so a yield comes after every 101 steps.
				if (parseCount > parsePerFrame) {
					parseCount = 0;
					yield return 0;
				}

			}
			// A new artist is appended; an existing one is stored back at the position it was
			// found.
			if (isNewArtist) {
				mediaArtists.Add (ma);
			} else {
				mediaArtists [checkIndex] = ma;
			}
			if(isLastFileParsed) {
				break;
			}
			parseCount++;
			if (parseCount > parsePerFrame) {
				parseCount = 0;
				yield return 0;
			}
		}

		Debug.Log (mediaArtists.Count + " Artists Parsed");
		Debug.Log ("Parsed Media Data in : " + (Time.time - startTime) + " secs");

		_scanningStatus.text= "Organizing Data 2/2";
		startTime = Time.time;
		parseCount = 0;
		// Pass two flattens the albums, so mediaAlbums is ordered by artist here until the sort
		// below.
		for (int jj = 0; jj < mediaArtists.Count; jj++) {
			_progressMeter.normalizedValue= (float)jj/mediaArtists.Count;
			for (int a = 0; a < mediaArtists [jj].albums.Count; a++) {
				mediaAlbums.Add (mediaArtists [jj].albums [a]);
			}
			parseCount++;
			if (parseCount > parsePerFrame) {
				parseCount = 0;
				yield return 0;
			}
		}
		Debug.Log (mediaAlbums.Count + " Albums Parsed");
		Debug.Log ("Parsed Album Data in : " + (Time.time - startTime) + " secs");


		Debug.Log (mediaSongs.Count + " Songs Parsed");

		// Artists and albums sort by name; songs sort by their artist's name looked up by id.
		// List.Sort is not stable, so songs of the same artist keep no set order among themselves.
		mediaArtists.Sort (delegate(Artist x, Artist y) {
			return string.Compare(x.name, y.name);
		});

		mediaAlbums.Sort (delegate(Album x, Album y) {
			return string.Compare(x.name, y.name);
		});		

		mediaSongs.Sort (delegate(Song x, Song y) {
			return string.Compare(RetrieveArtistName(x.artistId), RetrieveArtistName(y.artistId));
		});

		// Set before the cache write; waiting InitButtons or ReInitButtons calls resume on their
		// next frame.
		isMediaDataAvailable= true;
		WriteParsedMediaCache ();
		SetDisplayCategoryButtons (true);
		_progressMeter.gameObject.SetActive (false);
		_scanningStatus.text = string.Empty;
	}

	/// <summary>
	/// Looks the song up by id and hands it to UISongSelectController.LoadSong; if its file is gone
	/// the button is told and nothing is loaded.
	/// </summary>
	public void LoadSong(int songId, UIMediaButton button){
		if (songId == -1) {
			Debug.LogError ("INVALID SONG ID PASSED OH SHIT");
		} 
		Song ms= mediaSongs [RetrieveSongIndex (songId)];
		if (!File.Exists (ms.filePath)) {
			Debug.LogWarning ("FILE NOT FOUND: " + ms.filePath);
			button.TriggerFileNotFoundNotify ();
			return;
		}
		UISongSelectController.LoadSong (ms);
	}

	/// <summary>
	/// A song at index 4 returns the song at index 5. The last song returns null, and an unknown id
	/// gives -1 + 1 = 0, which fails the idx &gt; 0 test and also returns null.
	/// </summary>
	public Song GetNextSong(Song current){
		int idx= RetrieveSongIndex (current.id) + 1;
		return (idx > 0 && idx < mediaSongs.Count) ? mediaSongs [idx] : null;
	}

	/// <summary>
	/// Stores the current browseOffset, so it must be called before the view changes to keep the
	/// page to return to.
	/// </summary>
	public void AddViewHistory(int artistId, int albumId, mediaViews viewType){
		ViewHistoryInstance vhi= new ViewHistoryInstance ();
		vhi.artistId = artistId;
		vhi.albumId = albumId;
		vhi.view = viewType;
		vhi.viewOffset = browseOffset;
		viewHistory.Add (vhi);
	}

	/// <summary>
	/// Restores the newest entry's view and page before popping it; an empty history only logs.
	/// </summary>
	void StepViewHistoryBackward(){
		if (viewHistory.Count == 0) {
			Debug.LogError ("Cannot step history back, out of history");
			return;
		}
		ViewHistoryInstance vhi= viewHistory [viewHistory.Count - 1];
		switch (vhi.view) {
		case UIMediaBrowser.mediaViews.Artist:
			ViewArtists (vhi.viewOffset);
			break;
		case UIMediaBrowser.mediaViews.ArtistAlbums:
			ViewArtistsAlbums (vhi.artistId, vhi.viewOffset);
			break;
		case UIMediaBrowser.mediaViews.Album:
			ViewAlbums (vhi.viewOffset);
			break;
		}

		// The entry is removed only after the view is restored. AlbumSongs and Song entries are
		// removed without changing the view.
		viewHistory.RemoveAt (viewHistory.Count - 1);
	}

	public void DumpViewHistory(){
		viewHistory.Clear ();
	}
	 
	/// <summary>
	/// button is a slot position in mediaButtons, not an id.
	/// </summary>
	public void QueueLoadArtwork(int button, string filePath){
		LoadArtworkQueueItem item= new LoadArtworkQueueItem ();
		item.button = button;
		item.filePath = filePath;
		loadArtQueue.Add (item);
	}

	/// <summary>
	/// Discarding each button's artwork stops slots showing the old page's images while the new
	/// loads wait.
	/// </summary>
	public void ClearLoadArtworkQueue(){
		loadArtQueue.Clear ();
		for (int ii = 0; ii < mediaButtons.Count; ii++) {
			mediaButtons [ii].DiscardMediaArtwork ();
		}
	}

	/// <summary>
	/// Handles at most one queue item per frame: reads the first embedded picture, decodes it into
	/// a texture and wraps it in a sprite with a bottom-left pivot and a pixels-per-unit of 0.01.
	/// No picture or a read error leaves the sprite null, which is still passed to the button
	/// before the item is removed.
	/// </summary>
	public IEnumerator LoadMediaArtwork(){
		while (true) {
			if (loadArtQueue.Count > 0) {			
				UIMediaButton button = mediaButtons [loadArtQueue [0].button];
				string filePathString = loadArtQueue [0].filePath;
				Sprite sp= null;
				try{
					TagLib.File file= TagLib.File.Create(filePathString);
					TagLib.Tag tags= file.Tag;
					if(tags.Pictures.Length >= 1){
						byte[] bin = tags.Pictures[0].Data.Data;

						// LoadImage resizes this 1x1 texture to the decoded image's size.
						Texture2D tex= new Texture2D(1,1);				
						tex.LoadImage(bin);
						
						Rect rec= new Rect(0, 0, tex.width, tex.height);
						sp= Sprite.Create(tex, rec, new Vector2(0,0), .01f, 0, SpriteMeshType.FullRect);
					}
					file.Dispose();
				}catch{
					Debug.Log("File ARTWORK read Problem: " + filePathString);
				}
				button.LoadArtwork(sp);
				loadArtQueue.RemoveAt(0);

			}
			yield return 0;
		}
	}

	/// <summary>
	/// FileMode.Create overwrites any earlier Media.xml.
	/// </summary>
	public void WriteMediaData(){
		Debug.Log ("Writing " + xmlFilePath);
		XmlSerializer xmlSerializer= new XmlSerializer(typeof(List<MediaFile>));
		FileStream wfs= new FileStream(xmlFilePath, FileMode.Create);
		xmlSerializer.Serialize (wfs, mediaFilesInfo);
		wfs.Close ();
	}

	/// <summary>
	/// Replaces mediaFilesInfo with the file's contents and starts grouping, which may load
	/// Cache.xml instead.
	/// </summary>
	public void ReadMediaData(){
		isMediaDataAvailable= false;
		Debug.Log ("reading from " + xmlFilePath);
		XmlSerializer xmlSerializer= new XmlSerializer(typeof(List<MediaFile>));
		FileStream rfs= new FileStream(xmlFilePath, FileMode.Open);
		mediaFilesInfo=  xmlSerializer.Deserialize(rfs) as List<MediaFile>;
		rfs.Close ();
		StartCoroutine (ParseAndSortMediaData ());
	}

	/// <summary>
	/// Writes all three grouped lists so a later ParseAndSortMediaData can skip grouping.
	/// </summary>
	public void WriteParsedMediaCache(){
		Debug.Log ("Writing " + cacheFilePath);
		MediaCache mch= new MediaCache ();
		mch.mediaArtists = mediaArtists;
		mch.mediaAlbums = mediaAlbums;
		mch.mediaSongs = mediaSongs;
		XmlSerializer xmlSerializer= new XmlSerializer(typeof(MediaCache));
		FileStream wfs= new FileStream(cacheFilePath, FileMode.Create);
		xmlSerializer.Serialize (wfs, mch);
		wfs.Close ();
	}

	/// <summary>
	/// Replaces the three lists and sets the flag; idstamp is not restored from the loaded ids.
	/// </summary>
	public void ReadParsedMediaCache(){
		isMediaDataAvailable = false;
		Debug.Log ("reading from " + cacheFilePath);
		MediaCache mch= new MediaCache();
		XmlSerializer xmlSerializer= new XmlSerializer(typeof(MediaCache));
		FileStream rfs= new FileStream(cacheFilePath, FileMode.Open);
		mch=  xmlSerializer.Deserialize(rfs) as MediaCache;
		mediaArtists= mch.mediaArtists;
		mediaAlbums= mch.mediaAlbums;
		mediaSongs= mch.mediaSongs;
		rfs.Close ();
		isMediaDataAvailable = true;
	}
}
