/*
 * Keeps a single text object alive across scene loads and, five seconds after start, shows the
 * AppID of settings entry 1 on it; any later duplicate destroys itself in Awake.
 */
using TMPro;
using UnityEngine;

using System.Collections;
using System.Collections.Generic; 

public class ShowAppId : MonoBehaviour {

	// static instance
	public static ShowAppId i;
    // public 
    public TextMeshPro text;

	void Awake()
	{
		if (i == null) {

			DontDestroyOnLoad (gameObject);
			i = this;

		}
		else if (i != this) {				
				Destroy(gameObject);
		}
	}

    void Start () 
    {
        StartCoroutine ("SetAppId");
    }

    IEnumerator SetAppId () {      
        // warte bis player data geladen sind
        yield return new WaitForSeconds (5f);

        // Skips the update when no text component is assigned. If the settings entry is missing,
        // GetField gives null and the text reads "ID: ".
        if (text)
        {
            string AppID = (string)SettingsModel.i.GetField ("AppID"); 
            text.SetText ("ID: "+AppID);
        }
	}
}
