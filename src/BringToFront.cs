using UnityEngine;

public class BringToFront : MonoBehaviour {

	// Use this for initialization
	void OnEnable () {
		// On every enable this becomes the last sibling, so in UI it draws on top of its siblings.
		this.transform.SetAsLastSibling();
	}
}
