/*
 * At start, applies the configured sorting layer name and order to this object's Renderer.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour {

	public string SortingLayer = "Default";
	public int SortingOrder = 0;

	// Use this for initialization
	void Start () {

		GetComponent<Renderer>().sortingLayerName = SortingLayer;
		GetComponent<Renderer>().sortingOrder = SortingOrder;

	}

}
