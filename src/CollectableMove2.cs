using UnityEngine;

/// <summary>
/// Swings the parent sideways between random edge paths with LeanTween, while Update lifts this
/// object itself.
/// </summary>
public class CollectableMove2 : MonoBehaviour
{

	public float speedStartBonus = 0.1f;
	public float speedStartBonusStep = 0.05f;
	private float bonusSpeed;
	public float BonusDampeningMin = 0.05f;
	public float BonusDampeningMax = 0.15f;
	public float RaiseDampening = 0.01f;

	public float speedStartMin = 1f; // speedStart wird zufällig bestimmt (Richtungsstart der Objekte)
	public float speedStartMax = 4f; // speedStart wird zufällig bestimmt (Richtungsstart der Objekte)
	public float speedStartMinLimit = 0.6f;
	public float speedStartMaxLimit = 0.6f;
	public float speedStep = 0.01f;
	public float moveUp = 0.5f; // das gleiche bei y: wie schnell sie nach oben steigen. 
	public float moveUpStep = 0.1f;
	public float moveUpLimit = 3f;


	private float speedStart = 1f; // beim Richtungswechsel
	private float speedCurrent = 1f; // danach

	public float xMaxLeft = -6.55f; // Wie weit die Objekte am Rand laufen
	public float xMaxRight = 6.55f; // Wie weit die Objekte am Rand laufen
	public float xMinLeft;
	public float xMinRight;
	public bool xLeftEqualsRight = false; // dass rechts und links im gleichen Abstand sind
	private float pathLeftCurrent = 1f;
	private float pathRightCurrent = 1f; 

	public float spawnLeft = 3f; // Start Higher than ScreenMax so it won't pop into view
	public float spawnRight = -3f; // Start Higher than ScreenMax so it won't pop into view


	public float yMin = 2f;
	public float yMax = -2f;
	private float heightCurrent = 1f;

	private float speedMod = 1f;

	public LeanTweenType easingXStart = LeanTweenType.easeInOutSine;
	public LeanTweenType easingXLeft = LeanTweenType.easeInOutSine;
	public LeanTweenType easingXRight = LeanTweenType.easeInOutSine;

	private bool MovementStopped = false;
	private Vector3 topLeft;
	private Vector3 topRight;

	private GameControl gameControl;

	private float movetarget;
	private LTDescr initTween;
	private float bonusDampening;


	void Start ()
	{
		if (gameControl == null)
			gameControl = (GameControl)FindObjectOfType (typeof(GameControl));
		
		topLeft = Camera.main.ViewportToWorldPoint (new Vector3 (0, 1, 0));
		topRight = Camera.main.ViewportToWorldPoint (new Vector3 (1, 1, 0));

		float targetaspect = AppControl.i.desiredWidth / AppControl.i.desiredHeight;
		float windowaspect = (float)Mathf.Min (966, Screen.width) / (float)Screen.height;

		float scaleheight = windowaspect / targetaspect;
		// Tween times are multiplied by speedMod, so a narrower window gives slower swings: target
		// 0.5625 and window 0.5 give scaleheight 0.889 and speedMod 1.11. Width counts up to 966
		// pixels.
		speedMod = speedMod + (1 - scaleheight);

	}

