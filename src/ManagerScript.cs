using System.Collections;
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives one level: scoring, combo, the fail bar, scheduled music start, completion and the
/// results count-up. CoinMode 1 is the scored run with a fail bar; CoinMode 0 is practice, with no
/// fail bar and no game over.
/// </summary>
public class ManagerScript : MonoBehaviour
{
    public Camera mainCamera;
    public string musicFileName;
    public ButtonBehaviour[] buttonBehaviour;
    public NoteBehaviour[] notes;
    public Text score;
    public Text combo;
    public Image failBarPointer;
    public Image failBar;
    public Text currentScore;
    public Text highestScore;
    public Text gainedCoins;
    public Text practiceMode;
    public GameObject gameplayEffects;
    public SpawnerScript spawnerScript;

    Transform button;
    Manager_NotDestroyed manager_ND;
    TextAsset musicFile;
    public int count = 1;
    private float failBarPercentage;
    bool checkingCompleted;
    private int totalScore;
    private int score_gameFailed;
    private int numberOfCombo;
    public GameObject pauseMenu, gameOverMenu, completionMenu;
    float levelProgress;
    private int totalNumberOfNotes;
    private float thePositionOfLastNote;
    bool gameOver, gameIsCompleted;
    public bool debugOn;
    double levelStartedTime;
    public double[] waitBeforeMusicInSeconds;
    float[] positionZOfObject;
    private bool scoreBoardIsCompleted;
    /// <summary>
    /// AudioListener.pause is static and survives scene loads. Game over and pause leave it true,
    /// so a restarted scene would stay silent without this reset.
    /// </summary>
    private void Awake(){ AudioListener.pause = false;}
    private void Start ()   {
        // Time.timeScale is also global. Game over, pause and the results screen leave it at 0.
        Time.timeScale = 1f;
        manager_ND = GameObject.FindGameObjectWithTag("Manager_ND").GetComponent<Manager_NotDestroyed>();
        musicFileName = manager_ND.chosenSong;
        SetRangeAccuracy();
        StorePositionsOfNotes();
        StartCoroutine(ScoreBoardOfLevel());
        StartCoroutine(FailBar());
        StartCoroutine(StartPlayProcedure());
        StartCoroutine(Score());
        thePositionOfLastNote = ReadSpesificPositions(totalNumberOfNotes);

        if (PlayerPrefs.GetFloat("CoinMode")==0)
        {
            failBarPointer.gameObject.SetActive(false);
            failBar.gameObject.SetActive(false);
            practiceMode.gameObject.SetActive(true);
        }
    }
    private void Update ()  {
        EndTheGame("LevelCompleted");
        VolumeControl();
        Pause();
        // count starts at 1 and moves past each note as it is reached, so count-1 notes are done.
        // With 100 notes and count 51, progress is 0.5.
        levelProgress = (float)(count-1)/totalNumberOfNotes;
        if (levelProgress > 1)
        {
            levelProgress = 1;
        }

        if (PlayerPrefs.GetFloat("CoinMode") == 0)
        {
            // In practice the music follows the camera, so stopping the camera also holds the
            // audio.
            if (mainCamera.GetComponent<CameraMovement>().stopped)
            {
                manager_ND.transform.GetChild(0).GetComponent<AudioSource>().Pause();
                manager_ND.GetComponent<AudioSource>().Pause();
            }
            else if(!mainCamera.GetComponent<CameraMovement>().stopped)
            {
                manager_ND.transform.GetChild(0).GetComponent<AudioSource>().UnPause();
                manager_ND.GetComponent<AudioSource>().UnPause();
            }
                
        }
    }
    /// <summary>
    /// Runs every frame. Each captured button adds the sum of all four buttons' MaxCapturedSize
    /// times the combo, so two captures in one frame add that sum twice. buttonBehaviour needs at
    /// least four entries.
    /// </summary>
    private IEnumerator Score() {
        int[] score = new int[1];
        int totalScore = 0;
        while (true)
        {
            foreach (ButtonBehaviour button in buttonBehaviour)
                if (button.Captured())
                {
                    if (PlayerPrefs.GetFloat("CoinMode") == 1)
                    {
                        score[0] = (buttonBehaviour[0].MaxCapturedSize() + buttonBehaviour[1].MaxCapturedSize() + buttonBehaviour[2].MaxCapturedSize() + buttonBehaviour[3].MaxCapturedSize())*Combo();
                        totalScore = totalScore + score[0];
                    }
                    else if (PlayerPrefs.GetFloat("CoinMode") == 0)
                    {
                        score[0] = (buttonBehaviour[0].MaxCapturedSize() + buttonBehaviour[1].MaxCapturedSize()
                            + buttonBehaviour[2].MaxCapturedSize() + buttonBehaviour[3].MaxCapturedSize())*Combo();
                        totalScore = totalScore + score[0];
                    }
                }
            // Combo() returns numberOfCombo (0..80), but at least 1, so the shown multiplier is one less.
            // Each call can also advance count, so the number of calls per frame matters.
            int comboNumbers = Combo() - 1;
            if (comboNumbers > 0)
            {
                combo.text = comboNumbers.ToString() + "x";
            }
            else if (comboNumbers <= 0)
            {
                combo.text = null;
            }
            this.score.text = totalScore.ToString();
            this.totalScore = totalScore;
            yield return null;
        }
    }
    public bool Missed(string stage)
    {
        bool isItMissed = false;
        if (stage == "Range_Failed")
        {
            foreach (ButtonBehaviour button in buttonBehaviour)
            {
                // A press counts as a range miss only when note number count is not within 0.8 of
                // the camera and the button has captured nothing.
                if ((!OffsetForAnyNote(0.8f, count)) && button.ButtonInput() && !button.Captured())
                {
                    isItMissed = true;
                }
            }
        }
        if (stage == "Game_Failed")
        {
            // Each button that holds a note or has captured one overwrites the result, so the last
            // such button in the array decides.
            foreach (ButtonBehaviour button in buttonBehaviour)
            {
                if (button.NoteInTheButtonCollider(-0.09f, -0.011f))
                {
                    if (button.Captured())
                    {
                        isItMissed = false;
                    }
                    else if (!button.Captured())
                    {
                        isItMissed = true;
                    }
                }
                else if (button.Captured())
                {
                    isItMissed = false;
                }
            }

        }
        return isItMissed;
    }

