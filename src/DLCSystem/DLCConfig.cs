using System;
using System.Collections.Generic;
using UnityEngine;

namespace DLCSystem
{
    /// <summary>
    /// The names of the downloadable bundles (Resources/dlcConfig).
    /// </summary>
    public class DLCConfig : ScriptableObject
    {
        public List<DLCData> dlcList;
    }

    [Serializable]
    public class DLCData
    {
        public string name;
    }
}
