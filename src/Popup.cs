/*
 * Uses the first child as the popup's visible body. Show sets the time scale to 0 and Close sets
 * it back to 1. Awake opens or closes the popup according to closeOnAwake. After each change the
 * object is renamed to its stored Name plus "[X]" when open or "[ ]" when closed, and any status
 * text, so the state can be read from the hierarchy.
 */
using UnityEngine;

public class Popup : MonoBehaviour {
	private GameObject _Back;
	private GameObject Back {
		get {
			if(_Back == null){
				_Back = transform.GetChild(0).gameObject;
			}
			return _Back;
		}
	}

	public bool closeOnAwake = false;
	[SerializeField] private string Name;
	string Status = string.Empty;

	public void SetStatus(string status){
		Status = status;
	}

	[ContextMenu("Get Name")]
	private void GetName(){
		Name = name;
	}
	public void SetName(){
		name = string.Format("{0} {1} {2}",Name,Back.activeInHierarchy ? "[X]" : "[ ]",string.IsNullOrEmpty(Status) ? string.Empty : string.Format("Status:=\"{0}\"",Status));
	}
	void Awake(){
		if(closeOnAwake){
			Close();
		}else{
			Show ();
		}
		SetName();
	}

	public virtual void Show() {
		Back.SetActive(true);
		Time.timeScale = 0;
		SetName();
	}
	public virtual void Close() {
		Back.SetActive(false);
		Time.timeScale = 1;
		SetName();
	}

	void OnValidate(){
		SetName();
	}
}
