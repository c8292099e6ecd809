/*
 * Draws a straight line between two transforms with a LineRenderer and refreshes both ends every
 * frame.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class Rope : MonoBehaviour
{
    public Transform startPosition;
    public Transform endPosition;
    public float width =0.05f;
    [HideInInspector]
    public LineRenderer lr;
    private Vector3[] positions;
    

    private void Start()
    {
        // Setting the ends and the width in Start makes the first frame correct.
        positions = new[] {startPosition.position, endPosition.position};
        lr = GetComponent<LineRenderer>();
        lr.SetPositions(positions);
        lr.SetWidth(width,width);
    }

    private void Update()
    {
        // Builds a new array each frame from the current world positions of both ends.
        positions = new[] {startPosition.position, endPosition.position};
#pragma warning disable 618
        lr.SetPositions(positions);
#pragma warning restore 618
        // Re-enables the renderer every frame, so disabling it elsewhere lasts only until the next
        // Update.
        lr.enabled = true;
    }
}
