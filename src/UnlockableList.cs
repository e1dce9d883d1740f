/*
 * Drives a scrollable list of unlockable players: it marks each child element as locked or
 * unlocked, selected, and flagged for a mission using PlayerModel and MissionModel, scrolls to the
 * active player, and runs a move tutorial in steps. When an element is selected, it calls back
 * into SetName, ShowMoveButton and SetFreeze. SetName hands the title to Update, which fades the
 * text out, swaps it and fades it back in. OnToggleMoveMode pushes the move toggle's value to
 * every element, while the MoveModeToggle event flips the toggle with a slide animation. Start
 * must run before any event handler, because it caches the ScrollRect and the item count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class UnlockableList : MonoBehaviour
{
    public TextMeshPro NameField;
    public Toggle MoveToggle;

    public GameObject Freeze;
    public GameObject Finger;

    // Speed of the fading animation
    public float AnimationSpeedIn = 0.425f;
    public float AnimationSpeedOut = 0.425f;

    // Animation colour
    Color AnimatedColor = new Color32(0, 0, 0, 255);


    // Scroll Axis
    private ScrollRect scrollRect;
    /// <summary>
    /// Child count of the scroll content, cached once in Start; every loop walks children 0 to
    /// itemCount-1, so children added later are not visited.
    /// </summary>
    private int itemCount;


    /// <summary>
    /// Holds "inactive", "fadeOut" or "fadeIn"; SetName starts "fadeOut", and Update moves it on to
    /// "fadeIn" and then back to "inactive".
    /// </summary>
    private string AnimationState = "inactive";
    /// <summary>
    /// The name that should end up in NameField; it stays empty until the first SetName, which
    /// shows its name without a fade.
    /// </summary>
    private string nextName = string.Empty;
    private Color defaultColor;
    private Color currentColour;

    /// <summary>
    /// The toggle position is saved before the slide-out so that ToggleMoveModeFinish returns the
    /// toggle to the same spot.
    /// </summary>
    private Vector3 moveButtonPosition;

    // Freeze Mode
    public void SetFreeze(bool show = true)
    {
        // Fades the overlay's alpha to 1 or 0 over 0.4 seconds; does nothing when no overlay is
        // assigned.
        if (Freeze)
        {

            if (show)
                LeanTween.alpha(Freeze, 1f, 0.4f);
            else
                LeanTween.alpha(Freeze, 0f, 0.4f);

        }
    }

    IEnumerator CheckCurrentMission(float delay)
    {

        yield return new WaitForSeconds(delay);

        try
        {
            MissionInfo currentMission = MissionModel.i.GetMissionInfo();
            OPlayer currentPlayer = PlayerModel.i.GetActivePlayer();

            // Runs only when a mission exists and the missionInfoPopup flag is still false; the
            // flag is set at the end, so the switching below happens once.
            if (currentMission != null && System.Convert.ToBoolean(StatsModel.i.GetField("missionInfoPopup", 1)) == false) {

                // if player active is different from mission player
                if (currentMission.mission.PlayerId > 0 && currentPlayer.id != currentMission.mission.PlayerId)
                {

                    // The event is raised only when the switch succeeded, and its listener
                    // ScrollToPlayer then scrolls to the new player.
                    if (PlayerModel.i.SetActivePlayer(currentMission.mission.PlayerId))
                    {
                        EventControl.i.TriggerEvent("ActivePlayerChanged");
                    }

                }

                // if the mission has a mode and the player's is different
                if (currentMission.mission.moveMode != OPlayer.MoveMode.NotDefined && currentMission.mission.moveMode != currentPlayer.CurrentMode)
                {
                    // Raising the event instead of setting the mode lets ToggleMoveMode animate
                    // the toggle while flipping it.
                    EventControl.i.TriggerEvent("MoveModeToggle");
                }



                StatsModel.i.SetField("missionInfoPopup", true, 1);
            }



        } catch (System.NullReferenceException e) {
            // A null model, mission or player lands here; it is logged in dev and always reported,
            // and the popup flag stays unset.
            if (AppControl.i.env == AppControl.Environment.dev)
            {
                Debug.Log("NullReferenceException");
            }
            AppControl.i.SendError("UnlockableList CheckCurrentMission() " + e.StackTrace.ToString());
        }

    }

    // Use this for initialization
    void Start ()
    {
        // Captures the inspector colour before any fading, so that fade-ins return to it.
        defaultColor = NameField.color;

        AnimatedColor = defaultColor;
        AnimatedColor.a = 0;

        scrollRect = GetComponent<ScrollRect>();
        itemCount = scrollRect.content.childCount;

        // With init true, the mission check waits one second instead of 0.1.
        SetList(true);           
                    
    }

    /// <summary>
    /// Parameterless overload, so SetList can be registered as the MissionCreated handler.
    /// </summary>
    void SetList() { SetList(false); }

    void SetList(bool init = false)
    {

        int currentIndex = GetCurrentIndex();

        MissionInfo currentMission = MissionModel.i.GetMissionInfo();

        OPlayer playerObj;
        Transform child;
        UnlockableListElement itemScript;
        int playerId;

        for (int i = 0; i <= itemCount - 1; i++)
        {
            // Calculate localized position
            child = scrollRect.content.GetChild(i);
            itemScript = child.GetComponent<UnlockableListElement>();

            playerId = itemScript.unlockableId;
            playerObj = PlayerModel.i.GetPlayerById(playerId);

            if (PlayerModel.i.IsPlayerUnlocked(playerId))
            {
                itemScript.setUnlocked();

                if (i == currentIndex)
                {
                    itemScript.SetSelected(true);
                }
                else
                {
                    itemScript.SetSelected(false);

                }

                // Only the element whose player is the current mission's player gets the mission
                // icon; a PlayerId of 0 or below marks no player.
                if (currentMission.mission.PlayerId > 0 && currentMission.mission.PlayerId == playerObj.id)
                {
                    itemScript.SetMissionIcon(true);
                }
                else
                {
                    itemScript.SetMissionIcon(false);
                }

            }
            else
            {

                // An element with no player record is left as it is, neither locked nor
                // deselected.
                if (playerObj == null)
                    continue;

                itemScript.setLocked("Ab Mission " + playerObj.MissionsNeededUnlock);

                itemScript.SetSelected(false);
            }


        }

        // Jumps with zero duration, so the list starts on the active player without an animation;
        // -1 means no active player and skips the scroll.
        if (currentIndex > -1)
            scrollRect.GetComponent<SnapScrollRect>().ScrollToIndex(currentIndex, 0f);


        if (PlayerModel.i.MoveUnlocked())
        {

            // The tutorial steps run in order across calls: the first call loads the TutorialMove
            // scene, the next shows Finger, and once both flags are set each call checks the
            // current mission instead.
            if ((bool)StatsModel.i.GetField("TutorialMoveScene", 1) == false)
            {

                SceneManager.LoadScene("TutorialMove");
                // This still runs after LoadScene, since Unity finishes loading the scene in a
                // later frame, so the tutorial scene loads only once.
                StatsModel.i.SetField("TutorialMoveScene", true, 1);

            }
            else if ((bool)StatsModel.i.GetField("TutorialMove", 1) == false)
            {
                                
                if (Finger)
                    Finger.SetActive(true);

                StatsModel.i.SetField("TutorialMove", true, 1);

            }
            else if (init == true)
            {
                StartCoroutine("CheckCurrentMission", 1f);
            }
            else
            {
                StartCoroutine("CheckCurrentMission", 0.1f);
            }





        } else {

            if (Finger)
                Finger.SetActive(false);

        }


    }


    private int GetCurrentIndex()
    {

        int currentIndex = -1;

        // Assumes that elements sit in player id order, with id 1 at child 0, so id 3 gives index
        // 2.
        OPlayer playerObj = PlayerModel.i.GetActivePlayer();

        if (playerObj != null)
            currentIndex = playerObj.id - 1;

        return currentIndex;
    }

    private void OnEnable()
    {

        // Handlers are passed as method groups; OnDisable removes the same ones, so a disabled
        // list receives no events.
        EventControl.i.StartListening("MoveModeToggle", ToggleMoveMode);
        EventControl.i.StartListening("ActivePlayerChanged", ScrollToPlayer);
        EventControl.i.StartListening("MissionCreated", SetList);
    }

    private void OnDisable()
    {

        EventControl.i.StopListening("MoveModeToggle", ToggleMoveMode);
        EventControl.i.StopListening("ActivePlayerChanged", ScrollToPlayer);
        EventControl.i.StopListening("MissionCreated", SetList);
    }

    void ScrollToPlayer()
    {

        int currentIndex = GetCurrentIndex();

        scrollRect.GetComponent<SnapScrollRect>().ScrollToIndex(currentIndex, 0.5f);

    }

    void Update()
    {
        
        // Check if it has to animated
        if (AnimationState != "inactive")
        {

            currentColour = NameField.color;

            // force Animation State in the end
            if (AnimationState == "fadeIn" && currentColour.ToString() == defaultColor.ToString())
            {

                AnimationState = "inactive";

            }
            else if (AnimationState == "fadeOut" && currentColour.ToString() == AnimatedColor.ToString())
            {

                // The text is swapped at full transparency, so the new name appears only while it
                // is invisible and then fades back in.
                AnimationState = "fadeIn";

                if (NameField)
                    NameField.SetText(nextName);

            }
            else if (AnimationState == "fadeIn")
            {

                NameField.color = Color.Lerp(currentColour, defaultColor, AnimationSpeedIn);

            }
            else if (AnimationState == "fadeOut")
            {

                NameField.color = Color.Lerp(currentColour, AnimatedColor, AnimationSpeedOut);

            }

        }
    }

    void ToggleMoveMode()
    {

        moveButtonPosition = MoveToggle.transform.position;

        // Slides the toggle to x = -10 over one second and flips it only when the slide ends.
        LeanTween.moveX(MoveToggle.gameObject, -10f, 1f).setOnComplete(ToggleMoveModeFinish).setEase(LeanTweenType.easeInBack);
    }

    void ToggleMoveModeFinish()
    {

        // The flip happens while the toggle is off screen; the return to the saved position starts
        // 0.1 seconds later.
        MoveToggle.isOn = !MoveToggle.isOn;

        LeanTween.move(MoveToggle.gameObject, moveButtonPosition, 1f).setEase(LeanTweenType.easeOutBack).setDelay(0.1f);

    }


    public void OnToggleMoveMode(bool isOn)
    {

        if (AppControl.i.env == AppControl.Environment.dev)
        {
            Debug.Log("OnToggleMoveMode");
        }

        // Check if move is locked
        if (MoveToggle.isOn == true && !PlayerModel.i.MoveUnlocked())
        {

            // Turning move on while it is locked shows a popup and forces the toggle back off,
            // leaving the elements unchanged.
            Popup.i.Show(LocaleModel.i.GetText("move_locked"), null, null, null);

            MoveToggle.isOn = false;

        } else {

            UnlockableListElement itemScript;
            int i;
            // Every element gets the toggle value; each one changes its player's mode only if the
            // mode differs.
            for (i = 0; i <= itemCount - 1; i++)
            {
                itemScript = scrollRect.content.GetChild(i).GetComponent<UnlockableListElement>();

                if (itemScript)
                    itemScript.ToggleMoveMode(MoveToggle.isOn);

            }

            if (Finger)
                Finger.SetActive(false);

        }

        

        // The freeze overlay shows whenever the toggle ends up off, including after a refused
        // unlock.
        if (MoveToggle.isOn == true)
        {
            SetFreeze(false);
        }
        else
        {
            SetFreeze(true);
        }


    }



    public void SetName(string name)
    {

        // Repeating the pending name does nothing; the first name is set at once, and later ones
        // go through the fade in Update.
        if (name != nextName)
        {

            if (string.IsNullOrEmpty(nextName))
            {

                nextName = name;

                if (NameField)
                    NameField.SetText(nextName);

            }
            else
            {

                nextName = name;
                AnimationState = "fadeOut";


            }

        }

    }
    public void ShowMoveButton(bool show = true)
    {

        MoveToggle.gameObject.SetActive(show);

    }
}
