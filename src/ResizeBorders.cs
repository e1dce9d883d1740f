/*
 * Moves the left and right walls to the visible screen edges at start and 0.05 seconds after each
 * "Resize" event, listening only while enabled.
 */
using UnityEngine;
using System.Collections;
	
public class ResizeBorders : MonoBehaviour {
    public Transform WallLeft;
    public Transform WallRight;
	
    void Start() {

		OnResize ();

    }

    void OnEnable()
    {
        EventControl.i.StartListening("Resize", OnResize);
    }

    void OnDisable()
    {
        EventControl.i.StopListening("Resize", OnResize);
    }

    void OnResize()
    {
        StartCoroutine("Resize", 0.05f);
    }

    IEnumerator Resize (float delay) {
		yield return new WaitForSeconds(delay);

        Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0));
        Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));

        if (WallLeft)
        {
            BoxCollider2D collLeft = WallLeft.GetComponent<BoxCollider2D>();
            // Centres the wall half its collider width outside the edge, never left of -5.32:
            // topLeft.x -4 with width 1 gives -4.5, while -6 gives -5.32.
            WallLeft.position = new Vector3(Mathf.Max(-5.32f, topLeft.x - (collLeft.size.x / 2)), 0, 0);
        }

        if (WallRight)
        {
            BoxCollider2D collRight = WallRight.GetComponent<BoxCollider2D>();
            // Mirrors the left wall, capped at 5.32.
            WallRight.position = new Vector3(Mathf.Min(5.32f, topRight.x + (collRight.size.x / 2)), 0, 0);
        }

    }
}
