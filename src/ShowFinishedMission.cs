/*
 * Plays a slide-in banner announcing a finished mission, then slides it back out and reports
 * completion through a callback. Show fills the texts and starts the entry tween, whose completion
 * runs ShowFinished. That starts the Hide coroutine, which after the idle time tweens back to the
 * start position and finally invokes the stored callback. With Animate off, both moves are instant
 * jumps, but the idle wait still applies.
 */
using System;
using UnityEngine;
using System.Collections;
using TMPro;

public class ShowFinishedMission : MonoBehaviour {

	public TextMeshPro Title;
	public TextMeshPro Desc;
	private Action callback;

	public bool Animate = true;
    public LeanTweenType EaseIn = LeanTweenType.easeOutBack;
    public LeanTweenType EaseOut = LeanTweenType.easeInBack;

	public float AnimateFromX = 1.52f;
	public float AnimateToX = 1.52f;

	public float AnimateFromY = -7f;
	public float AnimateToY = -5f;

	/// <summary>
	/// wie lange benötigt die tween-Animation.
	/// </summary>
	public float AnimationSpeedIn = 1f;
	/// <summary>
	/// wie lange benötigt die tween-Animation.
	/// </summary>
	public float AnimationSpeedOut = 0.5f;
	/// <summary>
	/// wie lange soll die Ansicht warten, nachdem angezeigt wurde.
	/// </summary>
	public float TimeIdle = 0.5f;

    /// <summary>
    /// Starts hidden so the banner only appears through Show.
    /// </summary>
    void Awake(){
	gameObject.SetActive(false);
    }

	public void Show( Action cb ){
		gameObject.SetActive(true);
		callback = cb;

		string title = string.Empty;
		string desc  = string.Empty;

		MissionInfo mission = MissionModel.i.GetMissionInfo();

		title = LocaleModel.i.GetText("MissionFinishTitle");
		desc = mission.description;
		// Placeholders %g and %c become the goal and current progress; with goal 5 and progress 3,
		// "Hit %c of %g" turns into "Hit 3 of 5".
		desc = desc.Replace("%g", mission.mission.Goal.ToString()).Replace("%c", mission.progress.ToString());

		Title.SetText(title);
		Desc.SetText(desc);

		if ( Animate ){
			this.transform.position = new Vector3( AnimateFromX, AnimateFromY, 0f );
			LeanTween.move(this.gameObject, new Vector2(AnimateToX, AnimateToY), AnimationSpeedIn ).setEase(EaseIn).setOnComplete(ShowFinished);
		}else{
			this.transform.position = new Vector3( AnimateToX, AnimateToY, 0f );
			ShowFinished();
		}
	}

	private void ShowFinished()
	{
		StartCoroutine("Hide", TimeIdle );
	}

	private IEnumerator Hide ( float delay ){

		yield return new WaitForSeconds(delay);
		
		if ( Animate ){
			LeanTween.move(this.gameObject, new Vector2(AnimateFromX,AnimateFromY), AnimationSpeedOut ).setEase(EaseOut).setOnComplete(HideFinished);
		}else{
			this.transform.position = new Vector3( AnimateFromX, AnimateFromY, 0f );
			HideFinished();
		}

	}

	private void HideFinished()
	{
		if ( callback != null ){
			callback();
		}
	}
}
