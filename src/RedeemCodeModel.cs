/*
 * Generates and checks ten-character redeem codes tied to a mission count, and reads, writes and
 * serializes the ORedeemCode entries in AppControl.i.PlayerData. A code mixes random characters
 * with check characters. One pair is derived from three of the random characters, and the other
 * comes from the checksums table for the given mission count. CheckCode recomputes the first pair
 * from a code and logs whether it matches. The field accessors follow the same reflection-by-id
 * pattern as the other model classes.
 */
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;

public class RedeemCodeModel 
{
    private static RedeemCodeModel instance;
    /// <summary>
    /// Maps each accepted mission count to one or two characters that GenerateRedeemCode writes
    /// into the code.
    /// </summary>
    private Dictionary <int, string> checksums = new Dictionary<int, string>();

    public RedeemCodeModel () 
    {            
        checksums[5] = "C";           
        checksums[15] = "E";          
        checksums[25] = "F";          
        checksums[35] = "AB";         
        checksums[45] = "BF";         
        checksums[55] = "AE";         
        checksums[65] = "BE";         
        checksums[75] = "01";         
        checksums[85] = "05";         
        checksums[95] = "06";         
        checksums[105] = "A";         
        checksums[115] = "B";
    }

    // enable as singleton
    public static RedeemCodeModel i {
        get {
            if (instance == null)
                instance = new RedeemCodeModel();
            return instance;
        }
    }

    public string GenerateRedeemCode (int missionCount) 
    {
        List<string> letters = new List<string>();
        List<string> codeArr = new List<string>();
        string code;

        // Only counts that appear in the table produce a code; any other count, such as 10,
        // returns an empty string.
        if (!checksums.ContainsKey (missionCount)) {
            return string.Empty;
        }

        string missionChecksum = checksums[missionCount];
        int i;

        letters.Add ("1");
        letters.Add ("2");
        letters.Add ("3");
        letters.Add ("4");
        letters.Add ("5");
        letters.Add ("6");
        letters.Add ("7");
        letters.Add ("8");
        letters.Add ("9");
        letters.Add ("a");
        letters.Add ("b");
        letters.Add ("c");
        letters.Add ("d");
        letters.Add ("e");
        letters.Add ("f");

        // code generieren
        for (i = 1 ; i<=10 ; i++) 
        {
            // i runs from 1 to 10 while codeArr fills in order. List positions 0, 1, 3, 4, 7 and 8
            // get random characters, and positions 2, 5, 6 and 9 get a "0" placeholder that the
            // check characters overwrite below.
            switch(i) 
            {
                case 1:
                case 2:
                case 4:
                case 5:
                case 8:
                case 9:
                    codeArr.Add (letters[UnityEngine.Random.Range(0,letters.Count-1)]);              
                    break;
                case 3:
                case 6:
                case 7:
                case 10:
                    codeArr.Add ("0");
                    break;
            }
        }

        // Prüfsumme berechnen
        string missionCheck1 = System.Convert.ToString(System.Convert.ToInt32 (codeArr[1].ToString(), 16) + System.Convert.ToInt32 (codeArr[3].ToString(), 16) + System.Convert.ToInt32 (codeArr[8].ToString(), 16),16);
        // missionCheck1 is the hex sum of positions 1, 3 and 8. For a, 3 and 9 the sum is 10+3+9 =
        // 22 = "16", so position 2 gets "1" and position 6 gets "6". A sum below 16, such as 1+2+3
        // = "6", has one digit, and position 6 gets the filler "g".
        codeArr[2] = missionCheck1[0].ToString();
        codeArr[5] = missionChecksum[0].ToString();

        if (missionCheck1.Length == 1) {
            codeArr[6] = "g";
        }
        else {
            codeArr[6] = missionCheck1[1].ToString();
        }

        // The table value fills positions 5 and 9 the same way, with "g" as the filler when the
        // value has only one character.
        if (missionChecksum.Length == 1) {
            codeArr[9] = "g";
        }
        else {
            codeArr[9] = missionChecksum[1].ToString();
        }
        
        // Code zusammensetzen
        code = string.Empty;
        for (i = 0 ; i < 10 ; i++) 
        {
            code = code + codeArr[i];         
        }
        // Uppercasing turns the filler into "G", which CheckCode uses to tell a one-character
        // value from a two-character one.
        code = code.ToUpper();
        
        return code;
    }

