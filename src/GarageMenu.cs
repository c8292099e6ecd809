/*
 * Drives the garage screen. On enable it swaps to the garage camera, gathers the CarView children
 * under GarageCars once, selects the car matching the menu's chosen type and shows it. Browsing
 * changes numberCar, which indexes both CarList and PlayerData.carInformation.carInfo, so the two
 * lists must share one order. ClickButtonBuy either buys the shown car with gold or, if it is
 * owned, loads the selected pack's scene. Init must run before OnEnable, since only Init sets
 * menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class GarageMenu : MonoBehaviour
{
    public GameObject buyTextObject;
    public GameObject goButton;
    public GameObject buyButton;
    public Text CostText;
    public Text MoneyText;
    public GameObject CameraGameObject;
    public GameObject MainCamera;
    public Transform GarageCars;
    public List<CarView> CarList;
    public int numberCar;
    [SerializeField]
    private int countCar;

    private CarInfo playerCurrentCar;
    private MenuController menu;
    public UpgradeController upgradeController;

    public GameObject loadingBack;

    public void Init()
    {
        numberCar = 0;
        countCar = PlayerData.carInformation.carInfo.Count;
        menu = FindObjectOfType<MenuController>();
    }

    void OnEnable()
    {
        if (CameraGameObject != null)
        {
            CameraGameObject.SetActive(true);
        }
        if (MainCamera != null)
        {
            MainCamera.SetActive(false);
        }
        // The list is gathered from GarageCars only when empty, so later enables reuse it; every
        // car starts hidden.
        if (CarList == null || (CarList != null && CarList.Count == 0))
        {
            CarList = new List<CarView>(GarageCars.GetComponentsInChildren<CarView>());
            foreach (var item in CarList)
            {
                item.gameObject.SetActive(false);
            }
        }

        countCar = PlayerData.carInformation.carInfo.Count();
        Debug.Log(countCar);
        // Selection follows the car type chosen in the menu; numberCar then indexes both CarList
        // and the saved car list.
        var selectedCar = CarList.FirstOrDefault(car => car.type == menu.carType);
        numberCar = CarList.IndexOf(selectedCar);
        Debug.Log(numberCar);
        SetCurrentCar();
        ShowSelectCar();
        var helper = Instantiate(Resources.Load("Prefabs/Helper")) as GameObject;
        helper.GetComponentInChildren<Text>().text = "Remember - sometimes it’s better to upgrade your present truck to buy new one. / It’s good to have a choice, but spend your cash wisely.";
    }
    void OnDisable()
    {
        if (MainCamera != null)
        {
            MainCamera.SetActive(true);
        }
        if (CameraGameObject != null)
        {
            CameraGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Wraps around: with 4 cars, 3 + 1 gives 4 % 4 = 0; 0 - 1 gives -1, which C#'s % keeps
    /// negative, so it is set to 3.
    /// </summary>
    public void Swype(int dir)
    {
        //дошли до крайности массива
        numberCar += dir;
        numberCar %= CarList.Count;
        if (numberCar < 0) numberCar = CarList.Count - 1;
        ShowSelectCar();
    }

    public void UpdateMoney()
    {
        MoneyText.text = PlayerData.Gold.ToString();
    }

    /// <summary>
    /// carId indexes PlayerData's car list directly, so button ids follow that list's order.
    /// </summary>
    public void CarButton(int carId)
    {
        numberCar = carId;
        playerCurrentCar = PlayerData.carInformation.carInfo[numberCar];
        SetCurrentCar();
        this.ShowSelectCar();
    }

    /// <summary>
    /// Отображение выбранной машины и информации о ней
    /// </summary>
    public void ShowSelectCar()
    {
        SetCurrentCar();
        menu.carType = CarList[numberCar].type;
        MoneyText.text = PlayerData.Gold.ToString();
        SetCurrentCar();
        foreach (var t in CarList)
        {
            t.gameObject.SetActive(false);
        }
        CarList[numberCar].gameObject.SetActive(true);
        MoneyText.text = PlayerData.Gold.ToString();
        if (!playerCurrentCar.Bougth)
        {
            CostText.text = playerCurrentCar.Priсe.ToString();
        }

        buyButton.SetActive(!playerCurrentCar.Bougth);
        buyTextObject.SetActive(!playerCurrentCar.Bougth);
        goButton.gameObject.SetActive(playerCurrentCar.Bougth);
        upgradeController.NewCar(playerCurrentCar);
    }

    /// <summary>
    /// нажатие на кнопку купить
    /// </summary>
    public void ClickButtonBuy()
    {
        if (playerCurrentCar.Bougth)
        {
            if (menu)
            {
                PlayerData.instance.SaveData();
                menu.carType = CarList[numberCar].type;
                LoadGameLevel();
            }
        }
        else
            if (PlayerData.Gold >= playerCurrentCar.Priсe)
        {
            playerCurrentCar.Bougth = true;
            PlayerData.Gold -= playerCurrentCar.Priсe;
            ShowSelectCar();
            var helper = Instantiate(Resources.Load("Prefabs/Helper")) as GameObject;
            helper.GetComponentInChildren<Text>().text = "Good choice! I’ll definitely help you work better.";
            PlayerData.instance.SaveData();
        }
    }

    /// <summary>
    /// DLC packs load through DLCManager with the loading backdrop shown; other packs go through
    /// Loading.LoadLevel.
    /// </summary>
    void LoadGameLevel()
    {
        Debug.Log("PlayerData.missionLevel");
        Debug.Log(PlayerData.missionLevel);
        string scene = PlayerData.levelPackInformation.CurrentLevelPackInfo.SceneName;

        // Call DLC scene to load.
        if (!PlayerData.levelPackInformation.CurrentLevelPackInfo.isDLC)
        {
            Loading.LoadLevel(scene);
        }
        else
        {
            loadingBack.SetActive(true);
            DLCSystem.DLCManager.Instance.LoadSceneFromDLC(scene);
        }
    }

    /// <summary>
    /// Метод выбора машины
    /// </summary>
    void SetInitialCarNumber()
    {
        numberCar = -1;
        for (int i = 0; i < PlayerData.carInformation.carInfo.Count() - 1; i++)
        {
            if (PlayerData.carInformation.carInfo[i].current == true)
            {
                numberCar = i;
                break;
            }
        }
        if (numberCar == -1)
        {
            numberCar = 0;
            PlayerData.carInformation.carInfo[0].current = true;
        }
    }

    /// <summary>
    /// Clears current on every entry, flags entry numberCar and saves, so each browse step writes
    /// the save.
    /// </summary>
    public void SetCurrentCar()
    {
        playerCurrentCar = null;
        PlayerData.carInformation.carInfo.ForEach(delegate (CarInfo car)
        {
            car.current = false;
        });
        playerCurrentCar = PlayerData.carInformation.carInfo[numberCar];

        playerCurrentCar.current = true;
        PlayerData.instance.SaveData();


    }

    public void ClickButtonCheat()
    {
        // Adds 10000 gold without saving.
        PlayerData.Gold += 10000;
    }
}
