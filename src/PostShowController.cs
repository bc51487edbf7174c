/*
 * Drives the post-show rating screen. Init relocks Continue and clears both star rows. Each rating
 * setter lights the leading stars of its row and marks that row as rated, and Continue unlocks
 * only once both rows are rated. Continuing returns to the title screen and then records the song
 * play with both ratings. Awake publishes the static instance and wires up the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostShowController : MonoBehaviour {

    public static PostShowController instance;

    public Text _songName;

    public UIRatingStar[] _songStars;
    public UIRatingStar[] _generalStars;

    public Button _continueButton;

    private int songRating;
    private int generalRating;

    private bool songRated;
    private bool generalRated;

    // Use this for initialization
    void Awake() {
        // Static handle so other code can reach this screen. The last instance to run Awake
        // replaces any earlier one.
        instance = this;

        //INIT BUTTONS
        _continueButton.onClick.AddListener(OnContinueClick);
    }

    public void Init() {

        //Reset
        songRated = false;
        generalRated = false;

        // Locked here and unlocked only by CheckIfEnableContinue, so each new show needs both
        // ratings again.
        _continueButton.interactable = false;

        //Set song title
        _songName.text = AudioManager.currentSong.artistName + " - " + AudioManager.currentSong.name;

        //Reset stars
        foreach(UIRatingStar uiStar in _songStars) {
            uiStar.Reset();
        }

        foreach(UIRatingStar uiStar in _generalStars) {
            uiStar.Reset();
        }
    }

    public void SetSongRating(int rating) {
        songRating = rating;

        //Set star UI
        for(int a = 0;a < _songStars.Length;a++) {
            // Stars are lit by position. For example, rating 3 on five stars lights indices 0 to 2
            // and clears 3 and 4. A rating of 0 clears every star but still counts as rated.
            _songStars[a].SetStar(a < rating);
        }

        songRated = true;

        CheckIfEnableContinue();
    }

    public void SetGeneralRating(int rating) {
        generalRating = rating;

        //Set star UI
        for(int a = 0;a < _generalStars.Length;a++) {
            _generalStars[a].SetStar(a < rating);
        }

        generalRated = true;

        CheckIfEnableContinue();
    }

    public void OnContinueClick() {
        UIManager.instance.ExitPostShow();

        //Log event
        RecordAnalytics.RecordSongPlay(AudioManager.currentSong.artistName, AudioManager.currentSong.name, songRating, generalRating);
    }

    void CheckIfEnableContinue() {
        //Song rating and (general song quality || VR experience) rated — Enable continue
        if(generalRated && songRated) {
            // Nothing here sets it back to false; only Init relocks the button.
            _continueButton.interactable = true;
        }

       

    }


    

}