    public void CheckCode (string code ) 
    {
        // Expects a code of at least ten characters in the generated layout, with hex digits at
        // positions 1, 3 and 8. Shorter input throws IndexOutOfRangeException, and other
        // characters there make Convert.ToInt32 throw FormatException.
        string check1_1 = code[2].ToString();
        string check2_1 = code[5].ToString();

        // A "G" at position 6 or 9 marks a one-character value, so the second character is
        // appended only when it is something else.
        if (code[6].ToString() != "G") {
            check1_1 = check1_1 + code[6].ToString();
        }

        if (code[9].ToString() != "G") {
            check2_1 = check2_1 + code[9].ToString();
        }

        // Recomputes the sum the same way GenerateRedeemCode does and uppercases it to match the
        // stored characters. The outcome is only logged; the method returns nothing.
        string check1_2 = System.Convert.ToString(System.Convert.ToInt32 (code[1].ToString(), 16) + System.Convert.ToInt32 (code[3].ToString(), 16) + System.Convert.ToInt32 (code[8].ToString(), 16),16);
        check1_2 = check1_2.ToUpper();

        if (check1_1 == check1_2) {
            Debug.Log("code is valid (check1_2 "+check1_2+")");
        }
        else {
            Debug.Log("code is invalid (check1_2 "+check1_2+")");
        }
    }

    public string ToJSON() 
    {        
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        
        // codes
        foreach (ORedeemCode code in AppControl.i.PlayerData.RedeemCodes) 
        {
            // Each entry's JSON object is added to one outer object, which is returned as a
            // serialized string.
            json.Add(code.ToJSON());
        }
        
        return json.ToString();
    }

    /* generic field setter */
    public void SetField (string field, object value, int id = 1) 
    {
        foreach (ORedeemCode code in AppControl.i.PlayerData.RedeemCodes) 
        {
            if (code.id == id) {
                try {
                    // An unknown field name surfaces as the caught NullReferenceException. After
                    // the break, the not-found warning is logged as well, and both appear only in
                    // the dev environment.
                    FieldInfo f = typeof( ORedeemCode ).GetField( field );
                    f.SetValue( code, System.Convert.ChangeType(value, f.FieldType));
                    return;
                }
                catch (System.NullReferenceException) {
                    
                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogWarning("RedeemCodesModel SetField("+field+","+value+","+id+") NullReferenceException!");   
                    }

                    break;
                }                
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogWarning("RedeemCodesModel SetField("+field+","+value+","+id+") not found!");   
        }
    }

    /* generic field getter */
    public object GetField (string field, int id = 1) 
    {
        foreach (ORedeemCode code in AppControl.i.PlayerData.RedeemCodes) 
        {
            if (code.id == id) {
                try {
                    // Returns the boxed field value, or null when the field name or the entry id
                    // is unknown.
                    FieldInfo f = typeof( ORedeemCode ).GetField( field );
                    return f.GetValue( code );
                }
                catch (System.NullReferenceException) {

                    if(AppControl.i.env == AppControl.Environment.dev) {
                        Debug.LogWarning("RedeemCodesModel GetField("+field+","+id+") field not found!"); 
                    }
                    return null;                   
                }
            }
        }

        if(AppControl.i.env == AppControl.Environment.dev) {
            Debug.LogWarning("RedeemCodesModel GetField("+field+","+id+") entry not found!");   
        }
        return null;
    }  
  
}
