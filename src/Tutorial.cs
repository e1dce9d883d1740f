/*
 * Steps through the child objects of this transform as tutorial pages, fading pages with LeanTween
 * while showing the localized text tutorial_<index>. Show disables all buttons and fades the
 * current page out over half a second. The ShowCurrent coroutine then fades in the new page and
 * re-enables the buttons through CheckArrows. EndTutorial stores the finished flag in settings and
 * starts the level.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic; 

public class Tutorial : MonoBehaviour {


    List <Transform> tutorialList = new List<Transform>();


    // public
    public TextMeshPro TutorialText;   
        
    public Button ButtonPrev;
    public Button ButtonNext;
    public Button ButtonStart;
    private int currentIndex;
    // Use this for initialization
    void Start () {
		// create TutorialList
		foreach (Transform child in transform) {
            tutorialList.Add(child);
            // Alpha 0 with zero duration hides every page at once. The transform needs at least
            // one child, since ShowCurrent indexes into this list.
            LeanTween.alpha(child.gameObject, 0, 0);
		}

        // set current
        TutorialText.SetText(string.Empty);
        currentIndex = 0;
        // A delay of 0 shows the first page right away.
        StartCoroutine ("ShowCurrent", 0f);
    }    

    public void ShowPrev () {
        if(currentIndex > 0) {

            // hide current
            Show(currentIndex, currentIndex-1);
        }
    }

    public void ShowNext () {
        if(currentIndex < tutorialList.Count-1) {

            // hide current
            Show(currentIndex, currentIndex+1);
        }
    }

    public void Show (int index, int nextIndex) {
        
        // All buttons stay disabled until ShowCurrent runs CheckArrows, so no second transition
        // can start during the half-second fade.
        ButtonNext.interactable = false;
		ButtonPrev.interactable = false;
		ButtonStart.interactable = false;

        LeanTween.alpha(tutorialList[index].gameObject, 0, 0.5f);
        // The index changes before the delay, so the coroutine fades in the new page. Show does
        // not check the range; ShowPrev and ShowNext do.
        currentIndex = nextIndex;
        StartCoroutine ("ShowCurrent", 0.5f);
    }

    IEnumerator ShowCurrent (float delay) {
        yield return new WaitForSeconds (delay);

        LeanTween.alpha(tutorialList[currentIndex].gameObject, 1, 0.5f);
        TutorialText.SetText(LocaleModel.i.GetText("tutorial_"+currentIndex));
        CheckArrows();
    }

    private void CheckArrows () {

        if(currentIndex <= 0) {            
            ButtonPrev.interactable = false;
        } else {        
            ButtonPrev.interactable = true;
        }

         // On the last page, Next is disabled and the Start button appears in its place.
         if(currentIndex >= tutorialList.Count - 1) {
            ButtonNext.interactable = false;
            ButtonStart.interactable = true;
            ButtonStart.gameObject.SetActive(true);
        } else {
            ButtonNext.interactable = true;
            ButtonStart.interactable = false;
			ButtonStart.gameObject.SetActive(false);
        }                
    }

    /* end tutorial */
    public void EndTutorial () {

        // Sets Tutorial to 1 on settings entry 1 before the level starts.
        SettingsModel.i.SetField("Tutorial", 1, 1);

        AppControl.i.StartLevel ();        
    }
}
