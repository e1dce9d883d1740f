/*
 * Slides this object from a start point to a resting point when the scene starts, and slides it
 * back when a "FirstJump" event arrives through EventControl. LeanTween does the movement, with
 * its own ease and duration in each direction. With Animate off, the object is placed at once
 * instead.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimateMission : MonoBehaviour {
	public bool Animate = true;
	public LeanTweenType EaseIn = LeanTweenType.easeOutBack;
	public LeanTweenType EaseOut = LeanTweenType.easeInBack;
	public float AnimateFromX = 1.52f;
	public float AnimateToX = 1.52f;
	public float AnimateFromY = -7f;
	public float AnimateToY = -5f;
	public float AnimationSpeedIn = 1f;
	public float AnimationSpeedOut = 0.5f;

	// Use this for initialization
	void Start () {
		ShowMission ();
		EventControl.i.StartListening ("FirstJump", OnFirstJumpDone);
	}

	void OnEnable(){
		EventControl.i.StartListening ("FirstJump", OnFirstJumpDone);
	}

	void OnDisable(){
		EventControl.i.StopListening ("FirstJump", OnFirstJumpDone);
	}

	void OnFirstJumpDone(){
		EventControl.i.StopListening ("FirstJump", OnFirstJumpDone);
		HideMission ();
	}

	public void ShowMission(){
		if (Animate) {
			// The object first snaps to the start point, so the tween begins there. With the
			// defaults it rises from (1.52, -7) to (1.52, -5) over 1 second with easeOutBack.
			this.transform.position = new Vector3 (AnimateFromX, AnimateFromY, 0);
			LeanTween.move (this.gameObject, new Vector2 (AnimateToX, AnimateToY), AnimationSpeedIn).setEase (EaseIn);
		} else {
			this.transform.position = new Vector3 (AnimateToX, AnimateToY, 0);
		}
	}

	public void HideMission(){
		if (Animate) {
			// Runs the show tween in reverse, back to the start point, using easeInBack and the
			// shorter 0.5 second default.
			LeanTween.move (this.gameObject, new Vector2 (AnimateFromX, AnimateFromY), AnimationSpeedOut).setEase (EaseOut);
		} else {
			this.transform.position = new Vector3 (AnimateFromX, AnimateFromY, 0);
		}
	}
}
