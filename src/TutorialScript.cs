/*
 * Runs one-time tutorials, checked every frame by a coroutine. In the Menu scene, once the first
 * child of the levels canvas is active, it shows a hint panel (child 16) for three seconds the
 * first time, then keeps it hidden. In the Game scene, the first time only, it steps a message
 * panel under the camera through timed texts and a highlight child. Each tutorial stores a
 * PlayerPrefs flag when it finishes, so later runs only keep its panel hidden.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialScript : MonoBehaviour {
    void Start() {
        StartCoroutine(Tutorial());
    }
    IEnumerator Tutorial() {
        while (true) {
            if (SceneManager.GetActiveScene().name == "Menu" && GameObject.FindGameObjectWithTag("CanvasOfLevels").transform.GetChild(0).gameObject.activeSelf == true) {
                // The flag is written only after the wait, so if the coroutine stops during the
                // wait, the flag stays 0 and the hint comes back.
                if (PlayerPrefs.GetInt("TutSongsMenu", 0) == 0) {
                    GameObject.FindGameObjectWithTag("CanvasOfLevels").transform.GetChild(0).transform.GetChild(16).gameObject.SetActive(true);
                    yield return new WaitForSeconds(3f);
                    PlayerPrefs.SetInt("TutSongsMenu", 1);
                    GameObject.FindGameObjectWithTag("CanvasOfLevels").transform.GetChild(0).transform.GetChild(16).gameObject.SetActive(false);
                }
                // This also runs in the same pass right after the flag is set, and from then on it
                // hides the hint every frame.
                if (PlayerPrefs.GetInt("TutSongsMenu", 0) == 1) {
                    GameObject.FindGameObjectWithTag("CanvasOfLevels").transform.GetChild(0).transform.GetChild(16).gameObject.SetActive(false);
                }
            }
            if (SceneManager.GetActiveScene().name == "Game") {
                if (PlayerPrefs.GetInt("TutGameScene", 0) == 0) {
                    // Child 0 of the panel is hidden first and shown again only for the dragging
                    // message, where it stays for five seconds.
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).transform.GetChild(0).gameObject.SetActive(false);

                    // The whole sequence takes 2 + 3 + 3 + 5 + 7 = 20 seconds before the flag is
                    // stored.
                    yield return new WaitForSeconds(2f);

                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).gameObject.SetActive(true);
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).transform.GetChild(1).GetComponent<Text>().text = "The notes are on their way, they are approaching here";

                    yield return new WaitForSeconds(3f);
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).transform.GetChild(1).GetComponent<Text>().text = "You should capture them by pressing the corresponding button";

                    yield return new WaitForSeconds(3f);
    
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).transform.GetChild(1).GetComponent<Text>().text = "And, you can keep capturing the notes by just dragging your fingertip on the notes ";
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).transform.GetChild(0).gameObject.SetActive(true);
                    yield return new WaitForSeconds(5f);
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).transform.GetChild(0).gameObject.SetActive(false);

                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).transform.GetChild(1).GetComponent<Text>().text = "Be aware that this is only the practice mode, you can easily change it on the settings and start playing the real mode of Violin Hero";
                    yield return new WaitForSeconds(7f);
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).gameObject.SetActive(false);

                    PlayerPrefs.SetInt("TutGameScene", 1);
                }
                if (PlayerPrefs.GetInt("TutGameScene", 0) == 1) {
                    GameObject.FindGameObjectWithTag("MainCamera").transform.GetChild(0).transform.GetChild(8).gameObject.SetActive(false);
                }
            }
            yield return null;
        }
    }
}
