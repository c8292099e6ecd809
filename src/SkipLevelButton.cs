/*
 * Lets the player skip a level through MIBEVO_Show's incentivized flow. Every frame, the button's
 * interactable state is set from IncentivizedAvailable. A click calls ShowIncentivized, and the
 * IncentivizedComplited event runs NextLevel. Both handlers are added in OnEnable and removed in
 * OnDisable, so they do not pile up when the object is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipLevelButton : MonoBehaviour {
    private Button skipLevelButton;

    private void Start()
    {
        skipLevelButton = GetComponent<Button>();
    }

    private void Update()
    {
        skipLevelButton.interactable = MIBEVO_Show.IncentivizedAvailable;
    }

    private void NextLevel()
    {
        // Progress rises only when this is the furthest unlocked mission and a later one exists.
        // For example, mission 3 with currentHighestLevel 3 and highestLevel 9 unlocks mission 4.
        if (PlayerData.missionLevel == PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel
            && PlayerData.missionLevel < PlayerData.levelPackInformation.CurrentLevelPackInfo.highestLevel)
        {
            PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel++;
            PlayerData.instance.SaveData();
        }
        GameManager.instance.NextLevel();
    }

    private void OnEnable()
    {
        // OnEnable can run before Start, so the button may not have been fetched yet.
        if (skipLevelButton == null)
        {
            skipLevelButton = GetComponent<Button>();
        }
        skipLevelButton.onClick.AddListener(MIBEVO_Show.Instance.ShowIncentivized);
        MIBEVO_Show.IncentivizedComplited += NextLevel;
    }

    private void OnDisable()
    {
        skipLevelButton.onClick.RemoveListener(MIBEVO_Show.Instance.ShowIncentivized);
        MIBEVO_Show.IncentivizedComplited -= NextLevel;
    }
}
