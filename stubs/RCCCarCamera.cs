// Stand-in for the car-controller store package's camera (RCCCarCamera): only the car it follows.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;
}
