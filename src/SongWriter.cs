/*
 * Records a chart file from key presses. The song name and tempo arrive through GetNameOfTheSong
 * and TempoOfTheSong. A coroutine started in Start appends the name, then a tempo line, to a text
 * file named after the song under Resources in the data path. After Begin stores the start time
 * and plays the AudioSource, each frame polls the keys H, J, K and L. Releasing one appends a line
 * with a lane letter, a position and a length, derived from the press and release times and the
 * tempo. Write appends only once a name is set, so the name must arrive before the tempo and the
 * notes can be saved.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Globalization;

public class SongWriter : MonoBehaviour {

    private float[] timeButtonPressed;
    private int length;
    private float position;
    private float timeButtonReleased;

    private bool recordBegan;

    private string tempo;
    private string songName;

    private float theTimeBeginPressed;

    void Start() {
        StartCoroutine(Writer());
    }

    /// <summary>
    /// Runs once per frame without end. The flags make the name get written once, and the tempo
    /// once and only after the name.
    /// </summary>
    IEnumerator Writer() {
        bool nameWritten = false;
        bool tempoWritten = false;
        // Holds one press time per lane, with indexes 0 to 3 for H, J, K and L.
        timeButtonPressed = new float[4];
        while (true) {

            if (songName != null && nameWritten == false) {
                Write(songName);

                nameWritten = true;
            }
            if (tempo != null && tempoWritten == false && nameWritten) {
                Write("\nTempo: " + tempo);
                tempoWritten = true;
            }


            if (recordBegan == true) {
                Record();
            }

            yield return null;
        }
    }

    public void Begin() {
        recordBegan = true;
        // This is the reference point for every note position, and each call to Begin resets it.
        theTimeBeginPressed = Time.timeSinceLevelLoad;
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        audioSource.Play();
    }

    public void GetNameOfTheSong(string songName) {
        this.songName = songName;
    }

    public void TempoOfTheSong(string tempo) {
        this.tempo = tempo;
    }


    void Record() {

        if (Input.GetKeyDown(KeyCode.H)) {
            timeButtonPressed[0] = Time.timeSinceLevelLoad;

        }
        if (Input.GetKeyUp(KeyCode.H)) {
            timeButtonReleased = Time.timeSinceLevelLoad;
            Write("\nA");
            // The position is the seconds since Begin times 0.32 per beat, plus an offset of 7. At
            // tempo 120, a press 2 seconds after Begin gives 2 × 0.64 + 7 = 8.28. float.Parse
            // throws if tempo is null or not a number in the current culture.
            position = ((timeButtonPressed[0] - theTimeBeginPressed) * ((0.32f * float.Parse(tempo)) / 60) + 7);
            // The invariant culture keeps a dot as the decimal separator in the file.
            Write(" " + position.ToString(CultureInfo.InvariantCulture));
            // The length counts 32 units per beat and is rounded. A 0.5 second hold at tempo 120
            // gives 0.5 × 32 × 2 = 32.
            length = (int)Mathf.Round((timeButtonReleased - timeButtonPressed[0]) * 32 * float.Parse(tempo) / 60);
            Write(" " + length);
        }
        if (Input.GetKeyDown(KeyCode.J)) {
            timeButtonPressed[1] = Time.timeSinceLevelLoad;
        }
        if (Input.GetKeyUp(KeyCode.J)) {
            timeButtonReleased = Time.timeSinceLevelLoad;
            Write("\nB");
            position = ((timeButtonPressed[1] - theTimeBeginPressed) * ((0.32f * float.Parse(tempo)) / 60) + 7);
            Write(" " + position.ToString(CultureInfo.InvariantCulture));
            length = (int)Mathf.Round((timeButtonReleased - timeButtonPressed[1]) * 32 * float.Parse(tempo) / 60);
            Write(" " + length);
        }
        if (Input.GetKeyDown(KeyCode.K)) {
            timeButtonPressed[2] = Time.timeSinceLevelLoad;
        }
        if (Input.GetKeyUp(KeyCode.K)) {
            timeButtonReleased = Time.timeSinceLevelLoad;
            Write("\nC");
            position = ((timeButtonPressed[2] - theTimeBeginPressed) * ((0.32f * float.Parse(tempo)) / 60) + 7);
            Write(" " + position.ToString(CultureInfo.InvariantCulture));
            length = (int)Mathf.Round((timeButtonReleased - timeButtonPressed[2]) * 32 * float.Parse(tempo) / 60);
            Write(" " + length);
        }
        if (Input.GetKeyDown(KeyCode.L)) {
            timeButtonPressed[3] = Time.timeSinceLevelLoad;
        }
        if (Input.GetKeyUp(KeyCode.L)) {
            timeButtonReleased = Time.timeSinceLevelLoad;
            Write("\nD");
            position = ((timeButtonPressed[3] - theTimeBeginPressed) * ((0.32f * float.Parse(tempo)) / 60) + 7);
            Write(" " + position.ToString(CultureInfo.InvariantCulture));
            length = (int)Mathf.Round((timeButtonReleased - timeButtonPressed[3]) * 32 * float.Parse(tempo) / 60);
            Write(" " + length);
        }
    }

    void Write(string text) {
        if (songName != null) {
            // Text is appended with no separators added, so callers supply the leading newlines
            // and spaces.
            File.AppendAllText(Application.dataPath + "/Resources/" + songName + ".txt", text);
        }
    }
}
