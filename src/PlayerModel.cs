/*
 * Looks up, unlocks and activates entries of AppControl.i.PlayerData.Players through a lazily
 * created singleton. Unlock checks compare a player's MissionsNeededUnlock with the mission
 * counter from MissionModel. SetActivePlayer runs those checks before it flips IsActive flags
 * through the reflection-based SetField. Every lookup walks the list in order and stops at the
 * first matching id.
 */
using System.Reflection;
using UnityEngine;

public class PlayerModel
{
    private static PlayerModel instance;

    public PlayerModel ()
    {
      
    }

    // enable as singleton
    public static PlayerModel i {
      // The instance is created on first access, and later calls return the same object.
      get {
          if (instance == null)
              instance = new PlayerModel();
          return instance;
      }
    }

    void Init() 
    {
    }

    public void ResetData () {
    }

    /* check if player has played min amount of games */
    public bool MoveUnlocked () 
    {
         // GetField returns a boxed float for this float field. If there is no stats entry with id
         // 1 it returns null and this cast throws.
         if ((float)StatsModel.i.GetField("MissionCounter") >= AppControl.i.MissionsNeededPlayerMove) {
             return true;
         }
         return false;
    }

    /* get next player for unlocking */
    public OPlayer GetNextUnlockable (MissionInfo missionInfo = null) 
    {
        if(missionInfo == null) {
            missionInfo = MissionModel.i.GetMissionInfo();
        }

        OPlayer nextPlayer = null; 
        // -1 marks that no candidate has been found yet; after that it holds the lowest
        // requirement seen so far.
        int MissionsLeft = -1; 

        foreach (OPlayer player in AppControl.i.PlayerData.Players) 
        {
            // Only still-locked players count, and the smallest requirement wins. With a counter
            // of 7 and requirements 0, 5, 10 and 20 the result is the player needing 10. It is
            // null when every player is unlocked, and on equal requirements the earlier list entry
            // wins.
            if(player.MissionsNeededUnlock > missionInfo.missionCounter) 
            {
                if(MissionsLeft == -1 || player.MissionsNeededUnlock < MissionsLeft) 
                {
                    nextPlayer = player;
                    MissionsLeft = player.MissionsNeededUnlock;
                }
            }
        }

        return nextPlayer;
    }

    /* check if player exists */
    public bool CheckPlayerExists(int playerId) 
    {
        foreach (OPlayer player in AppControl.i.PlayerData.Players) 
        {
            if (player.id == playerId) {
                return true;
            }
        }
        return false;
    }

    /* set player active */
    public bool SetActivePlayer(int playerId) 
    {
        if(CheckPlayerExists(playerId)) {
            // A player that exists but is still locked is refused, and no IsActive flag changes.
            if(!IsPlayerUnlocked(playerId)) {

                if(AppControl.i.env == AppControl.Environment.dev) {
                    Debug.Log("SetActivePlayer("+playerId+") player not yet unlocked");
                }

                return false;
            }
            // Activates the target and deactivates every other active player, so only the target
            // stays active; entries already in the right state are skipped.
            foreach (OPlayer player in AppControl.i.PlayerData.Players)
            {
                if (player.id == playerId && player.IsActive==false) {
                    SetField("IsActive", true, player.id);
                }
                else if (player.id != playerId && player.IsActive==true) {
                    SetField("IsActive", false, player.id);
                }
            }
            return true; // player set to active
        } 

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("SetActivePlayer("+playerId+") player not found");
        }
        return false; // player not found
    }


    /* get active player */
    public OPlayer GetActivePlayer() 
    {
        foreach (OPlayer player in AppControl.i.PlayerData.Players)
        {
            // Returns the first active player in list order, or null if none is active.
            if (player.IsActive) {                
                return player;
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("GetActivePlayer() no active player found");
        }
        return null;
    }


    /* get player by id */
    public OPlayer GetPlayerById(int playerId) 
    {
        foreach (OPlayer player in AppControl.i.PlayerData.Players)
        {
            if (player.id == playerId) {                
                return player;
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.Log("GetPlayerById("+playerId+") player not found");
        }
        return null;
    }

    public bool IsPlayerUnlocked(int playerId) {
        
        OPlayer player = GetPlayerById(playerId);
        if(player == null) {
            return false;            
        }

        MissionInfo missionInfo = MissionModel.i.GetMissionInfo();
        // A player stays locked while the requirement exceeds the counter, so one needing 5 is
        // unlocked at a counter of exactly 5. Without mission info the player counts as locked.
        if(missionInfo == null || player.MissionsNeededUnlock > missionInfo.missionCounter) {            
            return false; // player not yet unlocked                                                           
        }
        
        return true; // player unlocked 
    }

    /* generic field setter */
    public void SetField(string field, object value, int id = 1) 
    {
        foreach (OPlayer player in AppControl.i.PlayerData.Players) 
        {
            if (player.id == id) {
                try {
                    // For a name that is not a public field of OPlayer, GetField yields null and
                    // SetValue throws the NullReferenceException caught below. Convert.ChangeType
                    // turns the value into the field's type, and its conversion errors are not
                    // caught here.
                    FieldInfo f = typeof( OPlayer ).GetField( field );
                    f.SetValue( player, System.Convert.ChangeType(value, f.FieldType));
                    return;
                }
                catch (System.NullReferenceException) {

                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogError("PlayerModel SetField("+field+","+value+","+id+") NullReferenceException!");   
                    }

                    // Leaving the loop means the not-found message below is logged as well; both
                    // messages appear only in the dev environment.
                    break;
                }                
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogError("PlayerModel SetField("+field+","+value+","+id+") not found!");   
        }
    }

    /* generic field getter */
    public object GetField (string field, int id = 1) 
    {
        foreach (OPlayer player in AppControl.i.PlayerData.Players) 
        {
            if (player.id == id) {
                try {
                    // An unknown field name or a missing player id both give null, so callers must
                    // handle null before casting.
                    FieldInfo f = typeof( OPlayer ).GetField( field );
                    return f.GetValue( player );
                }
                catch (System.NullReferenceException) {

                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogError("PlayerModel GetField("+field+","+id+") field not found!"); 
                    }
                    return null;                   
                }
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogWarning("PlayerModel GetField("+field+","+id+") entry not found!");   
        }
        return null;
    }
}
