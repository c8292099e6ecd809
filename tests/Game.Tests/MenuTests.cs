/*
 * Drives the game's start screen, mission list, garage, DLC download and store buttons end to end,
 * then checks the player state they leave behind. Each test begins with Play.Start, which gives it
 * a new data folder and resets the static fields a new process would have. Buttons are pressed
 * through host.Run command strings, or by invoking the onClick of a mission button found with
 * Play.Level. Results are read from PlayerData statics, PlayerPrefs, files under Play.DataPath and
 * the Play.Screen text dump of what is shown.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
    [Fact]
    public void FirstStartWelcomesAndSavesStartingGold()
    {
        Play.Start();

        Assert.Contains("Helper(Clone)/Text: Welcome, driver!", Play.Screen);
        // Starting gold is 3000 and is mirrored into the GoldCurrent PlayerPrefs key. Later tests
        // subtract purchases from this figure.
        Assert.Equal(3000, PlayerData.Gold);
        Assert.Equal(3000, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.True(File.Exists(Path.Combine(Play.DataPath, "playerDatav0_1.dat")));
    }

    [Fact]
    public void DevelopmentBuildStartsRich()
    {
        Play.Start(development: true);

        // A development build starts with 100500 gold instead of 3000.
        Assert.Equal(100500, PlayerData.Gold);
    }

    [Fact]
    public void NextStartGetsProgressBack()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        // Buying the first car costs 1000 and one engine upgrade costs 300, which leaves 1700 for
        // the check after the restart.
        Play.Level(1, 0).onClick.Invoke();
        host.Run("click Canvas/Garage/Buy", "click Canvas/Garage/Upgrades/Engine");
        // The highest level and steering type are set directly rather than earned by playing.
        PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel = 4;
        PlayerData.instance.SetSteeringType(2);
        host.Quit();

        // keepData reuses the same DataPath, while ResetProcessStatics puts steeringType back to
        // 0. The 2 checked below can therefore only come from the saved data.
        Play.Start(keepData: true);

        Assert.Contains("Welcome back! Ready for another busy day?", Play.Screen);
        Assert.Equal(3000 - 1000 - 300, PlayerData.Gold);
        CarInfo pickup = PlayerData.carInformation.GetCarOfType(CarType.RedPickup);
        Assert.True(pickup.Bougth);
        Assert.Equal(1, pickup.EngineUpgrade);
        Assert.Equal(4, PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel);
        Assert.Equal(2, PlayerData.steeringType);
    }

    [Fact]
    public void PlayShowsEachPacksMissionsUnlockedUpToItsHighest()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");

        Assert.Contains("Canvas/LevelPacks/Pack1/Levels/LevelButton(Clone)/Text: mission 10", Play.Screen);
        // In a new game, pack 0 has missions 0 and 1 open and missions 2 to 4 locked, while pack 1
        // has only mission 0 open.
        Assert.Equal(new[] { true, true, false, false, false }, Enumerable.Range(0, 5).Select(i => Play.Level(0, i).interactable));
        Assert.Equal(new[] { true, false }, Enumerable.Range(0, 2).Select(i => Play.Level(1, i).interactable));
        // The Lock image under each button's Mask is hidden on an open mission and shown on a
        // locked one.
        Assert.True(Play.Level(1, 0).transform.Find("Mask/Lock").GetComponent<Image>().enabled == false);
        Assert.True(Play.Level(1, 1).transform.Find("Mask/Lock").GetComponent<Image>().enabled);
    }

    [Fact]
    public void DevelopmentBuildUnlocksEveryMission()
    {
        Host host = Play.Start(development: true);
        host.Run("click Canvas/MainMenu/Play");

        // Mission index 9 of pack 1 is open only because the development build unlocks every
        // mission.
        Assert.True(Play.Level(1, 9).interactable);
    }

    [Fact]
    public void ChoosingAMissionStoresItAndOpensTheGarage()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        Play.Level(0, 1).onClick.Invoke();

        // Play.Start resets missionPack to 1 and missionLevel to 0, so reading pack 0 and mission
        // 1 proves the tap wrote both values.
        Assert.Equal(0, PlayerData.missionPack);
        Assert.Equal(1, PlayerData.missionLevel);
        // The pack list is removed and the garage opens, pricing the first car at 1000.
        Assert.Null(GameObject.Find("Canvas/LevelPacks/Pack0"));
        Assert.NotNull(GameObject.Find("Canvas/Garage"));
        Assert.Contains("Canvas/Garage/BuyText/Cost: 1000", Play.Screen);
    }

    [Fact]
    public void ALockedMissionRefusesTheTapUntilADevelopmentBuild()
    {
        // In the development build the same tap sets missionLevel to 1, so this path points at
        // mission index 1 of pack 1.
        string mission2 = "Canvas/LevelPacks/Pack1/Levels/LevelButton(Clone)#2", tap = "click " + mission2;
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        // Play.Output captures console text. A refused tap prints "is not clickable", and no
        // garage opens.
        Assert.Contains(mission2 + " is not clickable", Play.Output(() => host.Run(tap)));
        Assert.Null(GameObject.Find("Canvas/Garage"));

        // A second Start gets a new data folder. The development build then lets the same tap
        // through to a running mission, whose message appears after half a second.
        host = Play.Start(development: true);
        host.Run("click Canvas/MainMenu/Play", tap, "click Canvas/Garage/Buy", "click Canvas/Garage/Go", "wait 0.5");

        Assert.Equal(1, PlayerData.missionLevel);
        Assert.Contains("Canvas/Message/Text: Drive to the bridge.", Play.Screen);
    }

    [Fact]
    public void GarageBuysWithEnoughGoldAndStartsTheMission()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        Play.Level(1, 0).onClick.Invoke();
        host.Run("click Canvas/Garage/Buy");

        // 3000 minus the 1000 car leaves 2000, stored in both PlayerData and PlayerPrefs. The Buy
        // button disappears once the car is owned.
        Assert.Equal(2000, PlayerData.Gold);
        Assert.Equal(2000, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Contains("Good choice!", Play.Screen);
        Assert.Null(GameObject.Find("Canvas/Garage/Buy"));

        // Go first shows the Loading screen. After the 0.5 wait a GameManager exists and drives
        // the chosen RedPickup.
        host.Run("click Canvas/Garage/Go");
        Assert.NotNull(GameObject.Find("Canvas/Loading/Back"));
        host.Run("wait 0.5");

        Assert.NotNull(GameManager.instance);
        Assert.Equal(CarType.RedPickup, GameManager.instance.playerCar.type);
    }

    [Fact]
    public void GarageBrowsingWrapsAndRefusesWhatGoldCannotPay()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        Play.Level(1, 0).onClick.Invoke();

        // Pressing Left from the first car wraps round to LoggingTruck, priced 8000.
        host.Run("click Canvas/Garage/Left");
        Assert.Equal(CarType.LoggingTruck, MenuController.instance.carType);
        Assert.Contains("Canvas/Garage/BuyText/Cost: 8000", Play.Screen);
        // With only 3000 gold the buy is refused: the gold is unchanged and the truck stays
        // unowned.
        host.Run("click Canvas/Garage/Buy");
        Assert.Equal(3000, PlayerData.Gold);
        Assert.False(PlayerData.carInformation.GetCarOfType(CarType.LoggingTruck).Bougth);

        // Pressing Right wraps back to RedPickup.
        host.Run("click Canvas/Garage/Right");
        Assert.Equal(CarType.RedPickup, MenuController.instance.carType);
        // Cheat adds 10000, taking 3000 to 13000, and the TopBar money label follows.
        host.Run("click Canvas/Garage/Cheat");
        Assert.Equal(13000, PlayerData.Gold);
        Assert.Contains("Canvas/TopBar/Money: 13000", Play.Screen);
    }

    [Fact]
    public void UpgradesCostMoreEachLevelAndStopPastFifteen()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        Play.Level(1, 0).onClick.Invoke();
        host.Run("click Canvas/Garage/Buy");
        // The first level of an upgrade costs 300.
        Assert.Contains("Canvas/Garage/Upgrades/Engine/Price: 300", Play.Screen);

        // One engine and one brake upgrade leave 2000 - 300 - 300 = 1400. The next engine level
        // costs 350, and the level labels read 120 and 65.
        host.Run("click Canvas/Garage/Upgrades/Engine", "click Canvas/Garage/Upgrades/Brakes");
        Assert.Equal(2000 - 300 - 300, PlayerData.Gold);
        Assert.Contains("Canvas/Garage/Upgrades/Engine/Price: 350", Play.Screen);
        Assert.Contains("Canvas/Garage/Upgrades/EngineLevel: 120", Play.Screen);
        Assert.Contains("Canvas/Garage/Upgrades/BrakesLevel: 65", Play.Screen);

        // With no gold the steering upgrade is refused and stays at 0.
        PlayerData.Gold = 0;
        host.Run("click Canvas/Garage/Upgrades/Steering");
        Assert.Equal(0, PlayerData.carInformation.currentCar.SteerUpgrade);

        PlayerData.Gold = 100000;
        // With ample gold all 16 taps succeed. At level 16 the Steering button is removed, so no
        // further level can be bought.
        for (int i = 0; i < 16; i++)
            host.Run("click Canvas/Garage/Upgrades/Steering");
        Assert.Equal(16, PlayerData.carInformation.currentCar.SteerUpgrade);
        Assert.Null(GameObject.Find("Canvas/Garage/Upgrades/Steering"));
    }

    [Fact]
    public void TruckTorqueAndBrakeFollowTheUpgrades()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        Play.Level(1, 0).onClick.Invoke();
        // Two engine upgrades and one brake upgrade are bought, then the mission starts.
        host.Run("click Canvas/Garage/Buy", "click Canvas/Garage/Upgrades/Engine", "click Canvas/Garage/Upgrades/Engine",
            "click Canvas/Garage/Upgrades/Brakes", "click Canvas/Garage/Go", "wait 0.5");

        RCCCarControllerV2 rcc = Play.Truck.GetComponent<RCCCarControllerV2>();
        // Torque is 100*40 plus 100 per engine level, so two levels give 4000 + 200 = 4200.
        Assert.Equal(100 * 40 + 100 * 2, rcc.engineTorque);
        // Brake is 50*200 plus 100 per brake level, so one level gives 10000 + 100 = 10100.
        Assert.Equal(50 * 200 + 100 * 1, rcc.brake);
    }

    [Fact]
    public void DlcDownloadsThenPlaysTheSceneInItsBundle()
    {
        Host host = Play.Start(development: true);
        host.Run("click Canvas/MainMenu/Play", "click Canvas/LevelPacks/DLC/Download");
        // The download runs in real time, so WaitUntil pumps frames for up to ten seconds until
        // the status reads Completed.
        Play.WaitUntil(() => Play.Screen.Contains("Canvas/LevelPacks/DLC/BytesText: Recieved : Completed"));

        Assert.True(File.Exists(Path.Combine(Play.DataPath, "dlc", "dlc_pack")));
        // The private progress field is read through reflection and must be 100 once the download
        // finishes.
        Assert.Equal(100f, typeof(DLCSystem.DLCDownloader).GetField("progress", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Object.FindObjectOfType<DLCSystem.DLCDownloader>()));
        host.Run("click Canvas/LevelPacks/DLC/Play");
        // The downloaded pack appears as pack index 2 in the level list.
        Play.Level(2, 0).onClick.Invoke();
        string loaded = null;
        // The handler is attached before Go so that it records the path of the scene the mission
        // loads. That path must equal Host.DLCScenePath.
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.path;
        host.Run("click Canvas/Garage/Buy", "click Canvas/Garage/Go", "wait 0.5");

        Assert.Equal(Host.DLCScenePath, loaded);
        Assert.NotNull(GameManager.instance);
    }

    [Fact]
    public void DlcPackOpensOnlyOnceThePreviousPackHasFiveMissions()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play", "click Canvas/LevelPacks/DLC/Download");
        Play.WaitUntil(() => Play.Screen.Contains("Recieved : Completed"));
        // Without a development build, and with pack 1 below five missions, the downloaded pack's
        // Play button stays disabled.
        Assert.False(Play.Find<Button>("Canvas/LevelPacks/DLC/Play").interactable);

        host = Play.Start();
        // Pack 1's highest level is raised to 5 after Start but before the pack list opens. This
        // makes the DLC Play button and its first mission available.
        PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel = 5;
        host.Run("click Canvas/MainMenu/Play", "click Canvas/LevelPacks/DLC/Download");
        Play.WaitUntil(() => Play.Screen.Contains("Recieved : Completed"));
        host.Run("click Canvas/LevelPacks/DLC/Play");
        Assert.True(Play.Level(2, 0).interactable);
    }

    [Fact]
    public void CancelledDownloadSaysCanceledAndAFailedOneGivesTheMenuBack()
    {
        Host host = Play.Start();
        host.Run("click Canvas/MainMenu/Play");
        DLCSystem.DLCDownloader downloader = Object.FindObjectOfType<DLCSystem.DLCDownloader>();
        // A new Button replaces the downloader's offButtons, so the test can watch it being
        // switched off and on.
        Button back = new GameObject("Back").AddComponent<Button>();
        downloader.offButtons = new[] { back };
        host.Run("click Canvas/LevelPacks/DLC/Download", "click Canvas/LevelPacks/DLC/DownloadFrame/Cancel");
        // Cancel ends the download with Canceled in the bytes text and leaves the Download button
        // in place.
        Play.WaitUntil(() => Play.Screen.Contains("Canvas/LevelPacks/DLC/BytesText: Canceled"));
        Assert.NotNull(GameObject.Find("Canvas/LevelPacks/DLC/Download"));

        // Pointing the private uri field at a file that does not exist makes the next download
        // fail.
        string missing = "file://" + Path.Combine(Play.DataPath, "no_such_pack");
        typeof(DLCSystem.DLCDownloader).GetField("uri", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(downloader, missing);
        host.Run("click Canvas/LevelPacks/DLC/Download");
        // The offButtons are disabled while the download runs. The failure turns them back on, and
        // the Download button returns.
        Assert.False(back.interactable);
        Play.WaitUntil(() => back.interactable);
        Assert.NotNull(GameObject.Find("Canvas/LevelPacks/DLC/Download"));
    }

    [Fact]
    public void StoreLinksOpenTheVendorsPages()
    {
        Host host = Play.Start();
        // Each button prints the URL it opens, and Play.Output captures both lines.
        string output = Play.Output(() => host.Run("click Canvas/MainMenu/FreeGames", "click Canvas/MainMenu/RateUs"));

        // The free games button opens a store search for the publisher, and Rate Us opens the
        // game's own app page.
        Assert.Contains("https://itunes.apple.com/ru/search?term=Vendor+Alpha&media=software&lang=ru", output);
        Assert.Contains("https://itunes.apple.com/ru/app/com.vendoralpha.towtruck", output);
    }
}
