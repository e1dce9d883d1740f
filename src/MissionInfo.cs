/*
 * Serializable record pairing an OMission with its progress, goal, description and counters.
 */
using UnityEngine;

[System.Serializable]
public class MissionInfo {

	public OMission mission;
	public float progress;
	public float goal;
	public string description = string.Empty;
	public float missionCounter;
	public int nextUnlock;

}
