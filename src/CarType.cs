/// <summary>
/// One member per car in Resources/Data/CarInfo; the car prefabs in Resources/Cars are named after
/// these members.
/// </summary>
public enum CarType
{
    RedPickup,
    CraneTruck,
    LoggingTruck
}
