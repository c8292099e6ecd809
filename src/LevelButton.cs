/*
 * Clicking records this button's pack and mission in PlayerData and saves it.
 */
using UnityEngine;
using UnityEngine.UI;


public class LevelButton : MonoBehaviour {

	public int mission;
	public int pack;
	
	public void CkickLevelButton()
	{
		PlayerData.missionPack = pack;
		PlayerData.missionLevel = mission;
		PlayerData.instance.SaveData();

	}
}
