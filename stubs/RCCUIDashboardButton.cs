// Stand-in for the car-controller store package's dashboard button (RCCUIDashboardButton), used as the
// tow switch: beside a Button, a click switches towOn of the car controller.
using System;
using UnityEngine;
using UnityEngine.UI;

public class RCCUIDashboardButton : MonoBehaviour
{
    public event Action CarDecouple;

    void Awake()
    {
        var button = GetComponent<Button>();
        if (button) button.onClick.AddListener(OnClicked);
    }

    void OnClicked()
    {
        var car = FindObjectOfType<RCCCarControllerV2>();
        if (!car) return;
        car.towOn = !car.towOn;
        if (!car.towOn) CarDecouple?.Invoke();
    }
}
