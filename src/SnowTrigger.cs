/*
 * Sets GameManager's inDirt flag while a Player-tagged collider is inside this trigger and clears
 * it on exit; Stay reasserts the flag on each physics step.
 */
using UnityEngine;

public class SnowTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = true;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
            GameManager.instance.inDirt = false;
    }
}
