/*
 * Loads a note chart from Resources and spawns note and beat-line objects ahead of the camera. On
 * Awake it takes the chosen song name from the persistent manager and starts ReadNotes. ReadNotes
 * parses the name line and the tempo line, then one "lane position length" line per frame into
 * four per-lane queues. Update compares the front note of each queue with the camera's Z position,
 * spawns it once it is within range and stretches its tail by the note length. Beat lines are laid
 * down in batches of ten as the camera approaches the last batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A chart entry: the Z start position along the track, and the length in units of 32 per beat as
/// written by the recorder.
/// </summary>
public class Note {
    public float startPosition;
    public int length;
    public Note (float pos, int len) {
        startPosition = pos;
        length = len;
    }
}
public class SpawnerScript : MonoBehaviour {

    public ManagerScript managerScript;
    public int tempo;

    /// <summary>
    /// Each lane spawns only from the front of its queue, so notes appear in file order and a later
    /// note is never spawned before an earlier one in the same lane.
    /// </summary>
    private Queue<Note> notesA = new Queue<Note>();
    private Queue<Note> notesB = new Queue<Note>();
    private Queue<Note> notesC = new Queue<Note>();
    private Queue<Note> notesD = new Queue<Note>();

    private GameObject tempNote;
    private Transform cameraTransform;

    public float spawnRange = 4f;

    public GameObject beatLine;
    public float beatLineRange = 0.32f;

    public GameObject[] notePrefabs;
    public GameObject[] noteTransforms;
    private Transform spawnerPositionIndicator;

    private Manager_NotDestroyed manager_ND;

    private Transform tail;

    private float lastBeatZPosition;
    private TextAsset musicFile;

    public string musicFileName;
    private string nameOfMusic;


    void Awake() {
        manager_ND = GameObject.FindGameObjectWithTag("Manager_ND").GetComponent<Manager_NotDestroyed>();

        musicFileName = manager_ND.chosenSong;

        StartCoroutine(ReadNotes());
    }
    
    void Start() {
        cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
        spawnerPositionIndicator = GameObject.FindGameObjectWithTag("SpawnerPositionIndicator").transform;
    }

    void Update() {
        if (notesA.Count > 0) {
            // Notes spawn a little further out than beat lines (range plus 0.6). The Z offset adds
            // the level's wait-before-music at 0.32 units per beat, so 2 s at tempo 120 adds 2 *
            // 0.32 * 2 = 1.28.
            if (notesA.Peek().startPosition - cameraTransform.position.z <= spawnRange + 0.6f) {
                tempNote = Instantiate(notePrefabs[0], noteTransforms[0].transform.position + new Vector3(0, 0, notesA.Peek().startPosition + managerScript.waitBeforeMusicInSeconds[manager_ND.levelNumber - 1] * 0.32f * tempo / 60), noteTransforms[0].transform.rotation) as GameObject;
                // Index 2 of GetComponentsInChildren depends on the prefab hierarchy putting the
                // tail there; index 0 is the root itself.
                tail = tempNote.GetComponentsInChildren<Transform>()[2];
                // Length is divided by 10 before it widens the tail, so a length of 32 adds 3.2 to
                // the Z scale.
                tail.localScale = tail.localScale + new Vector3(0, 0, notesA.Peek().length / 10f);
                // Because only the front note is checked, at most one note per lane spawns each
                // frame.
                notesA.Dequeue();
            }
        }
        if (notesB.Count > 0) {
            if (notesB.Peek().startPosition - cameraTransform.position.z <= spawnRange + 0.6f) {
                tempNote = Instantiate(notePrefabs[1], noteTransforms[1].transform.position + new Vector3(0, 0, notesB.Peek().startPosition + managerScript.waitBeforeMusicInSeconds[manager_ND.levelNumber - 1] * 0.32f * tempo / 60), noteTransforms[1].transform.rotation) as GameObject;
                tail = tempNote.GetComponentsInChildren<Transform>()[2];
                tail.localScale = tail.localScale + new Vector3(0, 0, notesB.Peek().length / 10f);
                notesB.Dequeue();
            }
        }
        if (notesC.Count > 0) {
            if (notesC.Peek().startPosition - cameraTransform.position.z <= spawnRange + 0.6f) {
                tempNote = Instantiate(notePrefabs[2], noteTransforms[2].transform.position + new Vector3(0, 0, notesC.Peek().startPosition + managerScript.waitBeforeMusicInSeconds[manager_ND.levelNumber - 1] * 0.32f * tempo / 60), noteTransforms[2].transform.rotation) as GameObject;
                tail = tempNote.GetComponentsInChildren<Transform>()[2];
                tail.localScale = tail.localScale + new Vector3(0, 0, notesC.Peek().length / 10f);
                notesC.Dequeue();
            }
        }
        if (notesD.Count > 0) {
            if (notesD.Peek().startPosition - cameraTransform.position.z <= spawnRange + 0.6f) {
                tempNote = Instantiate(notePrefabs[3], noteTransforms[3].transform.position + new Vector3(0, 0, notesD.Peek().startPosition + managerScript.waitBeforeMusicInSeconds[manager_ND.levelNumber - 1] * 0.32f * tempo / 60), noteTransforms[3].transform.rotation) as GameObject;
                tail = tempNote.GetComponentsInChildren<Transform>()[2];
                tail.localScale = tail.localScale + new Vector3(0, 0, notesD.Peek().length / 10f);
                notesD.Dequeue();
            }
        }

        if (lastBeatZPosition - cameraTransform.position.z <= spawnRange) {
            for (int i = 0; i < 10; i++) {
                Instantiate(beatLine, spawnerPositionIndicator.position + new Vector3(0, 0, lastBeatZPosition + (i * beatLineRange)), spawnerPositionIndicator.transform.rotation);
            }
            lastBeatZPosition += beatLineRange * 10;
        }

    }

    public IEnumerator ReadNotes() {
        musicFile = (TextAsset)Resources.Load(musicFileName, typeof(TextAsset));
        string[] textOfAssetLines = musicFile.text.TrimEnd().Split("\n"[0]);

        nameOfMusic = textOfAssetLines[0];

        string line = textOfAssetLines[1].Replace("Tempo: ", string.Empty);
        // Tempo is set before the first yield, so it already holds its value when Awake returns.
        tempo = int.Parse(line);


        for (int i = 2; i < textOfAssetLines.Length; i++) {
            line = textOfAssetLines[i];
            // A note line is button, position and length separated by single spaces; a line with
            // any other button is parsed and then dropped.
            string[] termsOnALine = textOfAssetLines[i].Split(" "[0]);
            string button = termsOnALine[0];
            float position = float.Parse(termsOnALine[1], CultureInfo.InvariantCulture);
            int length = int.Parse(termsOnALine[2]);

            if (button == "A") {
                notesA.Enqueue(new Note(position, length));
            }
            if (button == "B") {
                notesB.Enqueue(new Note(position, length));
            }
            if (button == "C") {
                notesC.Enqueue(new Note(position, length));
            }
            if (button == "D") {
                notesD.Enqueue(new Note(position, length));
            }
            // Yielding after each line spreads parsing over frames, while Update already spawns
            // from the queues filled so far.
            yield return null;
        }


    }
}
