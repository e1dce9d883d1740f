/*
 * Provides a modal popup that is created on demand and kept across scenes. The static accessor i
 * loads a prefab from Resources when no instance exists, and Awake registers the first copy, marks
 * it DontDestroyOnLoad and destroys any duplicates. Show wires the buttons, picking either a
 * single close button or a positive/negative pair, sets the text and scales the container in. Hide
 * scales the container out and deactivates the popup once the tween completes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class Popup : MonoBehaviour
{
    private static Popup instance;

    public TextMeshProUGUI popupText;
    public Button closeButton;
    public Button negativeButton;
    public Button positiveButton;

    public GameObject popupObject;
    public GameObject popupContainer;

    public static Popup i
    {
        get
        {
            if (instance == null)
            {
                // Awake runs during Instantiate and assigns instance, so the return below sees the
                // new popup; the prefab must carry a Popup component.
                GameObject newObject = Instantiate(Resources.Load("Prefabs/Popup", typeof(GameObject))) as GameObject;
                newObject.name = "Popup";
            }
            return instance;
        }

        set
        {
            instance = value;
        }
    }

    public float SpeedIn = 0.3f;
    public float SpeedOut = 0.3f;
    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
            // The popup starts hidden until Show is called.
            popupObject.SetActive(false);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        
    }

    public void Show( string text, UnityAction closeEvent = null, UnityAction positiveEvent = null, UnityAction negativeEvent = null )
    {
        popupObject.SetActive(true);
        // Stops a running tween so a Show during a Hide is not deactivated afterwards by
        // HideFinished.
        LeanTween.cancel(popupContainer);

        // Clears listeners from earlier Show calls so callbacks don't pile up. Each button then
        // hides the popup first and calls the caller's action after that.
        closeButton.onClick.RemoveAllListeners();
        negativeButton.onClick.RemoveAllListeners();
        positiveButton.onClick.RemoveAllListeners();

        closeButton.onClick.AddListener(this.Hide);
        positiveButton.onClick.AddListener(this.Hide);
        negativeButton.onClick.AddListener(this.Hide);
        if (closeEvent != null)
        {
            closeButton.onClick.AddListener(closeEvent);
        }
        if (positiveEvent != null)
        {
            positiveButton.onClick.AddListener(positiveEvent);
        }
        if (negativeEvent != null)
        {
            negativeButton.onClick.AddListener(negativeEvent);
        }

        // Either callback switches to two-button mode; with only closeEvent, or no events at all,
        // just the close button shows.
        if(positiveEvent != null || negativeEvent != null)
        {
            negativeButton.gameObject.SetActive(true);
            positiveButton.gameObject.SetActive(true);
            closeButton.gameObject.SetActive(false);
        }
        else
        {
            negativeButton.gameObject.SetActive(false);
            positiveButton.gameObject.SetActive(false);
            closeButton.gameObject.SetActive(true);
        }

        popupText.SetText(text);

        Color colorTransparent = popupObject.GetComponent<Image>().color;
        colorTransparent.a = 0f;

        Color colorTransparentTo = colorTransparent;
        colorTransparentTo.a = 0.6f;

        // Starting from zero scale, easeOutBack overshoots slightly past 1 before settling.
        popupContainer.transform.localScale = new Vector3(0,0,0);
        LeanTween.scale(popupContainer, new Vector3( 1, 1, 1 ), SpeedIn).setDelay(0).setEase(LeanTweenType.easeOutBack );
    }

    public void Hide()
    {
        Color colorTransparent = popupObject.GetComponent<Image>().color;
        Color colorTransparentTo = colorTransparent;
        colorTransparentTo.a = 0f;

        // HideFinished deactivates the popup only after the scale-out ends.
        LeanTween.scale(popupContainer, new Vector3(0, 0, 1), SpeedOut).setDelay(0).setEase(LeanTweenType.easeInBack).setOnComplete(this.HideFinished);
    }

    void HideFinished()
    {
        popupObject.SetActive(false);
    }

    void onTransparentFade(Color color)
    {
        popupObject.GetComponent<Image>().color = color;
    }
}
