/*
 * Fades two texts in, holds them, then fades them out, stepped each frame by a string state in
 * Update. Past 0.97 alpha an idle coroutine starts and switches to fadeOut after DurationIdle;
 * below 0.07 the object deactivates.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class ShowPerfectHitText : MonoBehaviour {

	public TextMeshPro Text1;
	public TextMeshPro Text2;

	/// <summary>
	/// opacity animation speed
	/// </summary>
	public float SpeedIn = 0.2f;
	/// <summary>
	/// opacity animation speed
	/// </summary>
	public float SpeedOut = 0.2f;

	public float DurationIdle = 1f;
	private float DefaultSpeedIn;
	private float DefaultSpeedOut;

	private string AnimationState = "inactive";
	private IEnumerator idling;
    

	void Awake()
	{
		// Inspector speeds become defaults, restored whenever ShowText gets a negative speed.
		DefaultSpeedIn = this.SpeedIn;
		DefaultSpeedOut = this.SpeedOut;

		if ( Text1 )
			Text1.alpha = 0.01f;
		if ( Text2 )
			Text2.alpha = 0.01f;
            
		this.gameObject.SetActive(false);
	}

	void Update()
	{
		if ( AnimationState == "inactive" ){
            		return;
		}else if ( AnimationState == "fadeIn" && Text1.alpha > 0.97 ){
			AnimationState = "idle";
			idling = TextIdle();
			StartCoroutine( idling );
		}else if ( AnimationState == "fadeOut" && Text1.alpha < 0.07 ){
			AnimationState = "inactive";
			this.gameObject.SetActive(false);
		}else if ( AnimationState == "idle" ){
			// nothing at this time
		}else if ( AnimationState == "fadeIn" ){
			// Each frame Lerp covers a fixed share of the remaining gap: at 0.2, alpha goes 0.01,
			// 0.208, 0.366, so the 0.97 threshold is needed to end it.
			Text1.alpha	= Mathf.Lerp ( Text1.alpha, 1f, SpeedIn );
			Text2.alpha	= Mathf.Lerp ( Text1.alpha, 1f, SpeedIn );
		}else if ( AnimationState == "fadeOut" ){
			Text1.alpha	= Mathf.Lerp ( Text1.alpha, 0f, SpeedOut );
			Text2.alpha	= Mathf.Lerp ( Text1.alpha, 0f, SpeedOut );
		}
	}

	public void ShowText( string txt1, string txt2, float speedIn = -1, float speedOut = -1)
	{
		if ( speedIn >= 0f )
		{
			this.SpeedIn = speedIn;
		}else{
			this.SpeedIn = this.DefaultSpeedIn;
		}

		if ( speedOut >= 0f )
		{
			this.SpeedOut = speedOut;
		}else{
			this.SpeedOut = this.DefaultSpeedOut;
		}

		this.gameObject.SetActive(true);

		Text1.SetText(txt1);
		Text2.SetText(txt2);

		AnimationState = "fadeIn";

		// When called mid-idle, the pending timer is stopped; since alpha is already high, the
		// next Update starts a fresh hold.
		if ( idling != null ){
			StopCoroutine( idling );
		}
	}

	private IEnumerator TextIdle ()
	{
		yield return new WaitForSeconds(this.DurationIdle);
		AnimationState = "fadeOut";
		idling = null;
	}
}
