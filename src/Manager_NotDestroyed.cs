using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using System;

public class Manager_NotDestroyed : MonoBehaviour {

	[Header("For Coroutines")]

	//Time that splash screen will appear in the game (in seconds).
	public float splashScreenWaitTime = 1f;

	[Header("For Songs")]

	//All the song names.
	public string[] songNames;

	//The audio source that music will be run from
	public AudioSource song;

	//indicates which song is chosen.
	public string chosenSong;

	//Song that is played in the game.
	AudioClip songClip;

	//Song that is played in the main menu.
	AudioClip songClipMain;

	//All songs are stored in an array of UI Buttons
	Button[] buttonOfSongs = new Button [20];

	[Header("For UI Colors")]

	//Color of the star in the disabled color slot of the UI Toggle.
	Color32 starColorDisabled = new Color32 (186, 186, 186, 183);

	//Color of the star in the enabled color slot of the UI Toggle.
	Color32 starColorEnabled = new Color32 (255, 255, 255, 255);

	[Header("For General Functions")]

	//Object that appears if a song is tried to be purchased while no coin is available.
	GameObject songPurchaseBoard;

	[Header("For Settings UI")]

	//Volume of the game determined by the sound slider in the settings menu
	Slider Volume;

	//Range of accuracy determined by the accuracy slider in the settings menu
	Slider RangeOfAccuracy;

	//Determines if the game is on coin mode or not.
	Toggle CoinMode;

	[Header("For Menu UI")]

	//Text that indicates the amount of coins in the main menu
	Text numberOfCoins;

	//Text that indicates the total score in the main menu
	Text totalScoreText;

	//The canvas which the songs and star toggles are in.
	GameObject canvasOfLevels;

	//Chosen song name.
	string songName;

	//Total amount of coins.
	float coins;

	//Number used to know what star toggles are enabled.
	int m;

	//Number of the levels used for naming the levels.
	public int levelNumber;

	//which star number limits are required for each star
	public int[] starLimits = new int[3];

	[Header("For Debug")]

	//Resets the total score of songs to 0.
	public bool resetToTotalScore;

	//Resets the coins of songs to 0.
	public bool resetToCoins;

	//Resets the stars of songs to 0.
	public bool resetToStars;

	//How many coins are to be added.
	public int addCoins;

	//Indicates if the menu song is started or not.
	bool menuSongStarted;

	//Indicates if the menu song is paused or not.
	bool menuSongPaused;

	//Indicates if the setup of menu interface is completed or not.
	bool setupCompleted;

	void Awake()
	{
		song = gameObject.GetComponent<AudioSource> ();
	}
		
	void Start () {
		PlayerPrefs.SetFloat ("VolumeMax", PlayerPrefs.GetFloat ("VolumeMax", 1));
		PlayerPrefs.SetInt ("MuteIsOn", PlayerPrefs.GetInt ("MuteIsOn", 1));
		if (PlayerPrefs.GetFloat ("This is the first time the game started", 0) == 0) {
			PlayerPrefs.SetFloat ("CoinMode", 0);
			PlayerPrefs.SetFloat ("This is the first time the game started", 1);
		}
		DebugMode ();
		StartCoroutine (SplashScreen ());
		GooglePlayInitialization ();
	}
		
	void Update () {

		//These scripts should be run all the time inside the manager gameObject.
		transform.GetChild (0).gameObject.GetComponent<AudioSource> ().clip = songClipMain;
		if (SceneManager.GetActiveScene ().name == "Settings") {
			Volume = GameObject.FindGameObjectWithTag ("VolumeSlider").GetComponent<Slider> ();
			RangeOfAccuracy = GameObject.FindGameObjectWithTag ("AccuracySlider").GetComponent<Slider> ();
			CoinMode = GameObject.FindGameObjectWithTag ("CoinModeToggle").GetComponent<Toggle> ();
			SetAccuracyRange ();
			SetVolume ();
			CoinModeToggle ();
		}
		if (SceneManager.GetActiveScene ().name == "Menu") {
			//This script should only be run when there is no song selection taking place.
			canvasOfLevels = GameObject.FindGameObjectWithTag ("CanvasOfLevels");
			if (!canvasOfLevels.transform.GetChild(0).gameObject.activeSelf) {
				totalScoreText = GameObject.FindGameObjectWithTag ("TotalScore").GetComponent<Text> ();
				totalScoreText.text = TotalScore ().ToString ();
				numberOfCoins = GameObject.FindGameObjectWithTag ("CoinsNumber").GetComponent<Text> ();
				numberOfCoins.text = TotalCoins ().ToString ();
			}
			//This script should only be run when the selection of song takes place.
			else if (canvasOfLevels.transform.GetChild(0).gameObject.activeSelf) {
					songPurchaseBoard = GameObject.FindGameObjectWithTag ("SongPurchaseBoard");
					SongButtonsNamingTags ();
					StarTogglesControl ();
					SongButtonsUIColors ();
			}
			setupCompleted = false;
		}
		MenuSongBehaviour ();
		DontDestroyOnLoad (this.gameObject);
	}