    private IEnumerator FailBar()
    {
        // The bar starts full at 50. A game miss costs 2 (scored runs only), a range miss costs 1,
        // and each clean 0.1 s step restores 0.05.
        float failBar = 50;
        float failBarCapacity = 50;
        while (true)
        {
            if(failBar > failBarCapacity)
            {
                failBar = failBarCapacity;
            }
            else if (failBar <= 0 && PlayerPrefs.GetFloat("CoinMode")==1)
            {
                EndTheGame("GameOver");
            }
            if(Missed("Game_Failed"))
            {
                if (PlayerPrefs.GetFloat("CoinMode") == 1)
                {
                    failBar -= 2;
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else if(Missed("Range_Failed"))
            {
                failBar -= 1;
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                yield return new WaitForSeconds(0.1f);
                failBar += 0.05f;
            }
            if(PlayerPrefs.GetFloat("CoinMode") == 0)
            {
                // Practice pins the bar below zero, and the game-over branch ignores it there.
                failBar = -5;
            }
            failBarPercentage = (failBar / failBarCapacity) * 100;
            // The pointer angle is 80 - 3.27 × bar: a full bar (50) gives -83.5°, an empty bar
            // gives 80°.
            failBarPointer.transform.eulerAngles = new Vector3(0, 0, ((-3.27f)*failBar + 80));
            Debug.Log(failBar);

            // Runs once, on the first pass. A first-pass range miss leaves the bar at 49, which is
            // 98%, and CheckBeforeStart then loads Menu. A clean first pass reaches 50.05, which
            // is 100.1%.
            if (PlayerPrefs.GetFloat("CoinMode") == 1 && !checkingCompleted)
            {
                CheckBeforeStart();
                checkingCompleted = true;
            }
            yield return null;
        }
    }
    private void VolumeControl()
    {
        // After a game miss the song stays at 0.025 until the score rises above the score recorded
        // at that miss. The child source always plays at full volume.
        if(!Missed("Game_Failed"))
        {
            if (totalScore > score_gameFailed)
            {
                manager_ND.song.volume = manager_ND.VolumeControl(1);
            }
            else if (score_gameFailed >= totalScore)
            {
                manager_ND.song.volume = manager_ND.VolumeControl(0.025f);
            }
            
        }else if (Missed("Game_Failed"))
        {
            manager_ND.song.volume = manager_ND.VolumeControl(0.025f);
            score_gameFailed = totalScore;
        }
        manager_ND.transform.GetChild(0).GetComponent<AudioSource>().volume = manager_ND.VolumeControl(1);
    }
    private int Combo()
    {
        int combo = 1;
        if (count <= totalNumberOfNotes)
        {
            // The next note is reached when the first button's z passes its stored z. count stops
            // at totalNumberOfNotes + 1, once the last note is passed.
            if(buttonBehaviour[0].transform.position.z >= ReadSpesificPositions(count))
            {
                count = count + 1;
                numberOfCombo = numberOfCombo + 1;
            }
        }
        if(Missed("Game_Failed"))
        {
            numberOfCombo = 0;
        }
        if(numberOfCombo > 80)
        {
            numberOfCombo = 80;
        }
        if(numberOfCombo != 1 && numberOfCombo != 0)
        {
            combo = numberOfCombo;
        }
        gameplayEffects.GetComponent<ComboLightsBehaviour>().SetComboCount(numberOfCombo);
        return combo;
    }

    IEnumerator StartPlayProcedure()
    {
        // dspTime is taken only after the clip has loaded, so the lead-in is measured from a
        // playable clip.
        while (manager_ND.song.clip.loadState != AudioDataLoadState.Loaded)
        {
            yield return 0;
        }

        if (manager_ND.song.clip != null)
        {
            levelStartedTime = AudioSettings.dspTime;
            StartCoroutine(StartMusic());
        }
        yield return 0;
    }

    IEnumerator StartMusic()
    {
        // Both sources are scheduled for the same DSP time so they start together. levelNumber is
        // 1-based, and waitBeforeMusicInSeconds needs an entry for it.
        manager_ND.song.PlayScheduled(levelStartedTime + waitBeforeMusicInSeconds[manager_ND.levelNumber - 1]);


        if (manager_ND.transform.GetChild(0).GetComponent<AudioSource>().name != null)
        {

            manager_ND.transform.GetChild(0).GetComponent<AudioSource>().PlayScheduled(levelStartedTime + waitBeforeMusicInSeconds[manager_ND.levelNumber - 1]);
        }
        while (AudioSettings.dspTime < levelStartedTime + waitBeforeMusicInSeconds[manager_ND.levelNumber - 1])
        {
            yield return 0;
        }
        yield return 0;
    }
    public bool OffsetForAnyNote(float offset, int noteNumber)
    {
        float cameraZPos = mainCamera.transform.position.z;
        float notePosition = ReadSpesificPositions(noteNumber);
        float offsetZ = Mathf.Abs(cameraZPos - notePosition);
        bool isItInTargetZOffset = false;
        if (offsetZ <= offset)
        {
            isItInTargetZOffset = true;
        }
        return isItInTargetZOffset;
    }
    private void StorePositionsOfNotes()
    {
        musicFile = (TextAsset)Resources.Load(musicFileName, typeof(TextAsset));
        string[] terms;

        string[] textLines = musicFile.text.TrimEnd().Split("\n"[0]);
        totalNumberOfNotes = textLines.Length-2;
        positionZOfObject = new float[textLines.Length];
        for (int i = 1; i < textLines.Length - 1; i++)
        {
            terms = (textLines[i + 1]).Split(" "[0]);

            // The second space-separated field is the note's z, shifted by the lead-in distance
            // wait × 0.32 × tempo / 60. With a 2 s wait at tempo 120 the shift is 1.28.
            positionZOfObject[i] = float.Parse(terms[1], CultureInfo.InvariantCulture) + ((float)waitBeforeMusicInSeconds[manager_ND.levelNumber - 1]) * 0.32f * spawnerScript.tempo / 60;
        }
    }
    public float ReadSpesificPositions(int noteNumber)
    {
        // count passes the last note once it is reached; it still reads the last note's z.
        return positionZOfObject[Mathf.Min(noteNumber, totalNumberOfNotes)];
    }
    void EndTheGame(string stage)
    {
        if (!debugOn)
        {
            if (stage == "GameOver")
            {
                gameOverMenu.SetActive(true);
                manager_ND.song.Stop();
                manager_ND.transform.GetChild(0).GetComponent<AudioSource>().Stop();
                gameOver = true;
                AudioListener.pause = true;
                Time.timeScale = 0;
            }
            else if (stage == "LevelCompleted")
            {
                if (!manager_ND.song.isPlaying)
                {
                    // This is called every frame, so the flags keep coin awarding and saving to a
                    // single pass.
                    if (mainCamera.transform.position.z > thePositionOfLastNote && !gameOver && !gameIsCompleted)
                    {
                        if (failBarPercentage > PlayerPrefs.GetFloat("Fail Bar Percentage_"+ manager_ND.levelNumber.ToString(), 0))
                        {
                            PlayerPrefs.SetFloat("Fail Bar Percentage_"+manager_ND.levelNumber.ToString(), failBarPercentage);
                        }
                        // Stars are judged on the stored best percentage, not this run's, and
                        // CoinDistrubution is called once for each limit met.
                        for (int i = 0; i < manager_ND.starLimits.Length; i++)
                        {
                            if (PlayerPrefs.GetFloat("Fail Bar Percentage_" + manager_ND.levelNumber.ToString(), 0) >= manager_ND.starLimits[i])
                            {
                                manager_ND.CoinDistrubution(i + 1, manager_ND.levelNumber);
                            }
                        }
                        completionMenu.SetActive(true);
                        gameIsCompleted = true;
                        manager_ND.song.Stop();
                        manager_ND.transform.GetChild(0).GetComponent<AudioSource>().Stop();
                        
                    }
                }
            }
        }

    }
    private void CheckBeforeStart()
    {
        bool harika = false;
        if (failBarPercentage >= 100 && totalScore <= 0)
        {
            harika = true;
        }
        if (!harika)
        {
            SceneManager.LoadScene("Menu");
        }
    }
    public void ExitGame()
    {
        AudioListener.pause = false;
        manager_ND.transform.GetChild(0).GetComponent<AudioSource>().Stop();
        manager_ND.song.Stop();
        PlayerPrefs.SetString("Menu", "SongsMenu");
        SceneManager.LoadScene("Menu");
    }
    public void Resume()
    {
        Time.timeScale = 1;
        pauseMenu.SetActive(false);
        AudioListener.pause = false;
    }
    private void Pause()
    {
        if(Input.GetKey(KeyCode.Escape))
        {
            pauseMenu.SetActive(true);
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
    }
    public void Restart()
    {
        SceneManager.LoadScene("Game");
    }
    public void GoToMenu()
    {
        PlayerPrefs.SetString("Menu", "SongsMenu");
        SceneManager.LoadScene("Menu");
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
    IEnumerator ScoreBoardOfLevel()
    {
        float logarithmOfScore = 0;
        while (true)
        {
            if (gameIsCompleted && !scoreBoardIsCompleted)
            {
                // WaitForSeconds uses scaled time, so the clock is restarted for the animation and
                // frozen again at the end.
                Time.timeScale = 1;
                // The score counts up through e^0, e^1, ... up to ln(score). A score of 1000 shows
                // 1, 3, 7, 20, 55, 148, 403 and then 1000. A score of 0 gives -infinity, and the
                // loop is skipped.
                logarithmOfScore = Mathf.Log(totalScore, 2.7182f);
                for (int i = 0; i <= logarithmOfScore; i++)
                {
                    currentScore.text = "SCORE\n" + Mathf.Round(Mathf.Exp(i));
                    yield return new WaitForSeconds(0.1f);
                }
                currentScore.text = "SCORE\n" + totalScore;
                highestScore.text = "HIGH SCORE\n" + HighScore();
                yield return new WaitForSeconds(0.1f);
                for (int i = 0; i <= PlayerPrefs.GetFloat("CoinsFromLevel_" + manager_ND.levelNumber.ToString(), 0); i++)
                {
                    gainedCoins.text = "COINS\n" + i;
                    // The wait resumes no more than once per frame, so the coin count rises about
                    // one per frame.
                    yield return new WaitForSeconds(0.001f);
                }
                gainedCoins.text = "COINS\n" + Mathf.Round(PlayerPrefs.GetFloat("CoinsFromLevel_" + manager_ND.levelNumber.ToString(), 0));
                scoreBoardIsCompleted = true;
                Time.timeScale = 0;
            }
            yield return null;
        }
    }
    int HighScore()
    {
        // The high score is kept per chart file name, not per level number.
        if (totalScore > PlayerPrefs.GetInt("High Score_" + musicFileName, 0))
        {
            PlayerPrefs.SetInt("High Score_" + musicFileName, totalScore);
        }
        return PlayerPrefs.GetInt("High Score_" + musicFileName, 0);
    }
    int NumberOfCoins()
    {
        return 0;
    }
    public float GetLevelProgress()
    {
        return levelProgress;
    }
    private void SetRangeAccuracy()
    {
        foreach(NoteBehaviour note in notes)
        {
            // With AccuracyRange 0 the limit is 0.8, and with 1 it is 0.4.
            note.tailShortnessLimit = (0.8f) / (1f + PlayerPrefs.GetFloat("AccuracyRange", 0));
        }
    }
}
