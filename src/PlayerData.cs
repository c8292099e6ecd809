/*
 * Keeps player progress in static fields through a singleton that survives scene loads. Awake
 * keeps the first instance and loads the car and level-pack assets from Resources. It then shows a
 * greeting helper and calls LoadData. Gold is stored in PlayerPrefs; steering, tutorial state and
 * the car and level lists go to a binary file under persistentDataPath. SaveData writes both
 * stores, and LoadData reads both or, on first run, saves defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class PlayerData : MonoBehaviour
{
    public static int missionPack = 1;
    public static PlayerData instance;
    /// <summary>
    /// LoadBinaryFile replaces this asset's carInfo list, so for the session the in-memory asset
    /// holds the saved data.
    /// </summary>
    public static CarInformation carInformation;
    public static LevelPackInformation levelPackInformation;
    public static int missionLevel;
    public static int steeringType;
    public static bool isTutorialCompleted;
    public static bool menuSteeringChoose;
    public static bool CrossPromoShowed;
    public static bool isLoadedFromGame; 

    /// <summary>
    /// Fires on every Gold set, even when the value is unchanged. The loading code writes the
    /// backing field, so it never fires this event.
    /// </summary>
    public static System.Action OnGoldChanged;
    public static System.Action OnTutorialCompleted;

    private static int gold;
    public static int Gold { 
        get => gold;
        set {
            gold = value;
            OnGoldChanged?.Invoke();
        }
    }

    /// <summary>
    /// Appended to persistentDataPath; the leading slash acts as the separator.
    /// </summary>
    private string savePath = "/playerDatav0_1.dat";
  
    private void Awake()
    {
        // The first instance wins. Later copies are destroyed, so opening another scene does not
        // reload the data.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            carInformation = Resources.Load<CarInformation>("Data/CarInfo");
            levelPackInformation = Resources.Load<LevelPackInformation>("Data/level_pack_information");
            
            GameObject helper = Instantiate(Resources.Load("Prefabs/Helper")) as GameObject;
            // Whether this key exists picks the greeting. It is set on first launch, and
            // ClearData's DeleteAll removes it again.
            if (!PlayerPrefs.HasKey("NotFirstTime")) {
                helper.GetComponentInChildren<Text>().text =
                    "Welcome, driver! A lot people need out there need our help, so let’s waster no time!";
                PlayerPrefs.SetString("NotFirstTime", "NotFirstTime");
            }
            else {
                helper.GetComponentInChildren<Text>().text =
                    "Welcome back! Ready for another busy day?";
            }
            LoadData();
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    public void LoadData()
    {
        // A missing GoldCurrent key marks a first run. LoadDefault then saves, which creates both
        // the key and the file.
        if (!PlayerPrefs.HasKey("GoldCurrent"))
        {
            LoadDefault();
            return;
        }
        
        gold = PlayerPrefs.GetInt("GoldCurrent");
        
        LoadBinaryFile();
    }

    private void LoadDefault()
    {
        // Debug builds start with a larger balance than release builds.
        gold = Debug.isDebugBuild ? 100500 : 3000;
        isTutorialCompleted = false;
        menuSteeringChoose = false;
        Initialize();
        SaveData();
    }

    public void TutorialCompleted()
    {
        // Raises OnTutorialCompleted at most once while the flag stays true. The flag reaches disk
        // only when SaveData runs.
        if (!isTutorialCompleted)
        {
            isTutorialCompleted = true;
            OnTutorialCompleted?.Invoke();
        }
    }
    
    public void SaveData()
    {
        PlayerPrefs.SetInt("GoldCurrent", gold);
        // Flushes PlayerPrefs before the binary file is rewritten in full.
        PlayerPrefs.Save();
        SaveToBinaryFile();
    }
    private void OnApplicationQuit()
    {
        SaveData();
    }
    public void SetSteeringType(int type)
    {
        steeringType = type;
        // Saves immediately so the chosen steering type persists.
        PlayerData.instance.SaveData();
    }
    [ContextMenu("Clear")]
    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
        levelPackInformation.Clear();
        carInformation.Clear();
        Initialize();
    }

    #region Binary Serialization

    void SaveToBinaryFile()
    {        
        // File.Create overwrites any existing file.
        using (FileStream file = File.Create(Application.persistentDataPath + savePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            GameData data = new GameData();
            data.steeringType = steeringType;
            data.isTutorialCompleted = isTutorialCompleted;
            data.menuSteeringChoose = menuSteeringChoose;
            // ToArray copies the list, but the CarInfo objects are the same references the asset
            // holds.
            data.cars = carInformation.carInfo.ToArray();
            data.levelPackInfo = levelPackInformation.levelPackInfo.ToArray();
            // LoadBinaryFile never reads this back. The current car is restored through each
            // CarInfo's current flag in cars.
            data.currentCar = CarType.RedPickup;
            data.isLoadedFromGame = isLoadedFromGame;
            
            bf.Serialize(file, data);
        }
    }

    void LoadBinaryFile()
    {
        // If prefs exist but the file does not, the current asset state is written as the new
        // file.
        if (File.Exists(Application.persistentDataPath + savePath))
        {
            using (FileStream file = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
            {
                BinaryFormatter bf = new BinaryFormatter();
                GameData data = (GameData)bf.Deserialize(file);
                
                steeringType = data.steeringType;
                isTutorialCompleted = data.isTutorialCompleted;
                menuSteeringChoose = data.menuSteeringChoose;
                // New lists wrap the deserialized arrays and replace the assets' contents for the
                // session.
                carInformation.carInfo = new List<CarInfo>(data.cars); 
                levelPackInformation.levelPackInfo = new List<LevelPackInfo>(data.levelPackInfo);
                
                isLoadedFromGame = data.isLoadedFromGame;
                
            }
        }
        else
        {
            Initialize();
            SaveToBinaryFile();
        }

        
    }
    
    #endregion
    private void Initialize()
    {

    }

}
