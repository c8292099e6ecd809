/*
 * Editor helper: Set lifts the object to height 256, casts a ray straight down and moves the
 * object to the hit point only if the hit collider is tagged Terrain.
 */
using UnityEngine;

public class CheckPointInstaller : MonoBehaviour
{
    [ContextMenu("Set")]
    public void Set()
    {
        Up();
        Ray ray = new Ray(transform.position, -Vector3.up);
        RaycastHit hit = new RaycastHit();
        Physics.Raycast(ray, out hit);
        if (hit.collider != null && hit.collider.gameObject.CompareTag("Terrain"))
            transform.position = hit.point;
    }

    void Up()
    {
        Vector3 pos = transform.position;
        pos.y = 256;
        transform.position = pos;
    }
}
