/// <summary>
/// The mission points named in Resources/Data/missions; each value is the number in the name of
/// its point under MissionaPoints.
/// </summary>
public enum PointType
{
    Garage = 1,
    Farm = 2,
    Bridge = 3,
    Lake = 4,
    Village = 5,
    Forest = 6,
    Quarry = 7,
    Sawmill = 8
}
