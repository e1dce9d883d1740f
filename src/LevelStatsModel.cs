/*
 * Gives lazy single-instance access to the level statistics held in
 * AppControl.i.PlayerData.LevelStats. It serializes them to one JSON string, and it reads or
 * writes one public field of one entry, chosen by its id, through reflection. Field names are
 * matched against the entry type's public fields at run time, so a wrong name only shows up as a
 * logged error in the dev environment and a null read.
 */
using SimpleJSON;
using UnityEngine;

public class LevelStatsModel
{
    #region Singleton
    static LevelStatsModel instance;

    public LevelStatsModel()
    {
    }

    /// <summary>
    /// The instance is created on first access, and later calls return the same object.
    /// </summary>
    public static LevelStatsModel i
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelStatsModel();
            }
            return instance;
        }
    }

    #endregion

    void Init()
    {
    }

    #region Data

    public void ResetData()
    {
    }

    public string ToJSON()
    {
        JSONClass rootJson = new JSONClass();

        // Each entry serializes itself and is added to the root object without a key.
        foreach (var d in AppControl.i.PlayerData.LevelStats)
        {
            JSONClass j = d.ToJSON();
            rootJson.Add(j);
        }

        return rootJson.ToString();
    }

    /// <summary>
    /// Scans for the first entry whose id matches and converts the value with Convert.ChangeType,
    /// so an int can be written into a float field. A missing field name breaks out of the loop, so
    /// in dev it logs both the exception error and the not-found error.
    /// </summary>
    public void SetField(string field, object value, int id = 1)
    {
        foreach (OLevelStats ds in AppControl.i.PlayerData.LevelStats)
        {
            if (ds.id == id)
            {
                try
                {
                    System.Reflection.FieldInfo fi = ds.GetType().GetField(field);
                    fi.SetValue(ds, System.Convert.ChangeType(value, fi.FieldType));
                    return;
                }
                catch (System.NullReferenceException)
                {
                    if (AppControl.i.env == AppControl.Environment.dev)
                    {
                        Debug.LogError("LevelStatsModel SetField(" + field + "," + value + "," + id + ") NullReferenceException!");
                    }
                    break;
                }
            }
        }

        if (AppControl.i.env == AppControl.Environment.dev)
        {
            Debug.LogError("LevelStatsModel SetField(" + field + "," + value + "," + id + ") not found!");
        }
    }

    /// <summary>
    /// Returns the boxed field value, or null when no entry has the id or when the field name does
    /// not exist.
    /// </summary>
    public object GetField(string field, int id = 1)
    {
        foreach (OLevelStats ds in AppControl.i.PlayerData.LevelStats)
        {
            if (ds.id == id)
            {
                try
                {
                    return ds.GetType().GetField(field).GetValue(ds);
                }
                catch (System.NullReferenceException)
                {
                    if (AppControl.i.env == AppControl.Environment.dev)
                    {
                        Debug.LogError("LevelStatsModel GetField(" + field + "," + id + ") field not found!");
                    }
                    return null;
                }
            }
        }

        if (AppControl.i.env == AppControl.Environment.dev)
        {
            Debug.LogWarning("LevelStatsModel GetField(" + field + "," + id + ") entry not found!");
        }

        return null;
    }

    #endregion
}
