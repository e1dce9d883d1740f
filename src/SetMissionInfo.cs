/*
 * Shows the current mission's title, description and progress on three optional text fields. Start
 * resolves the text components once and draws immediately. Afterwards the display is redrawn
 * whenever the event hub reports a mission being created or updated. It is subscribed to these
 * events only while the object is enabled.
 */
using UnityEngine;
using TMPro;

public class SetMissionInfo : MonoBehaviour {

	public RectTransform missionTitle;
	public RectTransform missionDesc;
	public RectTransform missionProgress;
	public Transform SkipButton;
	public MissionInfo missionInfo;

	private TextMeshPro textTitle;
	private TextMeshPro textDesc;
	private TextMeshPro textProgress;

	void OnEnable()
	{
		EventControl.i.StartListening( "MissionUpdated", updateMission );
		EventControl.i.StartListening( "MissionCreated", updateMission );
	}
	void OnDisable()
	{
		EventControl.i.StopListening( "MissionUpdated", updateMission );
		EventControl.i.StopListening( "MissionCreated", updateMission );
	}

	// Use this for initialization
	void Start () {
		// A reference left unassigned or lacking the component leaves its text field null, and
		// updateMission then skips that field.
		if ( missionTitle && missionTitle.GetComponent<TextMeshPro>() ){
			textTitle = missionTitle.GetComponent<TextMeshPro>();
		}

		if ( missionDesc && missionDesc.GetComponent<TextMeshPro>() ){
			textDesc = missionDesc.GetComponent<TextMeshPro>();
		}
		
		if ( missionProgress && missionProgress.GetComponent<TextMeshPro>() ){
			textProgress = missionProgress.GetComponent<TextMeshPro>();
		}

		updateMission();
	}

	public void updateMission()
	{
		this.missionInfo = MissionModel.i.GetMissionInfo();

		if ( this.missionInfo == null ) return;

		string desc = this.missionInfo.description;

		if ( textTitle != null ){
			// The counter is zero-based, so counter 0 shows as Mission 1; adding 1f makes the sum
			// a float before it is joined to the string.
			string title = "Mission " + (this.missionInfo.missionCounter+1f);
			if ( this.missionInfo.mission.moveMode != OPlayer.MoveMode.NotDefined ){
				title = LocaleModel.i.GetText( this.missionInfo.mission.moveMode.ToString() ) + " " + title;
			}

			textTitle.SetText( title );
		}
		if ( textDesc != null ){
			textDesc.SetText( desc );
		}
		if ( textProgress != null ){
			textProgress.SetText( this.missionInfo.progress + "/" + this.missionInfo.goal );
		}
	}

}
