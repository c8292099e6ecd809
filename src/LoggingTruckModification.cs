/*
 * Adds the engine and brake bonuses to the car controller and adds a fifth of the steering bonus
 * to the Manipulator's sensitivity.
 */
using UnityEngine;

[RequireComponent(typeof(Manipulator))]
public class LoggingTruckModification : Modifications {
	protected override void DoModification ()
	{
		rcc.engineTorque += engineModification;
		rcc.brake += brakeModification;
		Manipulator manipulator = gameObject.GetComponent<Manipulator>();
		manipulator.sensitivity += steerModification/5f;
	}
}
