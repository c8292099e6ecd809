/*
 * Opens a map in a popup by enabling the map camera and placing the player and target markers at
 * the screen points where that camera sees them. The target is the object tagged "Finish". The
 * player marker is turned by the player's negated yaw so it matches the player's heading. Closing
 * the map closes the popup and disables the camera.
 */
using UnityEngine;
using System.Collections;

public class MapPopup : MonoBehaviour {
	private Popup _popup;
	public Camera MapCamera;

	public RectTransform PlayerMark;
	public RectTransform TargetMark;

	public Transform Player;
	public Transform Target;

	public Transform MainTerrain;

	private Popup popup {
		get {
			if(_popup == null){
				_popup = GetComponent<Popup>();
			}
			return _popup;
		}
	}
	void Start(){
		if(popup.closeOnAwake){
			Close();
		}
	}

	public void Show(){
		popup.Show();
		MapCamera.enabled = true;
		Player = GameManager.instance.playerTransform;
		Target = GameObject.FindGameObjectWithTag("Finish").transform;

		PlayerMark.anchoredPosition = RectTransformUtility.WorldToScreenPoint(MapCamera,Player.position);
		PlayerMark.localEulerAngles = new Vector3(0,0,-Player.eulerAngles.y);
		TargetMark.anchoredPosition = RectTransformUtility.WorldToScreenPoint(MapCamera,Target.position);
	}
	IEnumerator DisableCamera(){
		float timeWait = 0;
		while(timeWait <= 0.5f) {
			yield return null;
			timeWait += Time.unscaledDeltaTime;
		}
		MapCamera.enabled = false;
	}
	public void Close(){
		popup.Close();
		MapCamera.enabled = false;
	}
}
