/*
 * Fades a full-screen GUITexture by setting its alpha, and plays the first child's particle system
 * once per fade, rearmed only by ResetFade.
 */
using UnityEngine;

public class FadeScreen : MonoBehaviour {

    bool animationPlayed = false;

    void Awake() {

        GetComponent<GUITexture>().pixelInset = new Rect(0, 0, Screen.width, Screen.height);
        
    }

    // Change the alpha of the color property
    public void SetFade(float val) {
			
        GetComponent<GUITexture>().enabled = true;

        // Keeps repeated SetFade calls during one fade from restarting the particles.
        if (!animationPlayed)
        {
            animationPlayed = true;
            transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().Play();
        }
        
        Color c = GetComponent<GUITexture>().color;
        c.a = val;
        GetComponent<GUITexture>().color = c;

    }

    public void ResetFade() {

        // Only acts while the overlay is shown: it clears the alpha, hides it and rearms the
        // particle effect.
        if (GetComponent<GUITexture>().enabled)
        {
            SetFade(0);
            GetComponent<GUITexture>().enabled = false;
            animationPlayed = false;
        }
		
    }

}
