/*
 * Lights one flare per eight combo hits, up to the number of flares, turning the matching smoke
 * object off when a flare lights and back on when it goes out.
 */
using UnityEngine;

public class ComboLightsBehaviour : MonoBehaviour {

    public GameObject[] bonusFlareObjects;
    public GameObject[] bonusSmokeObjects;
    private int comboCount;
    private int comboStage;
    private int lastNumberOfLights;
    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void SetComboCount(int newCount)
    {
        comboCount = newCount;
        // Integer division: a count of 20 gives stage 2, capped at the flare count.
        comboStage = Mathf.Min(comboCount / 8, bonusFlareObjects.Length);
        ManageComboEffects();
    }
    private void ManageComboEffects()
    {
        if (comboStage > lastNumberOfLights)
        {
            // Slots change one index at a time from lastNumberOfLights, so the smoke array must be
            // at least as long as the flare array.
            while (comboStage > lastNumberOfLights)
            {
                bonusSmokeObjects[lastNumberOfLights].SetActive(false);
                bonusFlareObjects[lastNumberOfLights++].SetActive(true);
            }
        }
        else if (comboStage < lastNumberOfLights)
        {
            while (comboStage < lastNumberOfLights)
            {
                bonusFlareObjects[--lastNumberOfLights].SetActive(false);
                bonusSmokeObjects[lastNumberOfLights ].SetActive(true);
            }
        }
    }
}
