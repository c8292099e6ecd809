// Stand-in for the car-controller store package (RCCCarControllerV2): the fields the game reads and
// writes, and Braking(). No driving is simulated.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public float engineTorque, brake, brakeInput, maxspeed = 180, steerHelper;
    public bool automaticGear = true, difflock, reverseGear, changingGear, steeringWheelControl, useAccelerometerForSteer, towOn, towCoupled;
    public int currentGear;

    // While the brake is applied the car comes to rest at once.
    public void Braking()
    {
        if (brakeInput <= 0) return;
        var rb = GetComponent<Rigidbody>();
        if (!rb) return;
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
    }
}