	//This function controls the volume of the game.
	public float VolumeControl(float initialVolume)
	{
		if (Volume != null) {
			PlayerPrefs.SetFloat ("VolumeMax", Volume.value);
		}
		float helpingVariable = PlayerPrefs.GetFloat ("VolumeMax") * initialVolume;
		return helpingVariable;
	}

	//This function sets the volume of the game.
	void SetVolume()
	{
		VolumeControl (1);
	}

	//This function controls the music of the main menu.
	void MenuSongBehaviour()
	{
		//If we are in the game, we should not played the menu song.
		if (SceneManager.GetActiveScene ().name == "Game" || SceneManager.GetActiveScene ().name == "Splash") {
			gameObject.transform.GetChild (1).gameObject.GetComponent<AudioSource> ().Play();
			gameObject.transform.GetChild (1).gameObject.GetComponent<AudioSource> ().Pause ();
			menuSongStarted = false;
		}
		//If we are not in the game, we should play the menu song.
		else if (SceneManager.GetActiveScene ().name != "Game" || SceneManager.GetActiveScene ().name != "Splash") {
			if (PlayerPrefs.GetInt ("MuteIsOn", 0) == 1 && menuSongStarted == false) {
				gameObject.transform.GetChild (1).gameObject.GetComponent<AudioSource> ().UnPause ();
				menuSongStarted = true;
			} else if (PlayerPrefs.GetInt ("MuteIsOn", 0) == 0 && menuSongPaused == false) {
				gameObject.transform.GetChild (1).gameObject.GetComponent<AudioSource> ().Pause ();
				menuSongPaused = true;
			} else if (PlayerPrefs.GetInt ("MuteIsOn", 0) == 1 && menuSongPaused == true) {
				gameObject.transform.GetChild (1).gameObject.GetComponent<AudioSource> ().UnPause ();
				menuSongPaused = false;
			}
		}
	}

	//This function sets the accuracy of tapping.
	void SetAccuracyRange()
	{
		if (RangeOfAccuracy != null) {
			PlayerPrefs.SetFloat ("AccuracyRange", RangeOfAccuracy.value);
		}
	}

	//This function sets the coin mode of the game.
	void CoinModeToggle()
	{
		if (CoinMode != null) {
			//This is first run. Then the toggle is controlled by the player.
			if (setupCompleted == false) {
				if (PlayerPrefs.GetFloat ("CoinMode") == 1) {
					CoinMode.isOn = true;
					CoinMode.transform.GetChild (1).GetComponent<Text> ().text = "OFF";
				} else if (PlayerPrefs.GetFloat ("CoinMode") == 0) {
					CoinMode.isOn = false;
					CoinMode.transform.GetChild (1).GetComponent<Text> ().text = "ON";
				}
				setupCompleted = true;
			}
			if (CoinMode.isOn == true) {
				PlayerPrefs.SetFloat ("CoinMode", 1);
				CoinMode.transform.GetChild (1).GetComponent<Text> ().text = "OFF";
			} else if (CoinMode.isOn == false) {
				PlayerPrefs.SetFloat ("CoinMode", 0);
				CoinMode.transform.GetChild (1).GetComponent<Text> ().text = "ON";
			}
		}
	}

	//This is the coroutine for splash screen.
	IEnumerator SplashScreen()
	{
		if (SceneManager.GetActiveScene ().name == "Splash") {
			yield return new WaitForSeconds (splashScreenWaitTime);
			SceneManager.LoadScene ("Menu");
		}
	}

