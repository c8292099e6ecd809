/*
 * Shows and sells engine, brake and steering upgrades for the car set by NewCar. Each upgrade
 * costs 300 plus 50 for each level already bought. It adds a fixed amount to the shown stat: 20
 * for engine and steering, 15 for brakes. A stat counts as maxed above level 15, which hides its
 * buy button and its bonus label. A purchase takes the gold, raises the level, refreshes the texts
 * and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeController : MonoBehaviour {
	public MenuController menu;
	public Text moneyText;
	public Text goldEngineText;
	public Text goldBreaksText;
	public Text goldSteerText;
	public Text engineUpText;
	public Text breaksUpText;
	public Text steerUpText;
	public Text engineLevelText;
	public Text breaksLevelText;
	public Text steerLevelText;

	public Button engineButton;
	public Button breaksButton;
	public Button towButton;
	private CarInfo plCar;
	public void UpdateMoney(){
		moneyText.text = PlayerData.Gold.ToString();
	}
	public void NewCar(CarInfo plCar){
		this.plCar = plCar;
		UpdateValues();
	}
	private void UpdateValues(){
		moneyText.text = PlayerData.Gold.ToString();
		if(!MaxEngineUpgrade){
			// For example, at EngineUpgrade 4 the price shown is 300 + 4 * 50 = 500.
			goldEngineText.text = (300 + plCar.EngineUpgrade * 50).ToString();
			engineUpText.text = "+ 20";
		}else{
			engineUpText.text = string.Empty;
		}
		
		if(!MaxBreaksUpgrade){
			goldBreaksText.text = (300 + plCar.BrakeUpgrade * 50).ToString();
			breaksUpText.text = "+ 15";
		}else{
			breaksUpText.text = string.Empty;
		}
		
		if(!MaxTiresUpgrade){
			goldSteerText.text = (300 + plCar.SteerUpgrade * 50).ToString();
			steerUpText.text = "+ 20";
		}
		else{
			steerUpText.text = string.Empty;
		}
		
		
		// Each shown stat is the original value plus its bonus per level, so engineOriginal 100 at
		// level 3 shows 160.
		engineLevelText.text = (plCar.engineOriginal + plCar.EngineUpgrade * 20).ToString();
		breaksLevelText.text = (plCar.brakeOriginal + plCar.BrakeUpgrade * 15).ToString();
		steerLevelText.text = (plCar.steerOriginal + plCar.SteerUpgrade * 20).ToString();
		HideUpgradeButtons();
	}
	bool MaxEngineUpgrade {
		get {return plCar.EngineUpgrade > 15;}
	}
	bool MaxBreaksUpgrade {
		get {return plCar.BrakeUpgrade > 15;}
	}
	bool MaxTiresUpgrade {
		get {return plCar.SteerUpgrade > 15;}
	}
	private  void HideUpgradeButtons(){
		engineButton.gameObject.SetActive(!MaxEngineUpgrade);
		breaksButton.gameObject.SetActive(!MaxBreaksUpgrade);
		// The tow button is the steering upgrade's buy button.
		towButton.gameObject.SetActive ((!MaxTiresUpgrade));
	}
	public void UpgradeEngine(){

		// Purchases are allowed through level 15, so sixteen purchases take a stat from 0 to 16,
		// after which MaxEngineUpgrade is true. Nothing happens when gold is short.
		if ( plCar.EngineUpgrade <= 15 && 300 + 50 * plCar.EngineUpgrade <= PlayerData.Gold){
			PlayerData.Gold -= (300 + 50 * plCar.EngineUpgrade);
			plCar.EngineUpgrade += 1;
			UpdateValues();
			PlayerData.instance.SaveData();
		}
	}
	public void UpgradeBreaks(){
		if ( plCar.BrakeUpgrade <= 15 && 300 + 50 * plCar.BrakeUpgrade <= PlayerData.Gold){
			PlayerData.Gold -= (300 + 50 * plCar.BrakeUpgrade);
			plCar.BrakeUpgrade += 1;
			UpdateValues();
			PlayerData.instance.SaveData();
		}
	}
	public void UpgradeSteering(){
		if ( plCar.SteerUpgrade <= 15 && 300 + 50 * plCar.SteerUpgrade <= PlayerData.Gold){
			PlayerData.Gold -= (300 + 50 * plCar.SteerUpgrade);
			plCar.SteerUpgrade += 1;
			UpdateValues();
			PlayerData.instance.SaveData();
		}
	}

}
