/*
 * Shows load progress by passing a float straight to and from its slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public Slider slider;

    public float value
    {
        get { return slider.value; }
        set { slider.value = value; }
    }
}
