/*
 * A ScriptableObject asset that lists every car and a driving mode. Clear resets progress, and the
 * lookups return the first match or null.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CarInfo", menuName = "Data/CarInfo")]
public class CarInformation : ScriptableObject {
    
    public List<CarInfo> carInfo;
    public enum DrivingMode {
        DRIVEMODE = 0,
        WORKMODE = 1
    }

    public DrivingMode currentDriveMode  = DrivingMode.DRIVEMODE;
    
    public void Clear()
    {
        for (int i = 0; i < carInfo.Count; i++)
        {
            carInfo[i].Bougth = false;
            carInfo[i].current = false;
            carInfo[i].EngineUpgrade = 0;
            carInfo[i].BrakeUpgrade = 0;
            carInfo[i].SteerUpgrade = 0;
        }
        // The first car is marked current so that currentCar is not null after a reset. An empty
        // list throws here.
        carInfo[0].current = true;
    }

    /// <summary>
    /// Returns null when no car has this type.
    /// </summary>
    public CarInfo GetCarOfType(CarType type) {
        return carInfo.FirstOrDefault(car => car.type == type);
    }
        
    /// <summary>
    /// Returns null if no car is marked current.
    /// </summary>
    public CarInfo currentCar => carInfo.FirstOrDefault(car => car.current == true);
}
