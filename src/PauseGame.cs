/*
 * Pauses by setting timeScale to zero and restores the last nonzero scale on Resume, so repeated
 * pauses don't lose it.
 */
using UnityEngine;

public class PauseGame : MonoBehaviour
{
	internal float prevTimeScale = 1;

    [Tooltip("Should we pause on start?")]
	public bool pauseOnStart = true;

	void Start(){
		if(pauseOnStart){
			Pause();
		}
	}

	public void Pause(){
		if (Time.timeScale != 0) {
			prevTimeScale = Time.timeScale;
		}
		Time.timeScale = 0;
	}

	public void Resume(){
		Time.timeScale = prevTimeScale;
	}
}
