/*
 * Serializable holder for a Hits value and a list of collectable GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HardSpawn {
	
	public float Hits;
	public List<GameObject> Collectables;
	
}
