/*
 * At start, adds the current car's upgrade levels to the RCC controller on the same object. It
 * then removes itself, so the bonus is applied once.
 */
using UnityEngine;

public class RefreshUpgrade : MonoBehaviour
{
    void Start()
    {
        RCCCarControllerV2 rcc = this.GetComponent<RCCCarControllerV2>();
        CarInfo currentCar = PlayerData.carInformation.currentCar;
        if (currentCar != null)
        {
            // Each level adds 300; for example, engine level 2 adds 600 torque.
            rcc.engineTorque += 300 * currentCar.EngineUpgrade;
            rcc.brake += 300 * currentCar.BrakeUpgrade;
        }
        Destroy(this);
    }
}
