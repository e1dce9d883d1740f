/*
 * Destroys the object after removeAfterTime seconds, playing an optional clip at the end and
 * spawning an optional effect at its position just before removal.
 */
using UnityEngine;
using System.Collections;

public class RemoveAfterTime : MonoBehaviour
{
    
    [Tooltip("How many seconds to wait before removing this object")]
    public float removeAfterTime = 10;

    [Tooltip("The animation that is played before the object is removed")]
    public AnimationClip removeAnimation;

    [Tooltip("The effect that is created at the location of this object when it is removed")]
    public Transform removeEffect;

	void Start () {
		
		if(removeAnimation){
			if(GetComponent<Animation>().GetClip(removeAnimation.name) == null){
				GetComponent<Animation>().AddClip(removeAnimation, removeAnimation.name);
			}

			if (removeAnimation) {
				// The clip's length comes out of the wait so removal still lands at
				// removeAfterTime: 10 seconds with a 2-second clip waits 8, then plays 2.
				removeAfterTime -= removeAnimation.length;
			}
		}

		StartCoroutine (RemoveObject (removeAfterTime));
	}

	IEnumerator RemoveObject(float delay){
        yield return new WaitForSeconds (delay);
        
        if (removeAnimation) {
			GetComponent<Animation>().Play(removeAnimation.name);
			yield return new WaitForSeconds(removeAnimation.length);
		}

		if (removeEffect) {
			Instantiate(removeEffect, transform.position, Quaternion.identity);
		}

		Destroy (gameObject);
	}
}
