using UnityEngine;

/// <summary>
/// Menu scene hub: opens the level packs and the garage, and keeps the car type chosen there.
/// </summary>
public class MenuController : MonoBehaviour
{
    public static MenuController instance;

    public CarType carType;
    public GarageMenu garage;
    public GameObject levelPacks;
    public LevelPackMenu[] packs;

    void Awake()
    {
        instance = this;
        carType = PlayerData.carInformation.currentCar.type;
        garage.Init();
        garage.UpdateMoney();
    }

    public void OpenLevels()
    {
        levelPacks.SetActive(true);
        foreach (LevelPackMenu pack in packs)
        {
            pack.gameObject.SetActive(true);
            pack.ShowLevels();
        }
    }

    public void ActivateGarage()
    {
        garage.gameObject.SetActive(true);
    }
}
