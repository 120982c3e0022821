/*
 * Spins the note head about its forward axis once per beat, using the spawner's tempo read on
 * Start; at tempo 120 that is 360 / 0.5 = 720 degrees a second.
 */
using UnityEngine;

public class NoteHeadMovement : MonoBehaviour {
    private int tempo;
    private SpawnerScript spawnerScript;
    private GameObject spawnerObject;

    void Start() {
        spawnerObject = GameObject.FindGameObjectWithTag("Spawner");
        spawnerScript = spawnerObject.GetComponent<SpawnerScript>();
        tempo = spawnerScript.tempo;
    }

    void LateUpdate() {
        transform.Rotate(Vector3.forward * (360f / (60f / tempo)) * Time.deltaTime);
    }
}
