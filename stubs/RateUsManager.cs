// Stand-in for the rate-us store package (AppAdvisory.VSRATE.RateUsManager).
using UnityEngine;

namespace AppAdvisory.VSRATE
{
    public class RateUsManager
    {
        public static void ShowRateUsMessage() => Debug.Log("Rate us: do you enjoy the game? Please rate it!");
    }
}
