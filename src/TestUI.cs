/*
 * Test overlay active only in debug builds. Start shows the current mission level. In Update, M
 * toggles a mission input field, Enter takes the first number typed, saves it as the mission
 * level, sets that mission and restarts, and T toggles the Back object.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class TestUI : MonoBehaviour
{
    public GameObject   Back;
    public Text         TestInfo;
    public InputField   Mission;
    public List<string> Lines;

    public void Start()
    {
        if (Debug.isDebugBuild)
        {
            TestInfo.gameObject.SetActive(true);
            Lines = new List<string>();
            Add("LEVEL: " + PlayerData.missionLevel);

            Show();
        }
    }

    /// <summary>
    /// Creates Lines on first use, so Add works even when Start did not build the list.
    /// </summary>
    void Add(string debugString)
    {
        if (Lines == null)
        {
            Lines = new List<string>();
        }
        Lines.Add(debugString);
    }

    void Show()
    {
        if (Lines == null)
        {
            return;
        }
        
        // Rebuilds the whole text on each call, ending every line with a newline.
        TestInfo.text = string.Empty;
        foreach (var line in Lines)
        {
            TestInfo.text += line + '\n';
        }
    }

    void Update()
    {
        if (Debug.isDebugBuild)
        {
            if (Input.GetKeyDown(KeyCode.M))
            {
                Mission.gameObject.SetActive(!Mission.gameObject.activeInHierarchy);

                if (Mission.gameObject.activeInHierarchy)
                {
                    Mission.text = string.Empty;
                    Mission.Select();
                }
            }

            if ( Input.GetKeyDown( KeyCode.Return ) || Input.GetKeyDown( KeyCode.KeypadEnter ) )
            {
                if (Mission.gameObject.activeInHierarchy )
                {
                    string text = Mission.text;

                    // Takes the first run of digits: "mission 12a" gives 12. Input with no digits
                    // gives an empty match, TryParse fails and only the field closes.
                    Match match = Regex.Match( text, "[0-9]+" );

                    Debug.Log(match.Value);

                    int result = 0;
                    // A number too large for int also fails TryParse, so the level stays
                    // unchanged.
                    if( int.TryParse( match.Value, out result ) )
                    {
                        PlayerData.missionLevel = result;
                        PlayerData.instance.SaveData();

                        GameManager.instance.taskController.SetMission(result);
                        GameManager.instance.Restart();
                    }

                    Mission.gameObject.SetActive( false );
                }
            }

            if (Input.GetKeyDown(KeyCode.T))
                Back.SetActive(!Back.activeInHierarchy);
        }
    }
}