	//This function names all the buttons. The name of each button is different. First the type of them is song then the level is specified after the underline.
	void SongButtonsNamingTags()
	{
		for (int i = 0; i < buttonOfSongs.Length; i++) {
			//Determine how the buttons are named with the letters.
			songName = "Song_" + (i + 1).ToString ();
			//Name each button accordingly with the loop counter.
			buttonOfSongs [i] = GameObject.FindGameObjectWithTag (songName).GetComponent<Button> ();
		}
	}

	//This functions determines which song should be played and when it should be played in game.
	public void PlayTheSong(int songNumber)
	{
		//levelNumber is used in EndTheGame for calculation of coins.
		levelNumber = songNumber + 1;
		//We load the selection of song from songClip and give it to the audio source.
		songClip = (AudioClip)Resources.Load (songNames[songNumber], typeof(AudioClip));
		chosenSong = songNames [songNumber];
		song.clip = songClip;
		//We load the main menu song.
		songClipMain = (AudioClip)Resources.Load (songNames [songNumber]+"_1", typeof(AudioClip));
		BeginTheGame (levelNumber);
	}

	//We change the scene accordingly to the needs of the song selected. If we haven't enough coins, we open a window.
	void BeginTheGame(int LevelNumber)
	{
		//If the level is smaller or equal to 5 (i.e. is a free song), we can load the scene directly.
		if (levelNumber <= 5) {
			SceneManager.LoadSceneAsync ("Game");
		}
		//If the level is bigger than 5 (i.e. is not a free song), we check to see if we have enough coins.
		else if (levelNumber > 5) {
			//If we have bought the song, we can load into the scene.
			if (PlayerPrefs.GetFloat("CostOfLevel_" + levelNumber.ToString(), 0) > 0){
				SceneManager.LoadSceneAsync ("Game");
			}
			//If we have not bought the song, we can't load into the scene.
			else if (PlayerPrefs.GetFloat("CostOfLevel_" + levelNumber.ToString(), 0) == 0){
				StartCoroutine (SongPurchaseByCoins (levelNumber));
			}
		}
	}

	//This coroutine is in charge of song purchasing
	IEnumerator SongPurchaseByCoins(int levelNumber){
		if (TotalCoins () >= SongCost (levelNumber)) {
			//If we have enough coins to purchase, we active the purchase board, which is for purchasing the song.
			songPurchaseBoard.transform.GetChild (0).gameObject.SetActive (true);
			//If we do not want to buy the song, we can close the purchase board.
			songPurchaseBoard.transform.GetChild (0).transform.GetChild (2).GetComponent<Button> ().onClick.RemoveAllListeners ();
			songPurchaseBoard.transform.GetChild (0).transform.GetChild (2).GetComponent<Button> ().onClick.AddListener( () => {
				songPurchaseBoard.transform.GetChild (0).gameObject.SetActive (false);
			});
			//If we want to buy the song, we can buy the song by subtracting necessary amount of coins from our total, store the necessary amount of coins for this song to 0 as we don't need them anymore and letting the player to use the full mode of the game with that song.
			songPurchaseBoard.transform.GetChild (0).transform.GetChild (1).GetComponent<Button> ().onClick.RemoveAllListeners ();
			songPurchaseBoard.transform.GetChild (0).transform.GetChild (1).GetComponent<Button> ().onClick.AddListener( () => {
				PlayerPrefs.SetFloat("CostOfLevel_" + levelNumber.ToString(), SongCost (levelNumber));
				songPurchaseBoard.transform.GetChild (0).gameObject.SetActive (false);
			});
		}
		//If we haven't enough money/coins, we have to go into the market to add more coins.
		else {
			songPurchaseBoard.transform.GetChild (1).gameObject.SetActive (true);
			yield return new WaitForSeconds (1);
			songPurchaseBoard.transform.GetChild (1).gameObject.SetActive (false);
		}
	}

