/*
 * Drives one note on the track. It finds the camera, game manager and button objects by tag, and
 * it switches the head and tail to the second material once the button passes the note. While the
 * note is captured, each physics step moves it along z and shrinks its tail. Capture("Begin")
 * applies the first material and starts this, and "End" stops it. The note destroys itself when
 * its tail reaches tailShortnessLimit or when it falls behind the camera past
 * destroyLimitBehindButtons. CapturedSize reports how much tail has been consumed.
 */
using UnityEngine;

public class NoteBehaviour : MonoBehaviour {
    private string materialName;
    public UnityEngine.Material[] materialsToSwitch;
    private ManagerScript managerScript;
    private GameObject mainCamera;
    private Renderer headRenderer;
    private Renderer tailRenderer;
    private Transform noteTail;
    private Transform noteHead;
    private CameraMovement cameraMovement;
    public bool isBeingCaptured;
    private GameObject buttonBehaviour;
    private float firstSizeOfTail;
    public float destroyLimitBehindButtons = -1f;
    public float tailShortnessLimit = 0.8f;

    void Start() {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        managerScript = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ManagerScript>();
        buttonBehaviour = GameObject.FindGameObjectWithTag("Button");
        cameraMovement = mainCamera.GetComponent<CameraMovement>();

        noteTail = transform.FindChild("Note_tail");
        tailRenderer = noteTail.GetComponent<Renderer>();
        noteHead = transform.FindChild("Note_head");
        headRenderer = noteHead.GetComponent<Renderer>();

        isBeingCaptured = false;
        // Keeps the starting tail length so that CapturedSize can measure how much has been
        // consumed.
        firstSizeOfTail = noteTail.localScale.z;
    }
    void Update() {
        // The second material is applied once the button's z exceeds the note's z by at least
        // 0.045.
        if (buttonBehaviour.transform.position.z >= transform.position.z + 0.045f && headRenderer.sharedMaterial != materialsToSwitch[1]) {
            headRenderer.material = materialsToSwitch[1];
            tailRenderer.material = materialsToSwitch[1];
        }
    }

    void FixedUpdate() {
        if (isBeingCaptured) {
            transform.Translate(0, 0, cameraMovement.speed * Time.deltaTime);
            // The tail shrinks ten times faster than the note moves. With speed 2 and deltaTime
            // 0.02, the note moves 0.04 and the tail loses 0.4 of scale.
            noteTail.transform.localScale = noteTail.transform.localScale - new Vector3(0, 0, 10 * cameraMovement.speed * Time.deltaTime);

            if (noteTail.localScale.z <= tailShortnessLimit) {
                Destroy(gameObject);
            }
        }
        if (transform.position.z - mainCamera.transform.position.z + mainCamera.GetComponent<CameraMovement>().backOffset <= destroyLimitBehindButtons) {
            Destroy(gameObject);
        }
    }
    public void Capture(string state) {
        if (state == "Begin") {
            isBeingCaptured = true;
            headRenderer.material = materialsToSwitch[0];
            tailRenderer.material = materialsToSwitch[0];
        }
        else {
            if (state == "End") {
                isBeingCaptured = false;
            }
        }
    }
    public float CapturedSize() {
        // One is added to the consumed length, so a tail that started at 5 and is now 3 gives 3.
        float capturedSize = firstSizeOfTail - noteTail.localScale.z + 1;
        if (noteTail.gameObject == null) {
            capturedSize = firstSizeOfTail + 1;
        }
        return capturedSize;
    }
}
