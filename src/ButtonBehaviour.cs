/*
 * Decides whether a note passing a button is being held and lets other scripts poll that button.
 * While a collider stays in the trigger, OnTriggerStay records its note and checks the z gap
 * against captureRange. It then raycasts every touch, calling the note's Capture with Begin for
 * each hit on the touch collider and End otherwise. ButtonInput repeats the raycast without a
 * note, while the other queries read the note last recorded. Start must run first, since the
 * raycasts use the camera and child it caches.
 */
using UnityEngine;

public class ButtonBehaviour : MonoBehaviour {
    //Note capture range
    public float captureRange;

    //Objects
    private Transform noteTransform;
    public NoteBehaviour noteBehaviour;
    private Camera mainCamera;
    private GameObject cameraObject;
    //Collider for input
    private Transform colliderTouchChild;

    //Rates of touch
    private int touchCount;


    // Use this for initialization
    void Start () {
        cameraObject= GameObject.FindGameObjectWithTag("MainCamera");
        mainCamera = cameraObject.GetComponent<Camera>();
        // The second child (index 1) holds the collider that touches must hit, so the button needs
        // at least two children.
        colliderTouchChild=transform.GetChild(1);


    }
	
    // Update is called once per frame
    void Update () {
        
    }

    //when a note is within the collider
    void OnTriggerStay(Collider other)
    {
        noteTransform = other.transform;
        // The note script is looked up on the collider or its parents, so the trigger can be hit
        // by a child collider of the note.
        noteBehaviour = noteTransform.GetComponentInParent<NoteBehaviour>();

        //Number of touches
        touchCount = 0;

        //if the note is in capture range
        if (Mathf.Abs(transform.position.z - noteTransform.position.z) <= captureRange)
        {
            for(int i=0;i<Input.touchCount;i++) 
            {
                Touch touch = Input.GetTouch(i);
                Ray ray = mainCamera.ScreenPointToRay(touch.position);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform == colliderTouchChild)
                    {
                        touchCount++;
                        // Called once per matching touch, so two fingers on the button send Begin
                        // twice in the same step.
                        noteBehaviour.Capture("Begin");
                    }
                }
            }
        }

        //if there is no touch detected
        if (touchCount == 0)
        {
            // Also reached when the note is outside captureRange, so a note too far away is told
            // End even while the button is touched.
            noteBehaviour.Capture("End");
        }
        
    }
    public bool NoteInTheButtonCollider(float rangeMin,float rangeMax)
    {
        bool returnValue = false;
        if (noteBehaviour != null)
        {
            float noteZPos = noteBehaviour.transform.position.z;
            float buttonZPos = transform.position.z;
            // Bounds are offsets from the button and exclusive: with rangeMin -0.1, rangeMax 0.2
            // and the button at z 5, a note counts only for z strictly between 4.9 and 5.2.
            if (noteZPos < rangeMax + buttonZPos && noteZPos > rangeMin + buttonZPos)//Are note and the button range true
            {
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }
        }
        else if(noteBehaviour==null)
        {
            returnValue = false;
        }

        return returnValue;
    }

    public bool ButtonInput()
    {
        bool returnValue = false;
        touchCount = 0;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = mainCamera.ScreenPointToRay(touch.position);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform == colliderTouchChild)
                {
                    returnValue = true;
                    touchCount++;
                }
            }
        }
        if (touchCount == 0)
        {
            returnValue = false;
        }

        return returnValue;
    }
    public bool Captured()
    {
        bool returnValue=false;
        if (noteBehaviour != null)
        {
            if (noteBehaviour.isBeingCaptured == true)
            {
                returnValue = true;
            }
            else if (noteBehaviour.isBeingCaptured == false)
            {
                returnValue = false;
            }
        }
        else if (noteBehaviour == null)
        {
            returnValue = false;
        }
        return returnValue;
    }
    public int MaxCapturedSize()
    {
        if (noteBehaviour != null)
        {
            // Mathf.Round sends halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
            int returnValue = (int)Mathf.Round(noteBehaviour.CapturedSize());
            return returnValue;
        }
        return 0;
    }
}
