using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// One reusable list entry in the media browser. The value of buttonAction decides what a click
/// does, so the same button can show an artist, an album or a song.
/// </summary>
public class UIMediaButton : MonoBehaviour {

    public Text _artistName;

    public Text _songName;

    public Text _albumName;

    public Image _songArt;

    public Image _playIconArt;

    public GameObject _fileNotFoundNotify;

    //INDICES
    public int songId; //AudioManager index

    public int artistId; //UIMediaBrowser index

    public int albumId; //UIMediaBrowser index

    //FILE PATH
    public string filePath; //Used to search media directories for song art

    public Button _button;
    public VRInteractiveItem _vrInteractiveItem;

    //BUTTON ACTIONS
    public enum buttonActions {
        SelectArtist, SelectAlbum, SelectSong, ShowArtistListing, ShowAlbumListing
    }

    public buttonActions buttonAction;

    void Awake() {
        //INIT BUTTON
        _button.onClick.AddListener(OnButtonClick);
    }

    /// <summary>
    /// The VR down event is subscribed only in button-based mode. OnDisable tests the same setting,
    /// so changing the interaction type while the button is enabled would leave a handler attached
    /// or skip one.
    /// </summary>
    void OnEnable() {
        //If VR and settings are set to button, allow VR button to trigger this behavior
        if(Settings.parameters.interactionType == Settings.interactionTypes.buttonBased) {
            _vrInteractiveItem.OnDown += OnButtonClick;
        }
    }

    void OnDisable() {
        if(Settings.parameters.interactionType == Settings.interactionTypes.buttonBased) {
            _vrInteractiveItem.OnDown -= OnButtonClick;
        }
    }

    /// <summary>
    /// Every navigation action records the current view before switching. Doing it afterwards would
    /// store the new view, and going back would then have nowhere to return to.
    /// </summary>
    void OnButtonClick() {
        //A row hidden through SetDisableButton(false) ignores the VR button as its click component does
        if(!_button.enabled) return;
        //Determine what to do, based on the button's current functionality
        switch(buttonAction) {
            case buttonActions.SelectArtist:
                //Call UIMediaBrowser
                UIMediaBrowser.instance.AddViewHistory(artistId, albumId, UIMediaBrowser.instance.currentView);

                UIMediaBrowser.instance.ViewArtistsAlbums(artistId);
                break;
            case buttonActions.SelectAlbum:
                //Call UIMediaBrowser
                UIMediaBrowser.instance.AddViewHistory(artistId, albumId, UIMediaBrowser.instance.currentView);

                UIMediaBrowser.instance.ViewAlbumsSongs(artistId, albumId);
                break;
            // A song selection loads the song in place and adds no history entry.
            case buttonActions.SelectSong:
                //Load song
                UIMediaBrowser.instance.LoadSong(songId, this);
                break;
            case buttonActions.ShowArtistListing:
                //Call UIMediaBrowser
                UIMediaBrowser.instance.AddViewHistory(artistId, albumId, UIMediaBrowser.instance.currentView);

                UIMediaBrowser.instance.OnArtistsButton();
                break;
            case buttonActions.ShowAlbumListing:
                //Call UIMediaBrowser
                UIMediaBrowser.instance.AddViewHistory(artistId, albumId, UIMediaBrowser.instance.currentView);
                
                UIMediaBrowser.instance.OnAlbumsButton();
                break;
        }

        
    }

    /// <summary>
    /// The id defaults to -1 for artist and album rows, so songId holds a real index only on song
    /// rows.
    /// </summary>
    public void PopulateButton(string artistName, string songName, string albumName, int id = -1, bool showPlayIcon = false) {
        _artistName.text = artistName;
        _songName.text = songName;
        _albumName.text = albumName;

        //Called when a song is selected
        songId = id;

        //Enable play icon, if is a song (the only time it's sent true)
        _playIconArt.enabled = showPlayIcon;

        //When populating a button, it should not have an error message.
        _fileNotFoundNotify.SetActive(false);

    }

    /// <summary>
    /// setTo false hides the text and artwork and turns off the click component, but the GameObject
    /// stays active.
    /// </summary>
    public void SetDisableButton(bool setTo) {
        _artistName.enabled = setTo;
        _songName.enabled = setTo;
        _albumName.enabled = setTo;
        _songArt.enabled = setTo;
        _button.enabled = setTo;

        //If we're disabling the button we should not have an error message here either
        _fileNotFoundNotify.SetActive(false);
    }

    public void TriggerFileNotFoundNotify() {
        _fileNotFoundNotify.SetActive(true);
    }

    /// <summary>
    /// Clearing the sprite lets the artwork texture be released once no other button refers to it.
    /// </summary>
    public void DiscardMediaArtwork() {
        //Called when returning to artists/albums so that the buttons are not holding
        //the old artwork sprite in memory
        _songArt.sprite = null;
    }

    public void LoadArtwork(Sprite art) {
        _songArt.sprite = art;
    }

    


}
