/*
 * Represents one player in the unlockable list and shows its locked or unlocked view, a mission
 * icon, and a static or moving sprite for the player looked up by unlockableId. When selected, it
 * enlarges, enables its Animator, and pushes the player's name, move button state, freeze overlay
 * and toggle state to the owning UnlockableList. ToggleMoveMode writes the player's new mode
 * through PlayerModel and cross-fades the sprites to match.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnlockableListElement : MonoBehaviour
{
    
    public int unlockableId;

    public UnlockableList unlockableList;

    public Transform spriteStatic;
    public Transform spriteMove;

    public Transform lockedView;
    public Transform unlockedView;

    public Transform missionIcon;

    public Animator Animation;
    private OPlayer playerObj;

    /// <summary>
    /// The last requested mission-icon state, kept so that deselecting can restore the icon that
    /// selecting hid.
    /// </summary>
    private bool hasMission;

    /// <summary>
    /// Starts locked until setUnlocked runs; it decides which name SetSelected shows.
    /// </summary>
    private bool IsLocked = true;

    void Awake ()
    {

        Animation = this.GetComponentInChildren<Animator>();

        LoadPlayerObj();


    }

    void Start ()
    {

        // Called again because LoadPlayerObj does nothing once playerObj is set, so this only
        // retries when the Awake call failed.
        LoadPlayerObj();

    }

    public void SetMissionIcon(bool active = false)
    {

        if (missionIcon)
        {
            // hasMission changes only when an icon is assigned.
            hasMission = active;
            missionIcon.gameObject.SetActive(active);
        }

    }

    public void setUnlocked()
    {

        IsLocked = false;

        if (lockedView)
            lockedView.gameObject.SetActive(false);

        if (unlockedView)
            unlockedView.gameObject.SetActive(true);

    }

    private void LoadPlayerObj()
    {
        if (playerObj == null)
        {
            try
            {
                // A missing player leaves playerObj null and throws on the next line; the
                // exception is reported, and a later call retries.
                playerObj = PlayerModel.i.GetPlayerById(unlockableId);

                if (playerObj.CurrentMode == OPlayer.MoveMode.Move)
                {
                    SetSprite(true);
                }
                else
                {
                    SetSprite(false);
                }
            }
            catch (System.NullReferenceException e)
            {
                AppControl.i.SendError("UnlockableListElement LoadPlayerObj() " + e.StackTrace.ToString());
            }
        }
    }

    public void setLocked(string title)
    {

        IsLocked = true;

        if (unlockedView)
            unlockedView.gameObject.SetActive(false);

        if (lockedView)
            lockedView.gameObject.SetActive(true);
    }

    public void SetSelected(bool selected = true)
    {

        if (selected == true)
        {

            LoadPlayerObj();

            if (Animation)
                Animation.enabled = true;

            if (unlockableList && playerObj != null)
            {

                if (IsLocked == true)
                {
                    // Locked players show the localized unlock text with %s replaced by the count,
                    // e.g. 3 for three missions, and hide the move button and freeze overlay.
                    unlockableList.SetName(LocaleModel.i.GetText("ab_mission").Replace("%s", playerObj.MissionsNeededUnlock.ToString()));
                    unlockableList.ShowMoveButton(false);
                    unlockableList.SetFreeze(false);
                } else {

                    unlockableList.SetName(playerObj.PlayerName);
                    unlockableList.ShowMoveButton(true);

                    // Sets Freeze
                    if (playerObj.CurrentMode == OPlayer.MoveMode.Static)
                    {
                        unlockableList.SetFreeze(true);
                    }
                    else if (playerObj.CurrentMode == OPlayer.MoveMode.Move)
                    {
                        unlockableList.SetFreeze(false);
                    }

                    // Sets current mode corretly upon player selection
                    if (unlockableList.MoveToggle.isOn == true && playerObj.CurrentMode == OPlayer.MoveMode.Static)
                    {
                        unlockableList.MoveToggle.isOn = false;
                    }
                    else if (unlockableList.MoveToggle.isOn == false && playerObj.CurrentMode == OPlayer.MoveMode.Move)
                    {
                        unlockableList.MoveToggle.isOn = true;
                    }

                }

            }

            // Selected items grow to 1.4 in x and y over 0.2 seconds; their mission icon is hidden
            // while hasMission is kept.
            LeanTween.scale(this.gameObject, new Vector3(1.4f, 1.4f, 1), 0.2f);

            if (missionIcon)
                missionIcon.gameObject.SetActive(false);

        } else {



            if (Animation)
                Animation.enabled = false;

            LeanTween.scale(this.gameObject, new Vector3(1, 1, 1), 0.2f);

            // Restores the icon that was hidden on selection.
            SetMissionIcon(hasMission);
    
        }

    }

    public void ToggleMoveMode(bool isOn)
    {

        try
        {
            // Was off, so turn on
            if (isOn && playerObj.CurrentMode == OPlayer.MoveMode.Static)
            {

                PlayerModel.i.SetField("CurrentMode", OPlayer.MoveMode.Move, playerObj.id);

                SetSprite(true);

            } else if (!isOn && playerObj.CurrentMode == OPlayer.MoveMode.Move)
            {

                PlayerModel.i.SetField("CurrentMode", OPlayer.MoveMode.Static, playerObj.id);

                SetSprite(false);

            }
        } catch (System.NullReferenceException e) {
            AppControl.i.SendError("UnlockableListElement ToggleMoveMode() " + e.StackTrace.ToString());
        }          

    }

    private void SetSprite(bool move = false)
    {

        

        // Cross-fades over 0.3 seconds by tinting one sprite white and the other clear; both
        // sprites must be assigned.
        if (spriteStatic && spriteMove)
        {

            if (move)
            {

                LeanTween.color(spriteStatic.gameObject, Color.clear, 0.3f);
                LeanTween.color(spriteMove.gameObject, Color.white, 0.3f);
                   

            } else {

                LeanTween.color(spriteStatic.gameObject, Color.white, 0.3f);
                LeanTween.color(spriteMove.gameObject, Color.clear, 0.3f);

            }

        }

    }



}
