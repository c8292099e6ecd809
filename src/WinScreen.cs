/*
 * Shows the win screen. It calls GameManager's Pause, plays the "win" sound and animation, and
 * counts the reward text up from 0 over money_anim_time seconds. The count uses unscaled time, so
 * it runs even when the time scale is 0, and it ends by showing the exact reward.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class WinScreen : MonoBehaviour {
	public Text money;
	public Animator anim;
	
	int reward = 0;
	float money_anim_time = 1f;



	[ContextMenu("Show")]
	public void Show(int reward){
		GameManager.instance.Pause();
		gameObject.SetActive(true);
		AudioManager.instance.PlaySound("win");
		this.reward = reward;
		anim.Play("WinScreen");
		AE_ShowMoney();
	}
	public void AE_ShowMoney(){
		StartCoroutine("cr_MoneyTick");
	}
	IEnumerator cr_MoneyTick(){
		float t = 0;
		int val_at_tick = 0;
		while(t < money_anim_time) {
			float percent = t/money_anim_time;
			// For example, with a reward of 400, a quarter of the way through the text reads 100.
			val_at_tick = (int)(reward * percent);
			money.text = val_at_tick.ToString();
			t += Time.unscaledDeltaTime;
			yield return null;
		}
		money.text = reward.ToString();
	}

}
