/*
 * Asset holding one LevelPackInfo per mission pack. CurrentLevelPackInfo returns the entry
 * selected by PlayerData.missionPack, and Clear resets progress so that only the first pack has
 * level 1 unlocked.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "LeveLPackInformation", menuName = "Data/LeveLPackInformation")]
public class LevelPackInformation : ScriptableObject
{
    public List<LevelPackInfo> levelPackInfo;

    public LevelPackInfo CurrentLevelPackInfo
    {
        // Indexes the list directly, so a missionPack outside the list throws instead of returning
        // null.
        get { return levelPackInfo[PlayerData.missionPack]; }
    }

    public void Clear()
    {
        levelPackInfo[0].currentHighestLevel = 1;

        for (int i = 1; i < levelPackInfo.Count; i++)
            levelPackInfo[i].currentHighestLevel = 0;
    }
}

[Serializable]
public class LevelPackInfo
{
    public string SceneName;
    public int currentHighestLevel
    {
        get { return _currentHighestLevel;}
        set { _currentHighestLevel = value; }
    }
    [SerializeField]
    private int _currentHighestLevel;
    public int highestLevel;
    public bool isDLC;
}
