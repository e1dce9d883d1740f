/*
 * Shows a smoothed frame time, frame rate and game speed in a TextMeshPro field, or "Paused" while
 * time is stopped; only the first instance survives and persists across scene loads.
 */
using UnityEngine;
using TMPro;

public class DrawFps : MonoBehaviour
{
    public static DrawFps i;

    public TextMeshPro textField;
    internal float deltaTime = 0.0f;
    
    void Awake() {

        if (i == null)
        {
            DontDestroyOnLoad(gameObject);
            i = this;
        }
        else if (i != this)
        {
            Destroy(gameObject);
        } 

    }
    
    void Start() {

        if (!textField && GetComponentInChildren<TextMeshPro>())
        {
            textField = GetComponentInChildren<TextMeshPro>();
        }

    }

    void Update () {

        if (textField)
        {
            // Moves the average a tenth of the way toward this frame's delta, so one slow frame
            // barely shifts the readout.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            drawFps();
        }

    }
    
    void drawFps() {
		
        if (Time.timeScale > 0)
        {
            // Time.deltaTime is scaled, so dividing by timeScale gives real time; at 0.5x an
            // average of 0.008 shows 16 ms and 62.5 fps.
            float frameMs = deltaTime * (1000.0f / Time.timeScale);
            float fps = (1.0f / deltaTime) * (Time.timeScale);

            string text = string.Format("{0:0.0} ms ({1:0.} fps) \n Game Speed {2:0.00}x", frameMs, fps, Time.timeScale);
            textField.SetText(text);
        } else
        {
            textField.SetText("Paused");
        }
        
    }
    
}
