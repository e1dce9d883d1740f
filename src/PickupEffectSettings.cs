/*
 * Start colour, white by default, that Collectable applies to the spawned child named like System.
 */
using UnityEngine;

[System.Serializable]
public class PickupEffectSettings {

	public ParticleSystem System;
	public Color StartColor = Color.white;

}
