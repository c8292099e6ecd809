/*
 * Runs one gameplay scene around the player's truck. Awake prepares the pool and task controller,
 * spawns the selected truck from Resources, hands scene UI controls to that truck's components and
 * then starts bots. Start loads player data, hooks mission completion to ShowWinMenu and keeps the
 * gold label in sync. Win and loss both hide the driving GUI and pause through the global
 * Time.timeScale, so Restart, NextLevel and Menu set it back to 1 before loading a scene. Other
 * scripts reach this object through the static instance property.
 */
using System;
using System.Collections;
using AppAdvisory.VSRATE;
using DLCSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public BotController botController;
    public MonoPull pull;

    [Tooltip("Mission regime win menu")] public WinScreen winMenu;
    [Tooltip("FreeRide regime win menu")] public WinScreen taskCompletionMenu;

    public TaskController taskController;

    public Text moneyText;

    public GameObject lose_screen;
    public GameObject lostLogMessage;
    public TextManager textManager;

    public GameObject skipLevelPanel;

    [Header("Tutorials")] public GameObject tutorialObject;

    [Header("GUIs")] [Tooltip("Shared between all cars GUI")]
    public GameObject commonGUI;

    [Tooltip("Shared between all cars car GUI")]
    public GameObject commonCarGUI;

    [Tooltip("Tow truck GUI")] public GameObject towGUI;
    public GameObject towCarGUI;

    public Button loggingTruckSwitchButton;

    public GameObject lowOnButton;

    public GameObject lowOffButton;

    bool lowGear;

    public GameObject diffLockOnButton;

    public GameObject diffLockOffButton;

    public bool rain;

    bool diffLock;

    public Transform playerTransform;

    [Header("GUI For Linking")] public Button gearBoxButton;

    public Scrollbar gearBoxScrollbar;

    public Button attachCarButton;

    public RCCUIDashboardButton towButton;

    public ManipulatorScrollbar craneScollbar;

    public ManipulatorScrollbar handScrollbar;

    public ManipulatorScrollbar ropeScrollbar;

    public ManipulatorScrollbar craneRotScollbar;

    public Timer timer;

    static GameManager _instance;

    /// <summary>
    /// Finds the scene's GameManager on first use and caches it; once that object is destroyed,
    /// Unity's null comparison treats the cached field as null, so the next access searches again.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }

            return _instance;
        }
    }

    [Header("Offroad Settings")] public bool inDirt;

    public Image DirtImage;
    public AudioSource MudAudioSource;
    public AudioSource SplashAudioSource;

    public CarView[] cars;
    public CarView playerCar;

    public GameObject explosionPrefab;

    [Tooltip("Respawn points")] public Transform[] resPoints;

    /// <summary>
    /// taskController.Init runs before ChooseCar because ChooseCar reads
    /// taskController.currentTask.StartPosition, and the truck must exist before Start calls
    /// SetStereringType on playerTransform.
    /// </summary>
    void Awake()
    {
        pull.Init();
        taskController.Init();
        ChooseCar();
        botController.Init();
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Time.timeScale is global and survives scene loads, so a scene loaded after Pause would
        // otherwise start frozen.
        Time.timeScale = 1;
    }

    /// <summary>
    /// Kept in a field so OnDestroy can unsubscribe the same delegate instance that Start
    /// subscribed.
    /// </summary>
    Action showGold;

    /// <summary>
    /// The gold label follows PlayerData.OnGoldChanged until OnDestroy unsubscribes it.
    /// </summary>
    void Start()
    {
        MIBEVO_Show.Instance.ShowNow();
        
        taskController.MissionCompleted += ShowWinMenu;
        SceneManager.sceneLoaded += OnSceneLoaded;
        PlayerData.instance.LoadData();
        // Shows the balance just loaded; the handler below refreshes it on later changes.
        moneyText.text = PlayerData.Gold.ToString();

        showGold = () =>
        {
            if (moneyText != null)
                moneyText.text = PlayerData.Gold.ToString();
        };
        PlayerData.OnGoldChanged += showGold;


        SetStereringType(PlayerData.steeringType);
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        PlayerData.OnGoldChanged -= showGold;
    }

    void ChooseCar()
    {
        // The prefab path is "Cars/" plus the enum text of the current car type, so each type
        // needs a prefab of that name under a Resources/Cars folder.
        GameObject carResource = Resources.Load<GameObject>("Cars/" + PlayerData.carInformation.currentCar.type.ToString());
        playerCar = Instantiate(carResource).GetComponent<CarView>();
        playerCar.view.SetActive(true);
        playerCar.view.GetComponent<RCCCarControllerV2>().enabled = true;
        var towGear = playerCar.GetComponent<TowGear>();
        // The truck is created at runtime, so scene UI references cannot be stored in its prefab
        // and are assigned here instead.
        towGear.gearBoxButton = gearBoxButton;
        towGear.gearBoxScrollbar = gearBoxScrollbar;
        var towController = playerCar.GetComponent<TowController>();
        towController.attachCar = attachCarButton;
        towController.towButton = towButton;
        towController.timer = timer;
        BindingGUI();
        // Torque is engineOriginal * 40 plus 100 per engine upgrade: engineOriginal 10 with 2
        // upgrades gives 400 + 200 = 600.
        playerCar.view.GetComponent<RCCCarControllerV2>().engineTorque = PlayerData.carInformation.currentCar.engineOriginal * 40 + 100 * PlayerData.carInformation.currentCar.EngineUpgrade;
        // Brake force follows the same pattern: brakeOriginal 5 with 1 upgrade gives 1000 + 100 =
        // 1100.
        playerCar.view.GetComponent<RCCCarControllerV2>().brake = PlayerData.carInformation.currentCar.brakeOriginal * 200 + 100 * PlayerData.carInformation.currentCar.BrakeUpgrade;
        attachCarButton.onClick.AddListener(() =>
        {
            towController.ClickedAttach();
        });
        var particles = playerCar.view.GetComponentsInChildren<ParticleSystem>();
        foreach (var p in particles)
        {
            p.transform.gameObject.SetActive(true);
        }

        // Enables only the direct children of the DirtParticles child, not deeper descendants.
        var dirtParticle = playerCar.transform.FindChild("DirtParticles");
        for (int i = 0; i < dirtParticle.childCount; i++)
        {
            dirtParticle.GetChild(i).gameObject.SetActive(true);
        }

        inDirt = false;

        playerTransform = playerCar.transform;
        FindObjectOfType<RCCCarCamera>().playerCar = playerTransform;

        commonGUI.SetActive(true);
        commonCarGUI.SetActive(true);

        // A task without a start position leaves the truck where the prefab placed it.
        if (taskController.currentTask.StartPosition != null)
        {
            playerTransform.transform.position = taskController.currentTask.StartPosition.position;
            playerTransform.transform.rotation = taskController.currentTask.StartPosition.rotation;
        }
    }

    void BindingGUI()
    {
        var manipulator = playerCar.GetComponent<Manipulator>();
        manipulator.craneScollbar = craneScollbar;
        manipulator.handScrollbar = handScrollbar;
        manipulator.ropeScrollbar = ropeScrollbar;
        manipulator.craneRotScollbar = craneRotScollbar;
        manipulator.SetUpGUI();
    }

    public void TutorialCompleted()
    {
        PlayerData.instance.TutorialCompleted();
        PlayerData.instance.SaveData();
    }

    /// <summary>
    /// Teleports the truck to the nearest respawn point and holds it with strong braking so it
    /// settles instead of rolling.
    /// </summary>
    public void RescueButton()
    {
        Transform closestReset = GetClosestResetPoint();

        playerTransform.position = closestReset.position;
        playerTransform.rotation = closestReset.rotation;

        playerTransform.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // The second assignment overwrites the first, leaving a downward velocity of one unit per
        // second.
        playerTransform.GetComponent<Rigidbody>().velocity = Vector3.down;

        playerCar.view.GetComponent<RCCCarControllerV2>().brakeInput = 100f;

        // The counter brakeHoldTime is a shared field that is reset only when the loop ends, so a
        // second rescue during the hold shares the remaining time instead of getting a fresh three
        // seconds.
        StartCoroutine(HoldBrakes());
    }

    float brakeHoldTime;

    /// <summary>
    /// Accumulates Time.deltaTime until three seconds pass, zeroing velocity and forcing braking
    /// each frame; at 60 frames per second that is about 180 frames. While the game is paused
    /// deltaTime is zero, so the hold does not advance.
    /// </summary>
    IEnumerator HoldBrakes()
    {
        while (brakeHoldTime < 3)
        {
            brakeHoldTime += Time.deltaTime;
            playerCar.view.GetComponent<Rigidbody>().velocity = Vector3.zero;
            playerCar.view.GetComponent<RCCCarControllerV2>().brakeInput = 10000f;
            playerCar.view.GetComponent<RCCCarControllerV2>().Braking();

            yield return null;
        }

        // Reset here so the next rescue after the loop ends gets a full hold.
        brakeHoldTime = 0;
        yield return null;
    }

    /// <summary>
    /// Linear scan for the nearest respawn point; the strict less-than keeps the earlier point on
    /// ties, and an empty resPoints array yields null.
    /// </summary>
    Transform GetClosestResetPoint()
    {
        Transform closest = null;
        float minDist = float.PositiveInfinity;
        Vector3 currentPos = playerTransform.position;

        foreach (Transform respawn in GameManager.instance.resPoints)
        {
            float dist = Vector3.Distance(respawn.position, currentPos);
            if (dist < minDist)
            {
                closest = respawn;
                minDist = dist;
            }
        }

        return closest;
    }

    public void SwitchWorkMode(bool workMode)
    {
        playerCar.GetComponent<TowController>().workMode = workMode;
    }

    /// <summary>
    /// The rate prompt appears from level 7 on odd levels only: 7, 9, 11 and so on, never on 8.
    /// </summary>
    public void ShowWinMenu()
    {
        if (PlayerData.missionLevel >= 7 && PlayerData.missionLevel % 2 == 1)
        {
            RateUsManager.ShowRateUsMessage();
        }
        AudioManager.instance.PlaySound("win");
        MIBEVO_Show.Instance.ShowNow(); 
        Pause();

        // Unlocks the next level only when this mission is the frontier level (currentHighestLevel)
        // and the pack is not already at its last level.
        if (PlayerData.missionLevel == PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel
            && PlayerData.missionLevel < PlayerData.levelPackInformation.CurrentLevelPackInfo.highestLevel)
            PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel++;

        // Persists the frontier: with currentHighestLevel 4 and highestLevel 10, winning level 4
        // stores 5, while replaying level 2 leaves 4 unchanged.
        PlayerData.instance.SaveData();
        // Hides every task GUI object plus the tow and common GUI so no driving controls stay
        // visible.
        foreach (GameObject go in taskController.gameGUI)
        { 
            go.SetActive(false);
        }
        towCarGUI.SetActive(false);
        towGUI.SetActive(false);
        GameManager.instance.commonGUI.SetActive(false);
        PlayerData.instance.SaveData();
    }

    /// <summary>
    /// Toggles the differential lock. After each call the visible button matches the new state:
    /// locking shows diffLockOnButton and turns automatic gearing off, unlocking shows
    /// diffLockOffButton and turns it back on.
    /// </summary>
    public void DiffLock()
    {
        if (instance.diffLock)
        {
            diffLockOnButton.SetActive(false);
            diffLockOffButton.SetActive(true);
        }
        else
        {
            diffLockOnButton.SetActive(true);
            diffLockOffButton.SetActive(false);
        }
        var carController = playerTransform.GetComponent<RCCCarControllerV2>();
        if (diffLock == true)
        {
            carController.automaticGear = true;
            carController.difflock = false;
            diffLock = false;
        }
        else
        {
            carController.automaticGear = false;
            carController.difflock = true;
            diffLock = true;
        }
    }

    /// <summary>
    /// Toggles low gear: entering doubles engineTorque, halves maxspeed and drops to gear 0 unless
    /// reversing; leaving undoes both, so torque 600 and maxspeed 80 become 1200 and 40, then 600
    /// and 80 again. The state lives here, not on the car.
    /// </summary>
    public void LowGear()
    {
        if (instance.lowGear)
        {
            lowOnButton.SetActive(false);
            lowOffButton.SetActive(true);
        }
        else
        {
            lowOnButton.SetActive(true);
            lowOffButton.SetActive(false);
        }
        var carController = playerTransform.GetComponent<RCCCarControllerV2>();
        if (lowGear == true)
        {
            // DiffLock writes automaticGear too, so leaving low gear turns automatic gearing back
            // on even while the diff lock is engaged.
            carController.automaticGear = true;
            carController.engineTorque = carController.engineTorque / 2;
            carController.maxspeed = carController.maxspeed * 2;
            lowGear = false;
        }
        else
        {
            if (!carController.reverseGear)
            {
                carController.currentGear = 0;
            }

            carController.automaticGear = false;
            carController.engineTorque = carController.engineTorque * 2;
            carController.maxspeed = carController.maxspeed / 2;
            lowGear = true;
        }
    }

    /// <summary>
    /// Hides the driving GUI and switches the camera at once; the lose screen follows after a delay
    /// in ShowGameOver.
    /// </summary>
    public void GameOver()
    {
        foreach (GameObject go in taskController.gameGUI)
        {
            go.SetActive(false);
        }
        towGUI.SetActive(false);
        towCarGUI.SetActive(false);
        GameManager.instance.commonGUI.SetActive(false);
        FindObjectOfType<RCCCamManager>().cameraChangeCount = 10;
        FindObjectOfType<RCCCamManager>().ChangeCamera();

        StartCoroutine("ShowGameOver");
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the two-second delay runs before Pause sets timeScale to
    /// 0.
    /// </summary>
    IEnumerator ShowGameOver()
    {
        yield return new WaitForSeconds(2f);

        Pause();
        Debug.Log("Game Over");
        lose_screen.SetActive(true);
        var helper = Instantiate(Resources.Load("Prefabs/Helper")) as GameObject;
        helper.GetComponentInChildren<Text>().text = "Learn from this fail, driver! And get better next time.";
        AudioManager.instance.PlaySound("fail");
        MIBEVO_Show.Instance.ShowNow(); 

        // Counts consecutive losses on one level: losing level 5 three times gives counts 1, 2, 3
        // and shows the skip panel on the third; a loss on level 6 restarts the count at 1.
        if (PlayerData.missionLevel != lastLoseLevel)
        {
            lastLoseLevel = PlayerData.missionLevel;
            loseThatLevel = 0;
        }

        if (++loseThatLevel >= 3)
            skipLevelPanel.SetActive(true);
    }

    /// <summary>
    /// Static so the counts survive Restart, which reloads the scene and creates a new GameManager.
    /// </summary>
    static int lastLoseLevel = 0;
    static int loseThatLevel = 0;

    /// <summary>
    /// Uses unscaled time so the two-second wait still completes while the game is paused.
    /// </summary>
    IEnumerator InvokeAdOnLevelEnded()
    {
        float timeElapsed = 0;

        while (timeElapsed < 2f)
        {
            timeElapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        MIBEVO_Show.Instance.ShowNow();
    }

    /// <summary>
    /// Time.timeScale is global, so this freezes physics, scaled timers and WaitForSeconds in every
    /// script.
    /// </summary>
    public void Pause()
    {
        Time.timeScale = 0;
    }

    public void Play()
    {
        Time.timeScale = 1;
    }

    public void Restart()
    {
        Play();
        LoadGameLevel();
    }

    /// <summary>
    /// Reloads the current level pack's scene by name.
    /// </summary>
    void LoadGameLevel()
    {
        string scene = PlayerData.levelPackInformation.CurrentLevelPackInfo.SceneName;
        Loading.LoadLevel(scene);
    }

    public void Menu()
    {
        // Time resumes first because timeScale survives the load; isLoadedFromGame is set before
        // SaveData runs.
        Play();
        PlayerData.isLoadedFromGame = true;
        PlayerData.instance.SaveData();
        Loading.LoadLevel("Menu");
    }

    /// <summary>
    /// At the pack's last level this returns to the menu. Otherwise, with missionLevel 3 and
    /// currentHighestLevel 3, missionLevel becomes 4 and the frontier rises to 4 before saving and
    /// loading.
    /// </summary>
    public void NextLevel()
    {
        int highestLevelInPack = PlayerData.levelPackInformation.CurrentLevelPackInfo.highestLevel;
        if (PlayerData.missionLevel == highestLevelInPack)
        {
            // Go to menu, after tut.
            Menu();
            return;
        }

        Play();
        PlayerData.missionLevel++;
        if (PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel < PlayerData.missionLevel)
            PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel++;
        PlayerData.instance.SaveData();
        LoadGameLevel();
    }

    public LoadingScreen LodadScreen;

    /// <summary>
    /// Reports load progress to LodadScreen each frame, then waits two end-of-frame steps after the
    /// load finishes before resuming time.
    /// </summary>
    IEnumerator cr_LoadLevel(string scene)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(scene);
        while (!ao.isDone)
        {
            LodadScreen.value = ao.progress;
            yield return null;
        }

        yield return null;
        ao.allowSceneActivation = true;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Play();
    }

    /// <summary>
    /// Editor context action: jumps missionLevel to the pack's frontier level and loads the "Game"
    /// scene.
    /// </summary>
    [ContextMenu("LoadHigest")]
    public void LoadLast()
    {
        PlayerData.missionLevel = PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel;
        Loading.LoadLevel("Game");
    }

    [ContextMenu("Delete All Saves")]
    public void DeleteAll()
    {
        // Erases every PlayerPrefs key stored by the application.
        PlayerPrefs.DeleteAll();

        Debug.Log("All Saves Deleted ");
    }

    [ContextMenu("Disable Convex")]
    void DisableConvex()
    {
        foreach (var col in FindObjectsOfType<MeshCollider>())
        {
            col.convex = false;
        }
    }

    /// <summary>
    /// Steering modes: 1 is steering wheel, 2 is accelerometer, 3 is neither. Any other value is
    /// still stored but leaves the controller flags as they were; a failed save is logged and not
    /// rethrown.
    /// </summary>
    public void SetStereringType(int i)
    {
        PlayerData.steeringType = i;
        var player = GameManager.instance.playerTransform.GetComponent<RCCCarControllerV2>();
        if (PlayerData.steeringType == 1)
        {
            player.steeringWheelControl = true;
            player.useAccelerometerForSteer = false;
        }

        if (PlayerData.steeringType == 2)
        {
            player.steeringWheelControl = false;
            player.useAccelerometerForSteer = true;
        }

        if (PlayerData.steeringType == 3)
        {
            player.useAccelerometerForSteer = false;
            player.steeringWheelControl = false;
        }

        try
        {
            PlayerData.instance.SaveData();
        }
        catch (Exception)
        {
            Debug.Log("SaveException");
        }
    }

    public void Popup(string message)
    {
        // Takes an object keyed "Popup" from the pool and shows the message at the player's
        // position in white.
        var popup = pull.Pop("Popup").GetComponent<InGamePopup>();
        popup.Show(playerTransform.position, Color.white, message, 0);
        // Lifts the popup 0.2 units along the player's own up axis, since Translate is relative to
        // playerTransform.
        popup.transform.Translate(0, 0.2f, 0, playerTransform);
    }
}
