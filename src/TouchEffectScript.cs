/*
 * Shows touch feedback. For each touch that begins and whose ray hits a ground plane just below Y
 * = 0, it spawns a touch effect at the hit point unless the touch is in the bottom band of the
 * screen. For such touches it also spawns a too-early effect when the manager reports a range
 * failure. Separately from touches, it spawns a missed effect whenever the manager reports a game
 * failure.
 */
using UnityEngine;

public class TouchEffectScript : MonoBehaviour {
    public GameObject touchAnimObject;
    public ManagerScript managerScript;
    public float effectLimitScale = 0.22f; 
    public GameObject tooEarlyAnimObject;
    public GameObject missedAnimObject;
    
    public GameObject mainCamera;

    private Quaternion touchAnimObjectRotation;

    private Transform markerObject;
    private Plane groundPlane;
    private Touch touch;

    void Start() {
        groundPlane = new Plane(new Vector3(0, 1, 0), new Vector3(0, -0.01f, 0));
        touchAnimObjectRotation = touchAnimObject.transform.rotation;
    }

    void Update() {
        for (int i = 0; i < Input.touchCount; i++) {
            touch = Input.GetTouch(i);

            Ray cameraRay = Camera.main.ScreenPointToRay(touch.position);
                
            float groundDistance;
            if (groundPlane.Raycast(cameraRay, out groundDistance))
            {

                if (touch.phase == TouchPhase.Began) {
                    // Screen y counts from the bottom, so with 0.22 on a 1000-pixel screen,
                    // touches at 220 pixels or lower get no effect.
                    if (touch.position.y > Screen.height * effectLimitScale) {
                        Instantiate(touchAnimObject, cameraRay.GetPoint(groundDistance), touchAnimObjectRotation);
                    }
                    // The tag lookup blocks a new too-early effect while an object with that tag
                    // still exists.
                    if (managerScript.Missed("Range_Failed") == true && GameObject.FindGameObjectWithTag("tooEarlyAnimObject") == null) {
                        Instantiate(tooEarlyAnimObject, mainCamera.transform.position + new Vector3(cameraRay.GetPoint(groundDistance).x, -0.46f, 0.74f), tooEarlyAnimObject.transform.rotation);
                    }
                }

            }

        }
        // The same tag check applies here, stopping a new missed effect while one is present.
        if (managerScript.Missed("Game_Failed") == true && GameObject.FindGameObjectWithTag("missedAnimObject") == null) {
            Instantiate(missedAnimObject, mainCamera.transform.position + new Vector3(0f, -0.22f, 0.74f), missedAnimObject.transform.rotation);
        }
    }
}
