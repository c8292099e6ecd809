using UnityEngine;

public class TargetArrow : MonoBehaviour {

	public Transform target;
	// Update is called once per frame
	void Update () {
		// Turns the arrow's forward axis toward target every frame; target must be assigned.
		transform.LookAt(target);
	}
}
