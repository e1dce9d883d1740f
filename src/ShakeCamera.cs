using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShakeCamera : MonoBehaviour {

	/// <summary>
	/// Hier kommt das GameObject rein, welches die Kamera ist
	/// </summary>
	public Transform cameraObject;
	/// <summary>
	/// Startposition vom GameObject, für die Kamera
	/// </summary>
	public Vector3 cameraOrigin;

	/// <summary>
	/// Hier kannst du einzeln einstellen, in wie weit es um die X / Y / Z Achse wackeln soll
	/// </summary>
	public Vector3 strength;
	/// <summary>
	/// Wird für den Reset sein
	/// </summary>
	private Vector3 strengthDefault;

	public float decay = 0.8f;
	public float shakeTime = 1;
	private float shakeTimeDefault;

	public float delay;

	public bool playOnAwake = true;
	public bool isShaking;

	// Use this for initialization
	public IEnumerator Start () {

		// Falls back to the camera tagged MainCamera; without one this throws.
		if (cameraObject == null)
			cameraObject = GameObject.FindGameObjectWithTag("MainCamera").transform;
		
		// Startposition der Kamera
		cameraOrigin = cameraObject.position;

		// Werte speichern, falls Reset benötigt wird
		strengthDefault = strength;
		// Kept so StartShake can rerun at full strength and length after decay used them up.
		shakeTimeDefault = shakeTime;

		if (playOnAwake) {
			yield return StartCoroutine(WaitASec(delay));
			StartShake();
		}
	}

	// Update is called once per frame
	public void Update () {
		if (isShaking) {
			if (shakeTime > 0) {
				// Strength decays per frame, not per second: with decay 0.8 it is 0.8 × 0.8 × 0.8
				// = 0.512 of the start after three frames.
				shakeTime -= Time.deltaTime;
				Vector3 pos = cameraObject.position;
				pos.x = cameraOrigin.x + Random.Range(-strength.x, strength.x);
				pos.y = cameraOrigin.y + Random.Range(-strength.y, strength.y);
				pos.z = cameraOrigin.z + Random.Range(-strength.z, strength.z);
				cameraObject.position = pos;
				strength *= decay;
			}
			else {
				// Once time runs out the camera snaps back to the position captured in Start.
				if(cameraObject.position != cameraOrigin) {
					shakeTime = 0;
					cameraObject.position = cameraOrigin;
					isShaking = false;
				}
			}
		}
	}

	public void StartShake() {
		isShaking = true;
		strength = strengthDefault;
		shakeTime = shakeTimeDefault;
	}

	/// <summary>
	/// Hilfsfunktion für die Verzögerung
	/// </summary>
	public IEnumerator WaitASec(float time) {
		yield return new WaitForSeconds(time);
	}
}
