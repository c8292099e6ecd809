/*
 * Turns a button into a two-state toggle for the player's car and mirrors the state on a
 * scrollbar. Each click while the car is below gear 5 flips the scrollbar between 0 and 1 and
 * applies the new value in ChangeGear. It then loads the matching sprite, "dr1" or "dr2", from
 * Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowGear : MonoBehaviour {
	public Scrollbar gearBoxScrollbar;
	public Button gearBoxButton;
	RCCCarControllerV2 rcc;
	void Start () {
		rcc = GameManager.instance.playerTransform.GetComponent<RCCCarControllerV2>();
		gearBoxButton.onClick.RemoveAllListeners ();
		gearBoxButton.onClick.AddListener(()=>{
			if(rcc.currentGear < 5){
				gearBoxScrollbar.value = Mathf.RoundToInt (gearBoxScrollbar.value) == 0 ? 1:0 ;
				ChangeGear(gearBoxScrollbar.value);
				gearBoxButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/dr" + Mathf.RoundToInt(gearBoxScrollbar.value + 1));
			}
		});
	}
	private void ChangeGear(float val){
		int gear = Mathf.RoundToInt(val);
		Debug.Log(gear);
		// Value 0 selects automatic gearing without reverse. Value 1 turns off automatic gearing,
		// sets gear 1 and sets reverse.
		if(gear == 0){
			gearBoxScrollbar.value = 0;
			rcc.changingGear = false;
			rcc.automaticGear = true;
			rcc.reverseGear = false;
		}
		else{
			gearBoxScrollbar.value = 1;
			rcc.changingGear = false;
			rcc.automaticGear = false;
			rcc.currentGear = 1;
			rcc.reverseGear = true;
		}
	}
}
