/*
 * Handles a song button on the menu. Pressing it plays a click sound and asks the persistent
 * manager to play the song whose index matches this object's "Song_N" tag. It also decides whether
 * the loading image should appear. A coroutine started on Start checks that flag every frame; when
 * the flag is set, it shows the image for six seconds, then hides it and clears the flag.
 */
using UnityEngine;
using System.Collections;

public class SongButtonsOnTheMenu : MonoBehaviour {
    private Manager_NotDestroyed manager_ND;
    public GameObject audioSourceObject;
    public GameObject loadingImage;

    void Start() {
        manager_ND = GameObject.FindGameObjectWithTag("Manager_ND").GetComponent<Manager_NotDestroyed>();
        StartCoroutine(LoadingLoadImage());
    }

    private bool loadImage;
    public void SongButtonBehaviour () {
        int levelNumberOfSong = 0;
        audioSourceObject.GetComponent<AudioSource>().Play();
        for (int i = 0; i < manager_ND.songNames.Length; i++) {
            if (this.tag == "Song_" + (i + 1).ToString()) {
                manager_ND.PlayTheSong(i);
                levelNumberOfSong = i + 1;
            }
        }
        // Songs 1 to 5 always set the flag, and so does a tag that matches no song, which leaves
        // the number at 0. Higher songs set it only when their stored cost is above zero.
        if (levelNumberOfSong <= 5) {
            loadImage = true;
        }
        else {
            if (levelNumberOfSong > 5) {
                float costOfLevel = PlayerPrefs.GetFloat("CostOfLevel_" + levelNumberOfSong.ToString(), 0);

                if (costOfLevel > 0) {
                    loadImage = true;
                }
                else {
                    if (costOfLevel == 0) {
                        loadImage = false;
                    }
                }
            }
        }

    }

    IEnumerator LoadingLoadImage() {
        while (true) {
            if (loadImage == true) {
                Debug.Log("Worked");
                loadingImage.SetActive(true);
                yield return new WaitForSeconds(6f);
                loadImage = false;
                loadingImage.SetActive(false);
            }
            yield return null;
        }
    }

}
