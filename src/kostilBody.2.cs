/*
 * Damps sudden jumps in a rigidbody's velocity. It checks once when enabled and then after each
 * physics step, comparing the current velocity with the previous one. If they differ by more than
 * RangeLimitChange, the velocity is replaced by the previous one scaled by downChange, or by
 * downChange squared when the jump is at least twice the limit.
 */
using UnityEngine;
using System.Collections;

public class kostilBody : MonoBehaviour {

public Rigidbody SelfRigidbody;

public Vector3 curentVelosVector3 = new Vector3();
public Vector3 oldVelosVector3 = new Vector3();

public float RangeLimitChange = 0.5f;
public float downChange = 0.9f;
	private void OnEnable () {
		oldVelosVector3 = SelfRigidbody.velocity;
		StartCoroutine(UpdateVelocity());
	}
	private void OnDisable () {
		StopAllCoroutines();
	}
	IEnumerator UpdateVelocity(){
		while(true){
			curentVelosVector3 = SelfRigidbody.velocity;
			float distanceDelta = Vector3.Distance(oldVelosVector3 , curentVelosVector3);
			// With a limit of 0.5 and a factor of 0.9, a jump of 0.7 gives the old velocity times
			// 0.9, and a jump of 1.2 gives it times 0.81.
			if(distanceDelta > RangeLimitChange){
				if(distanceDelta < RangeLimitChange*2){
					SelfRigidbody.velocity = new Vector3( oldVelosVector3.x* downChange, oldVelosVector3.y* downChange, oldVelosVector3.z* downChange);
				}else{
					SelfRigidbody.velocity = new Vector3( oldVelosVector3.x* downChange* downChange, oldVelosVector3.y* downChange* downChange, oldVelosVector3.z* downChange* downChange);
				}
			}
			
			
			oldVelosVector3 = SelfRigidbody.velocity;
			
			yield return new WaitForFixedUpdate();
		}
	
	}
}
