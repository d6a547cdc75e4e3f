using Welrinor;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Round-trip check of a HashSet&lt;string&gt; through WelrinorJsonConvert; logs an error naming the
/// platform when the set does not come back as exactly {"1","2","3"}.
/// </summary>
public class TestJsonConvert : MonoBehaviour
{
    HashSet<string> data = new HashSet<string>() ;
	// Use this for initialization
	void Start () 
    {
        Debug.Log("TestJsonConvert: " + data.ToWelrinorString());
        data.Clear();
        data.Add("1");
        data.Add("2");
        data.Add("3");
        // Duplicate adds are ignored by the set, so the expected count stays 3.
        data.Add("1");
        data.Add("3");
        Debug.Log("TestJsonConvert: " + IsOkay(data) + " : Before " + data.ToWelrinorString());
        string str = WelrinorJsonConvert.Serialize(data,string.Empty);
        data = WelrinorJsonConvert.Deserialize<HashSet<string>>(str);
        Debug.Log("TestJsonConvert: " + IsOkay(data) + " : After " + data.ToWelrinorString());
        if (!IsOkay(data))
        {
            Debug.LogError("Json convert failed on " + Application.platform) ;
            Debug.LogError(IsOkay(data) + " : After " + data.ToWelrinorString()) ;
        }
	}

    /// <summary>
    /// Count must be exactly 3 so extra elements produced by the round trip also fail the check.
    /// </summary>
    bool IsOkay(HashSet<string> val)
    {
        return val.Contains("1") && val.Contains("2") && val.Contains("3") && val.Count == 3;
    }
}
