/*
 * Destroys its own object after a delay chosen by the object's tag, running once as a coroutine
 * started from Start; each tag has its own inspector-set delay.
 */
using UnityEngine;
using System.Collections;

public class AnimObjectBehaviour : MonoBehaviour {

    public float destroyDelayRipple = 1.5f;
    public float destroyDelayTooEarly = 0.3f;
    public float destroyDelayMissed = 0.3f;

	// Use this for initialization
	void Start () {
        StartCoroutine(DestroyProcedure());	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator DestroyProcedure()
    {
        // Tags are checked in turn; an object whose tag matches none of the three is never
        // destroyed by this coroutine.
        if (transform.tag == "touchEffectAnimObject")
        {
            yield return new WaitForSeconds(destroyDelayRipple);
            Destroy(this.gameObject);
        }

        if (transform.tag == "tooEarlyAnimObject")
        {
            yield return new WaitForSeconds(destroyDelayTooEarly);
            Destroy(this.gameObject);
        }

        if (transform.tag == "missedAnimObject")
        {
            yield return new WaitForSeconds(destroyDelayMissed);
            Destroy(this.gameObject);
        }
    }
}
