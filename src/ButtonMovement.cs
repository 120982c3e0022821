using UnityEngine;

public class ButtonMovement : MonoBehaviour {

    //Behaviours
 
    public ButtonBehaviour buttunBehaviour;



    private int tempo;

    //Scripts
    private SpawnerScript spawnerScript;

    //Objects
    private GameObject spawnerObject;

    void Start () {
        //Finding the objects
        //Taking the scripts of the objects
        spawnerObject = GameObject.FindGameObjectWithTag("Spawner");
        spawnerScript = spawnerObject.GetComponent<SpawnerScript>();
        //Getting the tempo artificially
        tempo = spawnerScript.tempo;
    }
	

	void LateUpdate () {

        //When touches
        if (buttunBehaviour.ButtonInput() == true)
        {
            transform.Rotate(Vector3.forward*360f / (60f/tempo) * Time.deltaTime);

        }
        
	}
}
