/*
 * Turns this object about the down axis by 180 degrees per unit of level progress gained since the
 * last frame, and stops at progress one; going from 0.40 to 0.42 turns it 3.6 degrees.
 */
using UnityEngine;

public class ProgressMoonBehaviour : MonoBehaviour {
    private GameObject gameManager;
    private ManagerScript managerScript;

    private float oldProgress;

    void Start () {
        gameManager = GameObject.FindGameObjectWithTag("GameManager");
        managerScript = gameManager.GetComponent<ManagerScript>();
        oldProgress = managerScript.GetLevelProgress();
    }

    void Update () {
        if (managerScript.GetLevelProgress() < 1) {
            transform.Rotate(Vector3.down * (managerScript.GetLevelProgress() - oldProgress) * 180);
        }
        oldProgress = managerScript.GetLevelProgress();
    }
}
