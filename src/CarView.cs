using UnityEngine;

/// <summary>
/// Marks a car in the garage and a car prefab: its type and the object that holds its body.
/// </summary>
public class CarView : MonoBehaviour
{
    public CarType type;
    public GameObject view;
}
