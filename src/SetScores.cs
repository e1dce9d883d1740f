/*
 * Writes three stored stats into their text fields once at start. Each is read with 1 as the
 * second argument and cast to float; unassigned fields are skipped.
 */
using UnityEngine;
using TMPro;
using System;


public class SetScores : MonoBehaviour {

	public TextMeshPro Tagesscore;
	public TextMeshPro Highscore;
	public TextMeshPro Punktzahl;

	// Use this for initialization
	void Start () {
		float daily = (float) StatsModel.i.GetField("HighscoreStatic", 1);
		float high = (float) StatsModel.i.GetField("HighscoreMove", 1);
		float latest = (float) StatsModel.i.GetField("LatestScore", 1);

		if(Tagesscore)
			Tagesscore.SetText( Convert.ToString(daily) );
		if(Highscore)
			Highscore.SetText( Convert.ToString(high) );
		if(Punktzahl)
			Punktzahl.SetText( Convert.ToString(latest) );
	}
	
}
