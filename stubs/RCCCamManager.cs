// Stand-in for the car-controller store package's camera switcher (RCCCamManager).
using UnityEngine;

public class RCCCamManager : MonoBehaviour
{
    static readonly string[] modes = { "Chase", "Cockpit", "Top" };
    public int cameraChangeCount;

    // Next camera mode, wrapping to the first after the last.
    public void ChangeCamera()
    {
        cameraChangeCount++;
        if (cameraChangeCount < 0 || cameraChangeCount >= modes.Length) cameraChangeCount = 0;
        Debug.Log("Camera mode: " + modes[cameraChangeCount]);
    }
}