	//This function does the UI controls of the button with some colors. There is Toggles in the UI button and it is accessed first. This toggles consist of three star toggles and it can easily changed by accessing the Syle menu of the UI toggle. Disabled and enabled colors are adjusted accordingly to the UX design which is in Photoshop. Then songs UI button image's are accessed and colors and opacity of it is changed accordingly with the need at that condition. For the cost of the songs, the text over the UI is accessed and shows the cost of that song.
	void SongButtonsUIColors()
	{
		for (int i = 5; i < 10; i++) {
			ColorBlock cBStarToggles = buttonOfSongs [i].transform.GetChild (1).gameObject.GetComponent<Toggle>().colors;
			//If the song is not purchased, the song images are adjusted with opacity and disabled star colors.
			if (PlayerPrefs.GetFloat("CostOfLevel_" + (i + 1).ToString(), 0) == 0) {
				cBStarToggles.disabledColor = starColorDisabled;
				buttonOfSongs [i].GetComponent<Image> ().color = new UnityEngine.Color32 (210, 210, 210, 255);
				buttonOfSongs [i].transform.GetChild (0).gameObject.GetComponent<Image> ().color = new UnityEngine.Color32 (154, 154, 154, 95);
				buttonOfSongs [i].transform.GetChild (1).gameObject.GetComponent<Toggle>().colors = cBStarToggles;
				buttonOfSongs [i].transform.GetChild (2).gameObject.GetComponent<Toggle>().colors = cBStarToggles;
				buttonOfSongs [i].transform.GetChild (3).gameObject.GetComponent<Toggle>().colors = cBStarToggles;
				SongCostTexts (i, true);
			}
			//If the song is purchased, the song images are adjusted with enabled star colors.
			else if (PlayerPrefs.GetFloat("CostOfLevel_" + (i + 1).ToString(), 0) > 0) {
				cBStarToggles.disabledColor = starColorEnabled;
				buttonOfSongs [i].GetComponent<Image> ().color = new UnityEngine.Color32 (255, 255, 255, 255);
				buttonOfSongs [i].transform.GetChild (0).gameObject.GetComponent<Image> ().color = new UnityEngine.Color32 (255, 255, 255, 255);
				buttonOfSongs [i].transform.GetChild (1).gameObject.GetComponent<Toggle>().colors = cBStarToggles;
				buttonOfSongs [i].transform.GetChild (2).gameObject.GetComponent<Toggle>().colors = cBStarToggles;
				buttonOfSongs [i].transform.GetChild (3).gameObject.GetComponent<Toggle>().colors = cBStarToggles;
				SongCostTexts (i, false);
			}
		}

		//For the remaining songs which were not enumerated above.
		for (int i = 10; i < buttonOfSongs.Length; i++) {
			//If we have not bought the song, the colors are adjusted so a clear distinction can be made between purchased and non-purchased songs.
			if (PlayerPrefs.GetFloat("CostOfLevel_" + (i + 1).ToString(), 0) == 0) {
				buttonOfSongs [i].GetComponent<Image> ().color = new UnityEngine.Color32 (210, 210, 210, 255);
				buttonOfSongs [i].transform.GetChild (0).gameObject.GetComponent<Image> ().color = new UnityEngine.Color32 (154, 154, 154, 95);
			}
			//If we have bought the song, the colors are adjusted so a clear distinction can be made between purchased and non-purchased songs.
			else if (PlayerPrefs.GetFloat("CostOfLevel_" + (i + 1).ToString(), 0) > 0) {
				buttonOfSongs [i].GetComponent<Image> ().color = new UnityEngine.Color32 (255, 255, 255, 255);
				buttonOfSongs [i].transform.GetChild (0).gameObject.GetComponent<Image> ().color = new UnityEngine.Color32 (255, 255, 255, 255);
			}
		}
	}

	//This function shows how many coins are available in total.
	float TotalCoins()
	{
		coins = 0;

		for (int i = 0; i < songNames.Length; i++) {
			//Here we first get the game coins from the songs.
			coins += PlayerPrefs.GetFloat("CoinsFromLevel_" + (i+1).ToString(), 0);
			//Then we subtract the costs of songs that are bought.
			coins -= PlayerPrefs.GetFloat("CostOfLevel_" + (i+1).ToString(), 0);
		}
		//Here we add the coins that are bought from the market.
		coins += PlayerPrefs.GetFloat("Coins_Bought_From_Market", 0);
		//Here we add the coins that are produced by the debug menu.
		coins += PlayerPrefs.GetFloat("Coins_Added_By_Debug", 0);
		return coins;
	}

