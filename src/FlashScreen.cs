/*
 * Flashes a UI Image: it fades in over FlashSpeedIn seconds, then a coroutine fades it out over
 * FlashSpeedOut and hides it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FlashScreen : MonoBehaviour
{
    public float FlashSpeedIn = 0.05f;
    public float FlashSpeedOut = 0.05f;

    private Image Image;
    private bool IsFlashing = false;

    void Start ()
    {
        Image = GetComponent<Image>();
    }

    public void StartScreenFlash()
    {
        // Calls during a running flash are ignored, because IsFlashing stays true until the
        // coroutine has hidden the image.
        if (IsFlashing || Image == null)
        {
            return;
        }

        IsFlashing = true;

        Image.enabled = true;
        Image.canvasRenderer.SetAlpha(0.01f);
        Image.CrossFadeAlpha(1, FlashSpeedIn, false);

        StartCoroutine("FinishScreenFlash", FlashSpeedIn);
    }

    IEnumerator FinishScreenFlash(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        Image.CrossFadeAlpha(0, FlashSpeedOut, false);

        yield return new WaitForSeconds(FlashSpeedOut);

        Image.enabled = false;
        IsFlashing = false;
    }
	
}
