/*
 * Drives a Rigidbody2D player. Update squashes and stretches the sprite's parent by vertical speed
 * and moves a shadow along x, while FixedUpdate damps velocity only when the player is not
 * airborne. Collision and trigger callbacks route by tag. Landing areas and blocks end a flight
 * through LandAreaReached, walls and collectables set flags for the current flight, and TopBorder
 * or Stachel contact either kills the player or, once a collectable is held, starts the
 * Streifschuss sequence. Die spawns an effect, hides the visuals and disables the collider, then
 * after the effect's lifetime sends GameOver to the shared GameControl and destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using TMPro;

public class Player : MonoBehaviour
{
    public Animator IdleAnimation;
    public Transform deathEffect;
    public Transform deathEffectStachel;
    public Transform pickupEffect;
    public Transform pickupEffectPerfect;
    public Transform spawnEffect;
    public Transform bounceEffect;
    public Transform StreifEffectStart;
    public Transform StreifEffectEnd;
    public Transform shadow;
    public Transform sprite;
    public AudioClip soundJump;
    public bool isJumping;

    public float jumpPower = 10;
    public float jumpPowerStep = 0.1F;

    public float scale = 0.4F;
    public float dampening = 0.995F;

    /// <summary>
    /// Static, so all Player instances share one GameControl; Start searches the scene only while
    /// it is still null.
    /// </summary>
    private static GameControl gameControl;

    private bool wallTouched = false;
    private bool blockTouched = false;
    private bool collectablePickedup = false;
    private bool isDead = false;

    private Rigidbody2D rigidBody;

    /// <summary>
    /// These read-only views expose flags that the collision handlers set and that LandAreaReached
    /// clears.
    /// </summary>
    public bool CollectablePickedup { get { return collectablePickedup; } }
    public bool WallTouched { get { return wallTouched; } }
    public bool BlockTouched { get { return blockTouched; } }

    void Start ()
	{
		if (gameControl == null){
            gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
        }
        // GetComponentInParent checks this object first and then its parents, so the body may sit
        // on either one.
        if (GetComponentInParent<Rigidbody2D>()){
			rigidBody = GetComponentInParent<Rigidbody2D>();
		}
        
        if (spawnEffect)
        {
            Instantiate(spawnEffect);
        }
    }

    void Update ()
	{
		// For squash and stretch, a vertical velocity of 10 gives x = 0.9 and y = 1.1, a tall,
		// thin sprite while rising, and -10 gives 1.1 by 0.9 while falling. Both values are
		// rounded to two decimals.
		float x = 1 - (rigidBody.velocity.y * 0.01f);
		float y = 1 + (rigidBody.velocity.y * 0.01f);
        sprite.parent.localScale = new Vector2((float)System.Math.Round(x, 2), (float)System.Math.Round(y, 2));
        sprite.parent.position = this.transform.position;
        sprite.rotation = Quaternion.Euler(new Vector3(0, 0, rigidBody.rotation));

        if (shadow)
        {
            // The shadow shrinks with height: a 5-unit gap gives scale 1 - 5/10 = 0.5, and at 10
            // units the scale reaches zero.
            Vector3 dist = sprite.parent.position - shadow.position;
            float scdist = 1 - (dist.y / 10.0f);

            // Only x follows the player; the shadow keeps its own y and z, so it stays on the
            // ground line.
            shadow.localPosition = new Vector3(this.transform.localPosition.x, shadow.localPosition.y, shadow.localPosition.z);
            shadow.localScale = new Vector2(scdist, scdist);
        }
    }

    void FixedUpdate(){
		if(!isJumping){
		     // Damping applies only on the ground. At 0.995 per physics step, velocity drops to
		     // about 61% after 100 steps.
		     rigidBody.velocity *= dampening;
        }
	}
	
	public void RaiseJumpPower (float multi = 0)
	{
        // Adds step times multiplier and caps the result at 50; with the defaults and multi 5 that
        // gives 10 + 0.1 * 5 = 10.5. The default multi of 0 leaves the value unchanged.
        jumpPower = Mathf.Min(50, jumpPower + (jumpPowerStep * multi));
    }
	private void Jump ()
	{
        //is Player dead?
        if (isDead)
		{
			return;
		}

		//set player state in the air
		isJumping = true;
		
		//set player animation state to fly
		if (IdleAnimation)
		{
			// LandAreaReached enables the animator again on landing.
			IdleAnimation.enabled = false;
		}

        //add verticalforce to player
        rigidBody.velocity = new Vector2(rigidBody.velocity.x, jumpPower);

        //play sound jump
        if (soundJump)
		{
			SoundControl.i.SoundObject.PlayOneShot(soundJump);
		}
	}

	public void PlayPickup (bool perfectHit=false){
        // Each case spawns only its own prefab; if that prefab is unassigned, nothing spawns.
        if (!perfectHit && pickupEffect)
        {
            Instantiate(pickupEffect, this.transform.position, Quaternion.identity);
        }else if(perfectHit && pickupEffectPerfect)
        {
            Instantiate(pickupEffectPerfect, this.transform.position, Quaternion.identity);
        }
	}

	public void Die (string tag = "")
	{
        if (!isDead)
        {
            // Set first so later hits before destruction are ignored here and by the early returns
            // in both collision handlers.
            isDead = true;

            Transform effect;
            // The default empty tag, like any tag other than Stachel, selects the general effect.
            if (tag == "Stachel")
            {
                effect = deathEffectStachel;
            }
            else
            {
                effect = deathEffect;
            }

            //spawn deathEffect
            if (effect)
            {
                Transform myDeathEffect = Instantiate(effect, this.transform.position, this.transform.rotation);
                RemoveAfterTime removeAfterTime = myDeathEffect.GetComponent<RemoveAfterTime>();
                if (removeAfterTime)
                {
                    // GameOver waits for the effect's own removeAfterTime so the effect can play
                    // out first.
                    StartCoroutine("SendGameOver", removeAfterTime.removeAfterTime);
                }
                else
                {
                    StartCoroutine("SendGameOver", 0);
                }
            }
            else
            {
                StartCoroutine("SendGameOver", 0);
            }
            //hide sprite
            if (sprite)
            {
                sprite.GetComponent<SpriteRenderer>().enabled = false;
            }
            //hide shadow
            if (shadow)
            {
                shadow.GetComponent<SpriteRenderer>().enabled = false;
            }
            // disable colisions
            GetComponent<CircleCollider2D>().enabled = false;
        }
    }

    IEnumerator SendGameOver(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (gameControl)
        {
            gameControl.SendMessage("GameOver");
        }

        // The object is destroyed even when no GameControl was found.
        Destroy(this.gameObject);
    }

    public void StreifschussStart(bool perfectHit = false)
    {
        // Ignored while dead or while the sprite is already hidden by a running Streifschuss, so
        // repeated contacts don't restart it.
        if (!isDead && sprite.gameObject.activeSelf)
        {
            //hide sprite
            sprite.gameObject.SetActive(false);
            //spawn effect start
            if (StreifEffectStart)
            {
                Instantiate(StreifEffectStart, this.transform.position, Quaternion.Euler( new Vector3(0, 0, 0)));
            }
            // A zero-duration move delayed by 0.5 s jumps the player to (0, 0, 1) in one step, and
            // StreifschussFinish then shows the sprite again.
            LeanTween.move(
                gameObject,
                new Vector3(0, 0, 1),
                0f
            ).setDelay(0.5f).setOnComplete(StreifschussFinish)
            ;

            if (gameControl)
            {
                // The notice appears at 0.4 s, just before the player reappears.
                LeanTween.delayedCall(0.4f, gameControl.ShowStreifschuss);
            }
            // Counts one Streifschuss toward the current mission for the player id and mode held
            // by GameControl.
            MissionModel.i.UpdateCurrentMission(OMission.MissionTag.Streifschuss, 1, gameControl.PObj.id, gameControl.PObj.CurrentMode);
        }
    }

    private void StreifschussFinish ()
    {
        //show sprite
        sprite.gameObject.SetActive(true);
        //spawn effect end
        if (StreifEffectEnd)
        {
            Instantiate(StreifEffectEnd, this.transform.position, Quaternion.Euler(new Vector3(0, 0, 0)));
        }

    }

    private void LandAreaReached ()
    {
        if (wallTouched)
        {
            // Counts one HitWall per landing that followed a wall touch in the same flight, before
            // the flag is cleared below.
            MissionModel.i.UpdateCurrentMission(OMission.MissionTag.HitWall, 1, gameControl.PObj.id, gameControl.PObj.CurrentMode);
        }
        //set airborne switch off
        isJumping = false;
        //set wallswitch off
        wallTouched = false;
        //set collectable off
        collectablePickedup = false;
        //start IdleAnimatin
        if (IdleAnimation)
        {
            IdleAnimation.enabled = true;
        }
        //start bounceEffect
        if (bounceEffect)
        {
            Instantiate(bounceEffect, this.transform.position, this.transform.rotation);
        }
        // blockTouched is only cleared here, and only when the active mission is
        // CollectWithoutBlock and unfinished; for example goal 5 with progress 3 resets the
        // mission. Otherwise the flag stays set.
        if (blockTouched)
        {
            if (gameControl.CurrentMission.mission.Tag == OMission.MissionTag.CollectWithoutBlock)
            {
                if(gameControl.CurrentMission.goal > gameControl.CurrentMission.progress)
                {
                    MissionModel.i.ResetCurrentMission();
                    blockTouched = false;
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (isDead)
        {
            return;
        }
        // landed on a object
        if (coll.gameObject.tag == "Block") {
            blockTouched = true;
        }
        // Without a collectable the top border kills the player; with one it triggers the
        // Streifschuss.
        if (coll.gameObject.tag == "TopBorder")
        {
            if (!isDead && sprite.gameObject.activeSelf ) {
                if (!collectablePickedup) {
                    Die(coll.gameObject.tag);
                }else if(collectablePickedup)
                {
                    StreifschussStart();
                }

            }
        }else if (isJumping && (coll.gameObject.tag == "LandArea" || coll.gameObject.tag == "Block"))
		{
			LandAreaReached();
		}
		else if (!collectablePickedup && isJumping && coll.gameObject.tag == "Collectable") {
			collectablePickedup = true;
		}
		else if (isJumping && coll.gameObject.tag == "Wall") {
			wallTouched = true;
        }
        else if (coll.gameObject.tag == "Stachel" && !isDead && sprite.gameObject.activeSelf)
        {
            Die(coll.gameObject.tag);
        }
        
    }

    /// <summary>
    /// Trigger version of the collision routing: it has no Collectable branch and marks a block
    /// only when landing on it mid-flight.
    /// </summary>
    void OnTriggerEnter2D( Collider2D other ){
        if (isDead)
        {
            return;
        }
        // landed on a object
        if (other.gameObject.tag == "TopBorder")
        {
            if (!isDead && sprite.gameObject.activeSelf)
            {
                if (!collectablePickedup)
                {
                    Die(other.gameObject.tag);
                }
                else if (collectablePickedup)
                {
                    StreifschussStart();
                }
            }
        } else if ( isJumping && (other.gameObject.tag == "LandArea" || other.gameObject.tag == "Block"))
		{

			if (other.gameObject.tag == "Block") {
				blockTouched = true;	
			}
			
			LandAreaReached();
		} else if(isJumping && other.gameObject.tag == "Wall"){
			wallTouched = true;
		} else if (other.gameObject.tag == "Stachel" && !isDead && sprite.gameObject.activeSelf)
        {
                Die(other.gameObject.tag);
        }
    }
}