	//Here we check what stars are gained. This script goes only for the enabled star toggle.
	void StarTogglesControl()
	{
		for (int i = 0; i < 10; i++) {
			//We check all the songs.
			for (int k = 0; k < starLimits.Length; k++) {
				//We check whether the star limit situation is fulfilled or not.
				if (PlayerPrefs.GetFloat("Fail Bar Percentage_" + (i+1).ToString(), 0) >= starLimits[k]) {
					//We activate all the toggles which are below the index k. The information from fail bar of the song is used for this determination.
					for (m = 1; m < (k + 2); m++) {
						GameObject.FindGameObjectWithTag ("Song_" + (i + 1).ToString()).transform.GetChild (m).gameObject.GetComponent<Toggle> ().isOn = true;
					}				
				}
			}
		}
	}

	//This function calculates the amount of coins gained at the end of the game.
	public void CoinDistrubution(int numberOfStars, int levelNumber)
	{
		//If the song is a free song, it has this type of calculation of coins.
		if (levelNumber <= 5) {
			PlayerPrefs.SetFloat("CoinsFromLevel_" + levelNumber.ToString(), Mathf.Pow (2f, (numberOfStars - 3)) * (20 * levelNumber)-4);
		}
		//If the song is not a free song, it has this type of calculation of coins.
		else if (levelNumber > 5) {
			PlayerPrefs.SetFloat("CoinsFromLevel_" + levelNumber.ToString(), Mathf.Pow (2f, (numberOfStars - 3)) * (40 * levelNumber + 80));
		}
	}

	//This function calculates the total highscore of the levels.
	int TotalScore()
	{
		int helpingVariable = 0;
		//The score is taken from all the levels and add up together.
		foreach(string song in songNames)
		{
			helpingVariable += PlayerPrefs.GetInt ("High Score_" + song, 0);
		}
		PlayerPrefs.SetInt ("TotalHighScore", helpingVariable);
		return helpingVariable;
	}

	//This function calculates the cost of the song.
	int SongCost(int levelNumber)
	{
		int menuSongCost = levelNumber * 40 + 40;
		return menuSongCost;
	}

	//This function shows the cost of each song. This way, the cost of the songs are more understandable.
	void SongCostTexts(int songNumber, bool activated)
	{
		if (activated == true) {
			buttonOfSongs [songNumber].transform.GetChild (4).gameObject.GetComponent<Text>().text = SongCost (songNumber + 1).ToString();
		}
		else if (activated == false) {
			buttonOfSongs [songNumber].transform.GetChild (4).gameObject.GetComponent<Text>().text = string.Empty;
		}
	}

	//This function initializes the Google Play services in the game.
	void GooglePlayInitialization()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().EnableSavedGames ().RequireGooglePlus ().Build ();
		PlayGamesPlatform.InitializeInstance (config);
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate ();
		Social.localUser.Authenticate ((bool success) => {
			if (success)
			{
				Debug.Log("Signed in successfully!");
			}
			else
			{
				Debug.Log("Something went wrong!");
			}
		});
	}

	//This is the debug menu of the Main Manager
	void DebugMode()
	{
		//If the total score is tried to be reset, it is reset.
		if (resetToTotalScore == true) 
		{
			foreach (string song in songNames) {
				PlayerPrefs.SetInt ("High Score_" + song, 0);
			}
		}
		//If the stars are tried to be reset, they are reset.
		if (resetToStars == true)
		{
			for (int k = 0; k < songNames.Length; k++)
			{
				PlayerPrefs.SetFloat ("Fail Bar Percentage_" + (k + 1).ToString(), 0);
			}
		}
		//If the coins are tried to be reset, they are reset.
		if (resetToCoins == true) 
		{
			for (int k = 0; k < songNames.Length; k++) 
			{
				PlayerPrefs.SetFloat ("CoinsFromLevel_" + (k + 1).ToString(), 0);
				PlayerPrefs.SetFloat ("CostOfLevel_" + (k + 1).ToString(), 0);
			}
			PlayerPrefs.SetFloat("Coins_Bought_From_Market", 0);
			PlayerPrefs.SetFloat ("Coins_Added_By_Debug", 0);
		}

		//If the coins are added, they are added.
		PlayerPrefs.SetFloat ("Coins_Added_By_Debug", addCoins);
	}
}
