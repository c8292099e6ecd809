/*
 * Caches the sibling CarEvacuation component at start and exposes a logs rigidbody array.
 */
using UnityEngine;

public class LogKostil : MonoBehaviour {

    CarEvacuation ce;
    public Rigidbody[] logs;

    // Use this for initialization
    void Start () {
        ce = GetComponent<CarEvacuation>();
	}

    void FixedUpdate()
    {
        
    }
}
