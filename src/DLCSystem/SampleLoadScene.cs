/*
 * Lets a UI event ask DLCManager to open the first scene in the named bundle.
 */
using UnityEngine;

namespace DLCSystem
{
    public class SampleLoadScene : MonoBehaviour
    {
        [SerializeField] string bundleName;

        public void StartLoadScene()
        {
            DLCManager.Instance.LoadSceneFromDLC(bundleName);
        }
    }
}
