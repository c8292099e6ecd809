// Stand-in for the ads store package (MIBEVO_Show): every ad is shown at once and a rewarded ad
// always counts as watched.
using System;
using UnityEngine;

public class MIBEVO_Show
{
    static MIBEVO_Show instance;
    public static MIBEVO_Show Instance => instance ??= new MIBEVO_Show();
    public static bool IncentivizedAvailable => true;
    public static event Action IncentivizedComplited;

    public void ShowNow() => Debug.Log("Ad shown");

    public void ShowIncentivized()
    {
        Debug.Log("Rewarded ad shown");
        IncentivizedComplited?.Invoke();
    }

    internal static void Clear()
    {
        instance = null;
        IncentivizedComplited = null;
    }
}
