/*
 * Trigger on one tow tip. It remembers the last CarToEvacuate-tagged collider that entered it and
 * clears that reference when any such collider leaves.
 */
using UnityEngine;

public class Tow : MonoBehaviour
{
    public GameObject carToEvacuate = null;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "CarToEvacuate")
        {
            carToEvacuate = other.gameObject;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "CarToEvacuate")
        {
            carToEvacuate = null;
        }
    }
}
