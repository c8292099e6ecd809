/// <summary>
/// A Serializable snapshot of player settings, cars and level packs, written to and read from
/// PlayerData's binary save file.
/// </summary>
[System.Serializable]
public class GameData
{
    public CarType currentCar;
    public int steeringType;    
    public bool isTutorialCompleted;
    public bool menuSteeringChoose;

    public bool isLoadedFromGame;
    
    public CarInfo[] cars;
    public LevelPackInfo[] levelPackInfo;
}
