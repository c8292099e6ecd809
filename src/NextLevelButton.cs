/*
 * On enable, the button hides itself when the current mission is the pack's highest.
 */
using UnityEngine;

public class NextLevelButton : MonoBehaviour {


	void OnEnable () {
		if(PlayerData.missionLevel == PlayerData.levelPackInformation.CurrentLevelPackInfo.highestLevel){
			gameObject.SetActive(false);
		}
	}
}
