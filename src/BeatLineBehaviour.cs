using UnityEngine;

public class BeatLineBehaviour : MonoBehaviour {
    
    //GameObjects
    private GameObject mainCamera;
    public float destroyLimitBehindButtons=-0.5f;

	// Use this for initialization
	void Start () {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        
	}
	
	// Update is called once per frame
	void Update () {

        if (this.transform.position.z-mainCamera.transform.position.z+mainCamera.GetComponent<CameraMovement>().backOffset <= destroyLimitBehindButtons)
        {
            Destroy(this.gameObject);
        }
	}
}
