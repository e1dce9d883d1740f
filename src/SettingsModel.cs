/*
 * Reads and writes fields of the OSettings entries in AppControl.i.PlayerData by field name,
 * through a lazily created singleton. Both accessors default to entry id 1 and locate the field by
 * reflection. Failures are logged only in the dev environment.
 */
using System.Reflection;
using UnityEngine;

public class SettingsModel 
{
    private static SettingsModel instance;

    public SettingsModel ()
    { 
      
    }

    // enable as singleton
    public static SettingsModel i {
      get {
          if (instance == null)
              instance = new SettingsModel();
          return instance;
      }
    }

    void Init() 
    {
    }


    /* generic field setter */
    public void SetField (string field, object value, int id = 1) 
    {    
        foreach (OSettings settings in AppControl.i.PlayerData.Settings) 
        {
            if (settings.id == id) {
                try {
                    // An unknown name leaves f null, so SetValue throws the caught
                    // NullReferenceException. ChangeType converts the value to the field's type,
                    // as with the int 1 that the tutorials pass for the int field Tutorial.
                    FieldInfo f = typeof( OSettings ).GetField( field );
                    f.SetValue( settings, System.Convert.ChangeType(value, f.FieldType));
                    return;
                }
                catch (System.NullReferenceException) {
                    
                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogError("SettingsModel SetField("+field+","+value+","+id+") NullReferenceException!");   
                    }

                    // Breaking out of the loop means the not-found error below is logged after the
                    // exception message.
                    break;
                }                
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogError("SettingsModel SetField("+field+","+value+","+id+") not found!");   
        }
    }

    /* generic field getter */
    public object GetField (string field, int id = 1) 
    {
        foreach (OSettings settings in AppControl.i.PlayerData.Settings) 
        {
            if (settings.id == id) {
                try {
                    // Callers cast the result, as ShowAppId does to string, so they must expect
                    // null from an unknown field or a missing entry.
                    FieldInfo f = typeof( OSettings ).GetField( field );
                    return f.GetValue( settings );
                }
                catch (System.NullReferenceException) {

                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogError("SettingsModel GetField("+field+","+id+") field not found! ->"+settings.Premium); 
                    }
                    return null;                   
                }
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogWarning("SettingsModel GetField("+field+","+id+") entry not found!");   
        }
        return null;
    }
}
