/*
 * Links a Value to an effect prefab and its colour settings; Collectable picks the entry with
 * Value -1 when no other value applies.
 */
using UnityEngine;

[System.Serializable]
public class PickupEffect {

	public int Value = -1;
	public Transform Effect;
	public PickupEffectSettings[] Settings;

}
