/*
 * Gives named access to the OStats entries in AppControl.i.PlayerData and serializes them, through
 * a lazily created singleton. ToJSON combines the OStats.ToJSON output of every entry into one
 * string. SetField and GetField find an entry by id, default 1, and the field by reflection.
 * Errors are logged only in the dev environment.
 */
using System.Reflection;
using UnityEngine;

public class StatsModel 
{
    private static StatsModel instance;

    public StatsModel ()
    {
      
    }

    // enable as singleton
    public static StatsModel i {
      get {
          if (instance == null)
              instance = new StatsModel();
          return instance;
      }
    }

    void Init() 
    {
    }

    public void ResetData () 
    {        
    }

    public string ToJSON() 
    {        
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        
        // stats        
        foreach (OStats stats in AppControl.i.PlayerData.Stats) 
        {
            // Each stats entry adds its own object to the outer one.
            json.Add(stats.ToJSON());
        }
        
        return json.ToString();
    }

    /* generic field setter */
    public void SetField (string field, object value, int id = 1) 
    {
        foreach (OStats stats in AppControl.i.PlayerData.Stats) 
        {
            if (stats.id == id) {
                try {
                    // An unknown field name surfaces as the caught NullReferenceException.
                    // ChangeType converts the value first, such as an int into a float counter,
                    // and its errors are not caught.
                    FieldInfo f = typeof( OStats ).GetField( field );
                    f.SetValue( stats, System.Convert.ChangeType(value, f.FieldType));
                    return;
                }
                catch (System.NullReferenceException) {
                    
                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogError("StatsModel SetField("+field+","+value+","+id+") NullReferenceException!");   
                    }

                    // After the break, the not-found message is logged as well.
                    break;
                }                
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogError("StatsModel SetField("+field+","+value+","+id+") not found!");   
        }
    }

    /* generic field getter */
    public object GetField (string field, int id = 1) 
    {
        foreach (OStats stats in AppControl.i.PlayerData.Stats) 
        {
            if (stats.id == id) {
                try {
                    FieldInfo f = typeof( OStats ).GetField( field );
                    // Returns the boxed value, a float for the counters. PlayerModel.MoveUnlocked
                    // casts MissionCounter straight to float, so entry 1 must exist.
                    return f.GetValue( stats );
                }
                catch (System.NullReferenceException) {

                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogError("StatsModel GetField("+field+","+id+") field not found!"); 
                    }
                    return null;                   
                }
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogWarning("StatsModel GetField("+field+","+id+") entry not found!");   
        }
        return null;
    }  
}
