using UnityEngine;

public class CameraMovement : MonoBehaviour {

    //Movement facts
    public float speed;//Fixed inevitable speed without considering the frames
    public float backOffset=0.6F;//Camera slightly more to behind

    //Button behaviours
    public ButtonBehaviour[] buttonBehaviour;

    //Objects in the game react their own part of the game as much as possible
    private GameObject spawner;
    private SpawnerScript spawnerScript;
    private GameObject buttons;

    private ManagerScript gameManager;

    private double deltaMusicTime;
    private double lastMusicTime;
    public bool stopped;
    private bool subStopped;//bool used for see all the buttons are not being clicked

	// Use this for initialization
	void Start () {

        gameManager= GameObject.FindGameObjectWithTag("GameManager").GetComponent<ManagerScript>();
        spawner = GameObject.FindGameObjectWithTag("Spawner");
        spawnerScript = spawner.GetComponent<SpawnerScript>();
        speed = 0.32f * spawnerScript.tempo / 60f;//Time management is always controlled by music
        lastMusicTime = AudioSettings.dspTime;

    }
	
	// Update is called once per frame
	void Update () {

        deltaMusicTime = AudioSettings.dspTime - lastMusicTime;
        lastMusicTime = AudioSettings.dspTime;

        if (PlayerPrefs.GetFloat("CoinMode") == 1)//Continuos camera
        {
            transform.Translate(0, 0, speed * (float)deltaMusicTime);
            
        }

        if (PlayerPrefs.GetFloat("CoinMode") == 0)//Listen button click.
        {
            if (buttonBehaviour[0].transform.position.z + 0.03f >= gameManager.ReadSpesificPositions(gameManager.count))
            {
                foreach (ButtonBehaviour button in buttonBehaviour)
                {
                    
                    if (button.ButtonInput())
                    {
                        transform.Translate(0, 0, speed * (float)deltaMusicTime);
                        
                        stopped = false;
                        subStopped = false;
                        break;
                    }
                    else
                    {
                        subStopped = true;
                    }

                }
                if (subStopped)
                {
                    transform.Translate(0, 0, 0);
                    stopped = true;
                }
            }
            else
            {
                transform.Translate(0, 0, speed * (float)deltaMusicTime);
                
                stopped = false;
            }
        }
        
    }
}
