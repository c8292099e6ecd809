/*
 * Base for car modifications. On Start it takes the car controller and calls DoModification. By
 * default that sets steerHelper to the steering value and adds the engine and brake bonuses, and
 * subclasses override it.
 */
using UnityEngine;

[RequireComponent(typeof(RCCCarControllerV2))]
public abstract class Modifications : MonoBehaviour {
	protected RCCCarControllerV2 rcc;
	protected float engineModification;
	protected float brakeModification;
	protected float steerModification;
	void Start () {
		rcc = gameObject.GetComponent<RCCCarControllerV2>();
		Debug.Log("применение модификаций");
		DoModification ();
	}
	protected virtual void DoModification (){
		rcc.steerHelper = steerModification;
		rcc.engineTorque += engineModification;
		rcc.brake += brakeModification;
	}
}
