using UnityEngine;

[ExecuteInEditMode]
public class DropFromPhysicks : MonoBehaviour
{
    /// <summary>
    /// Fetches or adds a Rigidbody, then toggles its gravity each time it runs.
    /// </summary>
    void Switch()
    {
        if ( rb == null)
            rb = GetComponent<Rigidbody>();
        if (rb == null)
            rb = gameObject.AddComponent<Rigidbody>();
        rb.useGravity = !rb.useGravity;
    }

    /// <summary>
    /// Offers Switch from the Inspector menu of this field.
    /// </summary>
    [ContextMenuItem("Use Physicks", "Switch")]
    public Rigidbody rb;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
