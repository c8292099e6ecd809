/*
 * Builds one button per mission of a pack from a prefab, then locks or unlocks the buttons by the
 * player's progress. ShowLevels creates the buttons on first use, when the list is empty, disables
 * every button, then enables those from index 0 through the pack's currentHighestLevel, or all of
 * them in a debug build. Each button carries its mission index and pack id for LevelButton, and a
 * click hides this menu and opens the garage.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class LevelPackMenu : MonoBehaviour {

	public List<GameObject> levelButtons;

	public int packId;

	public GameObject levelButtonPrefab;
	public Transform levelButtonParent;

	public List<Sprite> levelCovers;

	[ContextMenu("CreateLevel")]
	public void CreateLevel()	{
		// The bound is inclusive, so a highestLevel of 4 makes five buttons, missions 0 to 4,
		// labelled "mission 1" to "mission 5".
		for (int i = 0; i <= PlayerData.levelPackInformation.levelPackInfo[packId].highestLevel; i++) {
			GameObject button = Instantiate(levelButtonPrefab);
			button.GetComponent<Transform>().SetParent(levelButtonParent);
			levelButtons.Add(button);
			button.transform.FindChild("Text").GetComponent<Text>().text = "mission "+ (i+1).ToString();
			button.transform.localScale = Vector3.one;
			levelButtons[i].GetComponent<LevelButton>().mission = i;
			levelButtons[i].GetComponent<LevelButton>().pack = packId;

			levelButtons[i].GetComponent<Button>().onClick.AddListener(()=>{ 
				gameObject.SetActive(false);
				MenuController.instance.ActivateGarage();
			});

			button.transform.FindChild("Mask").GetChild(0).GetComponent<Image>().sprite = levelCovers[Random.Range(0,levelCovers.Count)];
		}
	}


	public void ShowLevels()
	{

		if(levelButtons.Count == 0){
			CreateLevel();
		}

		int lastUnlocked = PlayerData.levelPackInformation.levelPackInfo [packId].currentHighestLevel;
		if (Debug.isDebugBuild) {
			lastUnlocked = levelButtons.Count - 1;
		}
			for (int i = 0; i <= levelButtons.Count - 1; i++) {
				levelButtons [i].transform.FindChild ("Mask").FindChild ("Lock").GetComponent<Image> ().enabled = true;
				levelButtons [i].transform.FindChild ("Mask").FindChild ("ImageCar").GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);
				Button button = levelButtons [i].GetComponent<Button> ();
				button.interactable = false;
			}

			// Also inclusive: a currentHighestLevel of 2 unlocks buttons 0, 1 and 2.
			for (int i = 0; i <= lastUnlocked; i++) {
				levelButtons [i].transform.FindChild ("Mask").FindChild ("Lock").GetComponent<Image> ().enabled = false;
				levelButtons [i].transform.FindChild ("Mask").FindChild ("ImageCar").GetComponent<Image> ().color = Color.white;
				Button button = levelButtons [i].GetComponent<Button> ();
				button.interactable = true;
			}
			// ShowLevels also records which pack is open.
			PlayerData.missionPack = packId;

	}

}