	// set up the parameters of the path and position of the food
	public void InitMovement ()
	{
		// speedStart is a tween duration, so smaller values mean faster swings.
		speedStart = Random.Range (speedStartMin, speedStartMax);
		bonusSpeed = speedStartBonus;
		speedCurrent = speedStart;

		// left && right Objekte bewegen sich immer so, dass sie am Rand entlanglaufen (am oberen TopLeft() bzw. TopRight())
		pathLeftCurrent = Mathf.Max(-4.8f + xMaxLeft, Random.Range(topLeft.x + xMinLeft, topLeft.x + xMaxLeft));
		if (xLeftEqualsRight) {
			// Mirrors the left path around x = 0.
			pathRightCurrent = pathLeftCurrent * -1f;
		} else {
			pathRightCurrent = Mathf.Min(4.8f + xMaxRight, Random.Range(topRight.x - xMinRight, topRight.x - xMaxRight));
		}

		heightCurrent = Random.Range (yMin, yMax);


		// Seite auswählen, zu der das Objekt zuerst verschoben wird (immer unsichtbar außerhalb des Rands)
		if (Random.Range (0, 100) <= 50) {
			movetarget = pathRightCurrent;
			transform.parent.position = new Vector3 (topLeft.x - spawnLeft, heightCurrent, 0);
		} else {
			movetarget = pathLeftCurrent;
			transform.parent.position = new Vector3 (topRight.x + spawnRight, heightCurrent, 0);
		}

		// Start bonusDampening
		bonusDampening = Random.Range (BonusDampeningMin, BonusDampeningMax);


		// Bewegung zur Seite starten
		initTween = LeanTween.moveX (gameObject.transform.parent.gameObject, movetarget, bonusSpeed*speedMod)
			.setEase (easingXStart)
			.setOnComplete (spawnFinished)
			.setOnUpdate (UpdateStartSpeed);
	}

	/// <summary>
	/// Runs every tween frame and grows the duration by a growing step, capped at speedStart. With
	/// bonus 0.1, dampening 0.1 and raise 0.01, the duration goes 0.2, 0.31, 0.43.
	/// </summary>
	private void UpdateStartSpeed(float val){
		bonusSpeed = bonusSpeed + bonusDampening;
		bonusDampening = bonusDampening + RaiseDampening;
		if (initTween != null) {
			initTween.setTime(Mathf.Min(speedStart, bonusSpeed));
		}
	}

	// draw the food on the new location
	void Update ()
	{
		if (!MovementStopped) {						// stoppt die Bewegung nach oben
			// Only this object rises; the parent carries the sideways motion.
			transform.Translate (new Vector3 (0,  moveUp * Time.deltaTime, 0));				// jedes Objekt wird nach oben bewegt
		} 
	}


	public void StopMovement(){
		MovementStopped = true;
		// StartMovement resumes only the rise; the cancelled side tween is not restarted.
		LeanTween.cancel(gameObject.transform.parent.gameObject);
	}

	public void StartMovement(){
		MovementStopped = false;
	}

	/// <summary>
	/// The default multi of 0 changes nothing. Shorter durations mean faster swings, floored at the
	/// limits; the rise speed is capped at moveUpLimit.
	/// </summary>
	public void RaiseSpeed(float multi = 0){

		speedStartMin = Mathf.Max (speedStartMinLimit, speedStartMin - speedStep * multi);
		speedStartMax = Mathf.Max (speedStartMaxLimit, speedStartMax - speedStep * multi);
		speedStartBonus = Mathf.Max (0, speedStartBonus - speedStartBonusStep * multi);

		moveUp = Mathf.Min (moveUpLimit, moveUp + moveUpStep * multi);
	

	}


	// bewegt das Objekt zur neuen Zielposition
	void spawnFinished ()
	{

		// stop spawning and start walking at it's current speed
		if (!GetComponent<Collectable> ().IsSpawning) {
			return;
		}


		GetComponent<Collectable> ().IsSpawning = false;
		moveX();
	}


	// Seite wechseln
	private void moveX() {

		LeanTweenType easing;

		// Seite auswählen, zu der das Objekt zuerst verschoben wird (immer unsichtbar außerhalb des Rands)
		if (gameObject.transform.parent.position.x < 0) {
			movetarget = pathRightCurrent;
			easing = easingXRight;
		} else {
			movetarget = pathLeftCurrent;
			easing = easingXLeft;
		}

		LeanTween.moveX (gameObject.transform.parent.gameObject, movetarget, speedCurrent * speedMod)
			.setEase (easing)
			.setOnComplete (moveX);

	}


}
