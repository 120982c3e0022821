using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class Menu_Manager : MonoBehaviour {

	[Header("For Coroutines")]

	//Wait time of other images at the beginning of the game.
	public float waitTime = 0.4f;

	[Header("For UI")]

	//Sets the song menu as a gameObject.
	public GameObject songsMenu;

	//Sets the main menu as a canvas.
	public Canvas mainMenu;

	//The button sound played in the menu.
	AudioSource buttonAudio;

	//The image that makes the scene transition and fade to appear.
	public GameObject[] fadeImage;

	//Settings menu volume slider.
	Slider Volume;

	//Settings menu accuracy slider.
	Slider RangeOfAccuracy;

	//Settings menu mute toggle.
	public Toggle mute;

	[Header("For Song Screen Slider Controls")]

	//Percentage which the song screen becomes active after the scroll is above this amount.
	public float limitOfScreen = 0.05f;

	//The speed at which the song screen behaves when it is released. 
	public float screenLerpSpeed = 0.2f;

	//In the hierarchy, scroll bar in charge of determines the scroll whether it's is right or left.
	public Scrollbar scrollbarHorizontal;

	//Values of the toggles at which the song screen is changed.
	public Toggle[] slideViewToggles;
	float currentValue;
	float startingValue;
	int i;
	int m;
	int x;
	float tParameter;
	string mouseMovement;

	void Start()
	{
		//For button controls in the menu
		Time.timeScale = 1;
		AudioListener.pause = false;

		//Button sound that plays when a button is interacted with.
		buttonAudio = gameObject.GetComponent<AudioSource> ();
		//Fade in function at the beginning of the game.
		StartCoroutine(FadeImage ());
		//Function that opens the songs menu after tablet is returned from google play.
		OpenSongMenu();
		//Function that sets the mute toggle in the menu.
		SetMuteToggle ();

		//Functions that activate when the game is in the settings menu.
		if (SceneManager.GetActiveScene ().name == "Settings") {
			Volume = GameObject.FindGameObjectWithTag ("VolumeSlider").GetComponent<Slider> ();
			Volume.value = PlayerPrefs.GetFloat ("VolumeMax", 0);
			RangeOfAccuracy = GameObject.FindGameObjectWithTag ("AccuracySlider").GetComponent<Slider> ();
			RangeOfAccuracy.value = PlayerPrefs.GetFloat ("AccuracyRange");
		}
		//This function logs on the Google Play and adds the total score to the leaderboard
		OnAddScoreToLeaderBorad();
	}

	void Update()
	{
		//Here we determine where the mouse is being pressed.
		if (Input.GetMouseButtonDown (0)) {
			mouseMovement = "Down";
		} else if (Input.GetMouseButtonUp (0) == true) {
			mouseMovement = "Up";
		}

		//Functions that activate when the game is in the menu.
		if (SceneManager.GetActiveScene ().name == "Menu") {

			//These are the functions that cause the screen to become movable.
			SongsMenuBehaviour();

			//If the player press the back button, the application is closed.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				Application.Quit();
			}
		} 
		//Functions that activate when the game is not in the menu.
		else if (SceneManager.GetActiveScene ().name != "Menu") {

			//If the player presses the back button, it moves him to menu.
			if (Input.GetKeyDown (KeyCode.Escape)) {
				transform.GetChild (0).GetComponent<AudioSource> ().Play ();
				SceneManager.LoadScene ("Menu");
			}
		}

		//These scripts should be run all the time inside the menu manager gameObject.
		SetVolumeMute ();
	}

	//Function that opens the song screen in the menu after return from Google Play
	void OpenSongMenu()
	{
		if (PlayerPrefs.GetString ("Menu") == "SongsMenu") {
			songsMenu.transform.GetChild (0).gameObject.SetActive (true);
			mainMenu.gameObject.SetActive (false);
			PlayerPrefs.SetString ("Menu", "MainMenu");
		}
	}

	//Coroutine that fades in the images at the beginning of the game.
	IEnumerator FadeImage()
	{
		if (SceneManager.GetActiveScene ().name != "Menu") {
			yield return new WaitForSeconds (waitTime);
			fadeImage [1].SetActive (false);
			fadeImage [0].SetActive (true);

		}
	}
		
	//Functions coded for the button of songs on the main menu.
	public void PlayButtonClick()
	{
		buttonAudio.Play ();
		songsMenu.transform.GetChild (0).gameObject.SetActive (true);
		mainMenu.gameObject.SetActive (false);
	}

	//Functions coded for the button of settings on the main menu.
	public void SettingsButtonClick()
	{
		buttonAudio.Play ();
		SceneManager.LoadSceneAsync ("Settings");
	}

	//Functions coded for the button of market on the main menu.
	public void MarketButtonClick()
	{
		buttonAudio.Play ();
		SceneManager.LoadSceneAsync ("Market");
	}

	//Functions coded for the back button of songs on the main menu.
	public void BackButtonOfSongsMenu()
	{
		transform.GetChild (0).GetComponent<AudioSource> ().Play ();
		songsMenu.transform.GetChild (0).gameObject.SetActive (false);
		mainMenu.gameObject.SetActive (true);
	}

	//Functions coded for the back button of settings on the main menu.
	public void BackButtonOfSettingsMenu()
	{
		transform.GetChild (0).GetComponent<AudioSource> ().Play ();
		SceneManager.LoadScene ("Menu");
	}

	//Functions coded for the back button of market on the main menu.
	public void BackButtonOfMarketMenu()
	{
		transform.GetChild (0).GetComponent<AudioSource> ().Play ();
		SceneManager.LoadScene ("Menu");
	}

	//Script for mute action controlled in the menu
	void SetMuteToggle()
	{
		if (SceneManager.GetActiveScene ().name == "Menu") {
			if (PlayerPrefs.GetInt ("MuteIsOn", 0) == 0) {
				mute.isOn = true;
			} else {
				mute.isOn = false;
			}
		}
	}

	//Script that allows player to mute or unmute the song
	void Mute()
	{
		if (SceneManager.GetActiveScene ().name == "Menu") {
			if (mute.isOn == true) {
				PlayerPrefs.SetInt ("MuteIsOn", 0);
			} else {
				PlayerPrefs.SetInt ("MuteIsOn", 1);
			}
		}
	}

	//Script that allows player to mute or unmute the song and sound effects
	void SetVolumeMute()
	{
		//We first call the mute and set it.
		Mute();

		//Menu part
		if (PlayerPrefs.GetInt ("MuteIsOn", 0) == 0) {
			gameObject.GetComponent<AudioSource> ().volume = 0;
			gameObject.transform.GetChild (0).gameObject.GetComponent<AudioSource> ().volume = 0;
		} else if (PlayerPrefs.GetInt ("MuteIsOn", 0) == 1) {
			gameObject.GetComponent<AudioSource> ().volume = 1;
			gameObject.transform.GetChild (0).gameObject.GetComponent<AudioSource> ().volume = 1;
		}
	}

	//This script shows the leader board.
	public void ShowLeaderBoard()
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI ("YOUR_LEADERBOARD_ID");
		if (Social.localUser.authenticated) {
			Social.ShowLeaderboardUI();
		}
		else {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					Debug.Log ("Signed in successfully!");
					Social.ShowLeaderboardUI();
				}
				else {
					Debug.Log ("Something went wrong!");
				}
			});
		}
	}

	//Script that add entry to leaderboard
	public void OnAddScoreToLeaderBorad() {
		if (Social.localUser.authenticated) {
			Social.ReportScore (PlayerPrefs.GetInt ("TotalHighScore", 0), "YOUR_LEADERBOARD_ID", (bool success) =>
				{});
		} else {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					Debug.Log ("Signed in successfully!");
					Social.ReportScore (PlayerPrefs.GetInt ("TotalHighScore", 0), "YOUR_LEADERBOARD_ID", (bool success_) =>
						{});
				}
				else {
					Debug.Log ("Something went wrong!");
				}
			});
		}
	}

	//This function controls all the behaviour of the song screen.
	void SongsMenuBehaviour()
	{
		//First we determine by which value we are frozen at the screen.
		float[] levels = new float [] {0, 0.32f, 0.64f, 0.98f};
		currentValue = scrollbarHorizontal.value;
		for(i = 0; i < levels.Length; i++){
			if (currentValue == levels [i]) {
				startingValue = currentValue;
				m = i;
			}
		}

		//We then set the value of the toggles with respect to the screen.
		for (x = 0; x < levels.Length; x++) {
			if (x == m) {
				slideViewToggles [x].isOn = true;
			} else if (x != m){
				slideViewToggles [x].isOn = false;
			}
		}

		//This avoids jumping. If the rounded value of tParameter is not 1, it can cause a jump to occur.
		if (tParameter > 0.99) {
			tParameter = 0;
		}
		//When we release the mouse, the screen chooses where to stop depending on the scroll amount.
		if (mouseMovement == "Up") {
			//If the scroll amount is above the limit, then the screen chooses where to stop depending on the scroll amount.
			if ((scrollbarHorizontal.value - startingValue) > limitOfScreen) {
				//If the screen is not where it should be stopped, the screen slides to the side of it, depending where it resides.
				if (m == (levels.Length - 1)) {
					if (tParameter <= 1) {
						tParameter += screenLerpSpeed;
					}
					scrollbarHorizontal.value = Mathf.Lerp (currentValue, levels [m], tParameter);
				} else {
					if (tParameter <= 1) {
						tParameter += screenLerpSpeed;
					}
					scrollbarHorizontal.value = Mathf.Lerp (currentValue, levels [m + 1], tParameter);
				}
			}
			//Same as above but as the player has released on the left.
			else if ((scrollbarHorizontal.value - startingValue) < -limitOfScreen) {
				if (m == 0) {
					if (tParameter <= 1) {
						tParameter += screenLerpSpeed;
					}
					scrollbarHorizontal.value = Mathf.Lerp (currentValue, levels [m], tParameter);
				} else {
					if (tParameter <= 1) {
						tParameter += screenLerpSpeed;
					}
					scrollbarHorizontal.value = Mathf.Lerp (currentValue, levels [m - 1], tParameter);
				}
			} 
			//If the screen does not reach the limit or pass it, the screen does not move.
			else {
				scrollbarHorizontal.value = Mathf.Lerp (startingValue, levels [m], tParameter);
			}
		}
	}
}
