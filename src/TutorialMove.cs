/*
 * Shows the localized tutorial_move text on start. When the tutorial ends, it sets the Tutorial
 * setting of entry 1 to 1 and loads the MainMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class TutorialMove : MonoBehaviour {

    // public
    public TextMeshPro TutorialText;
    public Button ButtonStart;

    /* show start screen */
    void Start () {  
        TutorialText.SetText(LocaleModel.i.GetText("tutorial_move"));
    }

    /* end tutorial */
    public void EndTutorial () {

        SettingsModel.i.SetField("Tutorial", 1, 1);

        SceneManager.LoadScene ("MainMenu");
    }
}
