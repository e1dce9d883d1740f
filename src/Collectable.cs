/*
 * Drives one collectable object: Start finds the GameControl, may pick a random sweet sprite, and
 * indexes the meshes in Resources/Meshes by name. Its first collision with the player, a "Block"
 * or a "Stachel" marks it picked up and passes the offset from the contact point to
 * GameControl.ChangeScore. Touching "TopBorder" before that runs PlayDestroy, which hides it, may
 * spawn a destroy effect, waits, sends GameOver and then removes it. The public PlayPickup spawns
 * a normal or perfect-hit effect, counts timed missions, and then either fades the Sweet child or
 * hides every renderer before destroying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Collectable : MonoBehaviour {

	public CollectableType collectableType;
	public Transform pickupEffect;
	public List<PickupEffect> pickupEffectPerfect = new List<PickupEffect>();
	public Transform destroyEffect;
	public GameObject Sprite;
	public GameObject Sweet; //picked so ill show up above
	public List<Sprite> SweetSprites;
	public float SweetFadeSpeed = 0.6f;
	public float perfectMin = -0.1f;
	public float perfectMax = 0.1f;
	public float pointsMin = 1;
	public float pointsMax = 1;
	public float pointsPerfectMin = 1;
	public float pointsPerfectMax = 1;

	public enum CollectableType  { normal, hard, sweet, geschenk };

	private string touchTargetTag = "Player";
	
	public bool IsPickedUp {
		get {
			return isPickedUp;
		}
	}
	
	private GameControl gameControl;
	/// <summary>
	/// Set true only by the first qualifying collision and never cleared here, so later border
	/// contacts and collisions are ignored.
	/// </summary>
	private bool isPickedUp = false;
	private bool isSpawning = true;
	public bool IsSpawning {
		get {
			return isSpawning;
		}
		
		set {
			isSpawning = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		if (gameControl == null)
			gameControl = (GameControl)FindObjectOfType (typeof(GameControl));
		// A sprite is picked only for the sweet type when Sweet is set and the list is not empty;
		// the integer Random.Range excludes its upper bound, so the index stays within 0..Count-1.
		if (collectableType == CollectableType.sweet && Sweet && SweetSprites.Count > 0)
			Sweet.GetComponent<SpriteRenderer>().sprite = SweetSprites[Random.Range(0, SweetSprites.Count)];

		LoadMeshes ();
	}
	
	IEnumerator DestroyAfterWait(float delay) {
		yield return new WaitForSeconds(delay);
		// When the collectable sits under a parent, the whole parent hierarchy is removed;
		// otherwise only this object is.
		if(gameObject.transform.parent != null)
			Destroy(gameObject.transform.parent.gameObject);
		else
			Destroy(gameObject);
	}

	Dictionary<string, Mesh> meshes;
	private void LoadMeshes()
	{
		// Meshes are keyed by asset name, so two meshes with the same name make Add throw.
		meshes = new Dictionary<string, Mesh>();
		var myAssets = Resources.LoadAll("Meshes");
		for (int i=0; i <= myAssets.Length-1; i++) {
			if(myAssets[i] is Mesh)
			{
				Mesh m = (Mesh)myAssets[i];
				meshes.Add(m.name, m);
			}
		}
	}
	
	IEnumerator RemoveCollisionAfterWait(float delay) {
		yield return new WaitForSeconds(delay);
		
		// The collider is turned off a short time after pickup, while the Sweet fade is still
		// running.
		GetComponent<CircleCollider2D> ().enabled = false;
	}

	public void PlayDestroy()
	{
		// Stopping movement, disabling the collider and hiding the child renderers leaves the
		// object in place, so its coroutines can still send GameOver afterwards.
		this.GetComponent<CollectableMove2>().StopMovement();
		CircleCollider2D col = this.GetComponent<CircleCollider2D>();
		col.enabled = false;
		Renderer[] rs = this.GetComponentsInChildren<Renderer>();
		for (int i = 0; i <= rs.Length-1; i++) {
			rs[i].enabled = false;
		}
		if(destroyEffect)
		{
			Transform effect = Instantiate(destroyEffect, transform.position, Quaternion.identity);
			RemoveAfterTime removeAfterTime = effect.GetComponent<RemoveAfterTime>();
			// GameOver is delayed by the effect's own lifetime, so it is sent once the effect has
			// finished; with no RemoveAfterTime or no destroyEffect, the delay is zero.
			if(removeAfterTime)
				StartCoroutine("SendGameOver", removeAfterTime.removeAfterTime);
			else
				StartCoroutine("SendGameOver", 0);
		}
		else
			StartCoroutine("SendGameOver",0);
		
	}

	public void DestroyMe()
	{
		// Also used as the LeanTween completion callback when the Sweet fade ends.
		StartCoroutine("DestroyAfterWait", 0.01f);
	}

	IEnumerator SendGameOver(float delay)
	{
		yield return new WaitForSeconds(delay);

		if(gameControl)
			gameControl.SendMessage ("GameOver");

		// The object, or its parent, is destroyed 0.15 seconds after GameOver is sent.
		StartCoroutine ("DestroyAfterWait", 0.15f);
	}

	public void PlayPickup(bool perfectHit = false)
	{
		// Only CollectInSeconds missions count, and only while CountSeconds is below Val1; for
		// example, with Val1 10 a pickup at 9.5 counts and one at 10 does not.
		if(gameControl.CurrentMission.mission.Tag == OMission.MissionTag.CollectInSeconds)
		{
			if(gameControl.CountSeconds < gameControl.CurrentMission.mission.Val1)
			{
				gameControl.CountCollects ++;
				MissionModel.i.UpdateCurrentMission(gameControl.CurrentMission.mission.Tag, 1, gameControl.PObj.id, gameControl.PObj.CurrentMode);
			}
		}

		if (!perfectHit && pickupEffect) {
			try
			{
				Transform effect = Instantiate(pickupEffect, transform.position, Quaternion.identity);

				if(Sweet || collectableType == CollectableType.hard)
				{
					//Zahl Effekt
					if(meshes.ContainsKey("Num" + gameControl.AddPoints + "TextMesh"))
					{
						// The mesh name comes from the current points; for example, AddPoints 3
						// looks up "Num3TextMesh", and it is used only if LoadMeshes found it.
						Transform point = effect.Find("Point");
						if(point)
							point.GetComponentInChildren<ParticleSystem>().GetComponent<ParticleSystemRenderer>().mesh = meshes["Num" + gameControl.AddPoints + "TextMesh"];
					}
				}
			}
			catch(System.NullReferenceException ex)
			{
				// A null reference during effect setup is reported, and the pickup still goes on
				// to stop and hide the object.
				AppControl.i.SendError("Collectable PlayPickup " + ex.StackTrace.ToString());
			}
		}
		else if(perfectHit && pickupEffectPerfect.Count > 0)
		{
			// PerfectHitCount selects an entry by Value only while it is below the list length;
			// for example, with 3 entries and a count of 5, the entry with Value -1 is used. Only
			// the first match is spawned, and nothing is spawned if none matches.
			int pValue = -1;
			if(gameControl.PerfectHitCount < pickupEffectPerfect.Count)
				pValue = gameControl.PerfectHitCount;

			for (int i=0; i <= pickupEffectPerfect.Count-1; i++) {
				if(pickupEffectPerfect[i].Value == pValue)
				{
					Transform effect = Instantiate(pickupEffectPerfect[i].Effect, transform.position, Quaternion.identity);

					if(pickupEffectPerfect[i].Settings.Length > 0)
					{
						for (int s=0; s <= pickupEffectPerfect[i].Settings.Length-1; s++) {
							// Each setting finds its child in the spawned instance by the name of
							// the configured particle system.
							Transform sys = effect.Find(pickupEffectPerfect[i].Settings[s].System.name);
							if(sys)
								sys.GetComponent<ParticleSystem>().startColor = pickupEffectPerfect[i].Settings[s].StartColor;
							else
							{
								if(AppControl.i.env == AppControl.Environment.dev)
									Debug.Log("OBJ NOT FOUND!!! " + pickupEffectPerfect[i].Settings[s].System.name);
							}
						}
					}

					if(!Sweet)
					{
						Transform points = effect.Find("Points");
						if(points)
							points.gameObject.SetActive(false);
					}

					break;
				}
			}
		}
		
		GetComponent<CollectableMove2>().StopMovement();
		
		// Sweet path: the main sprite is hidden while Sweet fades to alpha 0, grows to scale 2 and
		// rises 1.35 units over SweetFadeSpeed; moveX to the current x keeps the same ease on a
		// fixed horizontal position.
		if (Sprite && Sweet) {
			Sprite.GetComponent<Renderer>().enabled = false;
			
			LeanTween.alpha(Sweet, 0F, SweetFadeSpeed).setOnComplete(DestroyMe);
			LeanTween.scale(Sweet, new Vector2(2,2), SweetFadeSpeed);
			
			LeanTween.moveY(Sweet, Sweet.transform.position.y + 1.35f, SweetFadeSpeed).setEase(LeanTweenType.easeOutExpo);
			LeanTween.moveX(Sweet, Sweet.transform.position.x, SweetFadeSpeed).setEase(LeanTweenType.easeOutExpo);
			
			StartCoroutine("RemoveCollisionAfterWait", 0.15f);
		} else {
			// Without both Sprite and Sweet, every child renderer is hidden and the object is
			// destroyed after 0.15 seconds.
			Renderer[] rs = this.GetComponentsInChildren<Renderer>();
			for (int i = 0; i <= rs.Length-1; i++) {
				rs[i].enabled = false;
			}
			
			StartCoroutine ("DestroyAfterWait", 0.15f);
		}
	}
	
	void OnTriggerEnter2D (Collider2D other)
	{
		// A border hit leads to PlayDestroy whether it arrives as a trigger or as a collision,
		// unless the object is already picked up.
		if (other.gameObject.tag == "TopBorder" && !isPickedUp)
		{
			PlayDestroy();
		}
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(!isPickedUp && coll.gameObject.tag == "TopBorder")
		{
			PlayDestroy();
		}
		else if(!isPickedUp && (coll.gameObject.tag == this.touchTargetTag || coll.gameObject.tag == "Block" || coll.gameObject.tag == "Stachel"))
		{
			isPickedUp = true;
			// The offset is the collectable's centre minus the first contact point; for example, a
			// centre at (0,2) and a contact at (0,1.5) give (0,0.5).
			Vector2 point = new Vector2(this.transform.position.x, this.transform.position.y) - coll.contacts[0].point;
			gameControl.ChangeScore(point);
		}
	}
	
}

/// <summary>
/// Serializable pair of a Hits value and a Scale, which defaults to 1.0.
/// </summary>
[System.Serializable]
public class CollectableScale {
	
	public float Hits;
	public float Scale = 1.0f;
	
}
