using UnityEngine;

/// <summary>
/// Has no behaviour of its own; it only marks a wheel set.
/// </summary>
public class Wheeles : MonoBehaviour
{
}
