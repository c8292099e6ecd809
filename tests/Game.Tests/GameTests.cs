/*
 * End-to-end tests that play whole missions. Play.StartMission loads a level and returns a Host,
 * and host.Run feeds it scripted commands such as click, enter, exit, hit, move, press, release,
 * key, type and wait. The assertions read back objects, component fields, PlayerData and
 * Play.Screen, a list of visible UI texts as "path: text" lines. Waits stand for game time, so the
 * 0.5-second waits after restarts and level changes and the 2.1-second waits before a lose screen
 * show up as wait commands. Play.Output captures console output around an action and is used to
 * check for rating and ad messages.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    [Fact]
    public void LevelStartsWithTheChosenTruckAtTheMissionStart()
    {
        Host host = Play.StartMission(1, 0);

        // Expected start of this mission: the red pickup at Point 1, the finish moved onto Point
        // 2, the arrow aimed at the broken-down BotCar, and the tow GUI offering the rope winch
        // but no crane.
        GameObject truck = Play.Truck;
        Assert.Equal("RedPickup(Clone)", truck.name);
        Assert.Equal(GameObject.Find("World/MissionPoints/Point 1").transform.position, truck.transform.position);
        Assert.Equal(GameObject.Find("World/MissionPoints/Point 2").transform.position, GameObject.Find("World/Finish").transform.position);
        Assert.Contains("Canvas/Message/Text: The car broke down near the garage. / Hook it with both tow tips", Play.Screen);
        Assert.True(GameObject.Find("World/BotCar").activeSelf);
        Assert.Equal("BotCar", GameManager.instance.taskController.targetArrow.target.name);
        Assert.Null(GameObject.Find("Canvas/TowGUI/Crane"));
        Assert.NotNull(GameObject.Find("Canvas/TowGUI/RopeWinch"));
        Assert.True(truck.GetComponent<RCCCarControllerV2>().enabled);
        Assert.All(truck.transform.Find("DirtParticles").Cast<Transform>(), dirt => Assert.True(dirt.gameObject.activeSelf));
        // The car camera is expected to follow the spawned truck's own transform.
        Assert.Same(truck.transform, Object.FindObjectOfType<RCCCarCamera>().playerCar);
    }

    [Fact]
    public void SteeringTypesSwitchTheControlsAndHoldOnTheNextStart()
    {
        Host host = Play.StartMission(1, 1);
        RCCCarControllerV2 rcc = Play.Truck.GetComponent<RCCCarControllerV2>();

        // Steer1 selects the steering wheel, Steer2 the accelerometer and Steer3 neither. The last
        // choice is expected to be stored in PlayerData.steeringType, here 3.
        host.Run("click Canvas/CommonGUI/Steer1");
        Assert.True(rcc.steeringWheelControl && !rcc.useAccelerometerForSteer);
        host.Run("click Canvas/CommonGUI/Steer2");
        Assert.True(!rcc.steeringWheelControl && rcc.useAccelerometerForSteer);
        host.Run("click Canvas/CommonGUI/Steer3");
        Assert.True(!rcc.steeringWheelControl && !rcc.useAccelerometerForSteer);
        Assert.Equal(3, PlayerData.steeringType);

        // Picking Steer2 before Restart checks that the choice outlives a reload: after the
        // half-second load, the new truck steers by accelerometer.
        host.Run("click Canvas/CommonGUI/Steer2");
        GameManager.instance.Restart();
        host.Run("wait 0.5");
        Assert.True(Play.Truck.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer);
    }

    [Fact]
    public void TowCouplesTheCarThenDecouplesWhenSwitchedOff()
    {
        Host host = Play.StartMission(1, 0);
        // Switching the tow on and moving both tow tips into the car's trigger is expected to make
        // Attach clickable and label it ATTACH.
        host.Run("click Canvas/TowCarGUI/Tow", "enter RedPickup(Clone)/TowTipLeft CarToEvacuate", "enter RedPickup(Clone)/TowTipRight CarToEvacuate", "wait 0.1");
        Assert.True(Play.Find<Button>("Canvas/TowCarGUI/Attach").interactable);
        Assert.Contains("Canvas/TowCarGUI/Attach/Text: ATTACH", Play.Screen);

        // Attaching is expected to join the truck and car with a ConfigurableJoint and unblock the
        // car. It should also aim the arrow at Finish, show the delivery point and relabel the
        // button DETACH.
        host.Run("click Canvas/TowCarGUI/Attach", "wait 0.1");
        TowController tow = Play.Truck.GetComponent<TowController>();
        CarEvacuation car = GameObject.Find("World/BotCar").GetComponent<CarEvacuation>();
        Assert.Same(car, tow.car);
        Assert.False(car.block);
        Assert.Same(car.GetComponent<Rigidbody>(), Play.Truck.GetComponent<ConfigurableJoint>().connectedBody);
        Assert.Equal("Finish", GameManager.instance.taskController.targetArrow.target.name);
        Assert.NotNull(GameObject.Find("World/DeliveryPoint"));
        Assert.Contains("Canvas/TowCarGUI/Attach/Text: DETACH", Play.Screen);

        // Switching the tow off is expected to undo the coupling: no car, the car blocked again,
        // and the joint removed.
        host.Run("click Canvas/TowCarGUI/Tow", "wait 0.1");
        Assert.Null(tow.car);
        Assert.True(car.block);
        Assert.Null(Play.Truck.GetComponent<ConfigurableJoint>());

        // An Attach click shortly after the detach is expected to be ignored. One about three
        // seconds after the detach couples the car again.
        host.Run("click Canvas/TowCarGUI/Tow", "wait 0.1", "click Canvas/TowCarGUI/Attach", "wait 0.5");
        Assert.Null(tow.car);
        host.Run("wait 2.5", "click Canvas/TowCarGUI/Attach", "wait 0.1");
        Assert.Same(car, tow.car);
    }

    [Fact]
    public void FinishPaysTheRewardAndCountsItUpWhilePaused()
    {
        // With development false, entering the finish is expected to pause time and add the 500
        // reward to the 2000 starting gold, saving 2500 under GoldCurrent. The HUD and common GUI
        // should give way to the win screen.
        Host host = Play.StartMission(0, 1, development: false);
        host.Run("enter Player Finish");

        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2000 + 500, PlayerData.Gold);
        Assert.Equal(2500, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Null(GameObject.Find("Canvas/HUD"));
        Assert.Null(GameObject.Find("Canvas/CommonGUI"));
        Assert.NotNull(GameObject.Find("Canvas/WinScreen"));
        // While time is paused, the money text is expected to count up: part way (1 to 499) after
        // half a second, and the full 500 after another second.
        host.Run("wait 0.5");
        int halfway = int.Parse(Play.Find<Text>("Canvas/WinScreen/Money").text);
        Assert.InRange(halfway, 1, 499);
        host.Run("wait 1");
        Assert.Equal("500", Play.Find<Text>("Canvas/WinScreen/Money").text);
    }

    [Fact]
    public void RewardsRiseWithTheMissionAndOddMissionsFromSevenAskForARating()
    {
        Host host = Play.StartMission(1, 1);
        // Pairs of mission level and expected reward: 3 pays 500, 4 pays 750, 7 pays 1000, 14 pays
        // 1300, 20 pays 1500 and 25 pays 1800.
        var rewards = new[] { 3, 500, 4, 750, 7, 1000, 14, 1300, 20, 1500, 25, 1800 };
        for (int i = 0; i < rewards.Length; i += 2)
        {
            int gold = PlayerData.Gold;
            PlayerData.missionLevel = rewards[i];
            string output = Play.Output(() => GameManager.instance.taskController.CompleteMission());
            Assert.Equal(gold + rewards[i + 1], PlayerData.Gold);
            // Among these levels, only 7 and 25, the odd ones from 7 on, are expected to print the
            // rating prompt.
            Assert.Equal(rewards[i] == 7 || rewards[i] == 25, output.Contains("Rate us"));
        }
    }

    [Fact]
    public void FinishUnlocksTheNextMissionOnlyFromTheHighest()
    {
        Host host = Play.StartMission(1, 0, development: false);
        // Completing this first mission is expected to raise entry 1's highest level to 1.
        // Completing mission 4 when the highest is already 5 must leave it at 5.
        GameManager.instance.taskController.CompleteMission();
        Assert.Equal(1, PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel);

        host.Run("click Canvas/WinScreen/Restart", "wait 0.5");
        PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel = 5;
        PlayerData.missionLevel = 4;
        GameManager.instance.taskController.CompleteMission();
        Assert.Equal(5, PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel);
    }

    [Fact]
    public void LosingShowsTheLoseScreenAndTheThirdLossOffersASkip()
    {
        Host host = Play.StartMission(1, 1);
        // The lose screen is expected to come only after a delay: it is absent right after the
        // trigger and present, with time paused, by 2.1 seconds.
        host.Run("enter Player LoseTrigger");
        Assert.Null(GameObject.Find("Canvas/HUD"));
        Assert.Null(GameObject.Find("Canvas/LoseScreen"));
        host.Run("wait 2.1");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("Canvas/LoseScreen"));
        Assert.Contains("Learn from this fail, driver!", Play.Screen);
        Assert.Null(GameObject.Find("Canvas/SkipLevelPanel"));

        // Two more losses follow, each after a restart, one in water and one at the lose trigger.
        // On this third loss the skip panel is expected to appear.
        host.Run("click Canvas/LoseScreen/Restart", "wait 0.5", "enter Player Water", "wait 2.1",
            "click Canvas/LoseScreen/Restart", "wait 0.5", "enter Player LoseTrigger", "wait 2.1");
        Assert.NotNull(GameObject.Find("Canvas/SkipLevelPanel"));

        // After the panel is switched off and on again, the skip click is still expected to show
        // exactly one rewarded ad. It then moves on to mission 2 with time running.
        GameManager.instance.skipLevelPanel.SetActive(false);
        GameManager.instance.skipLevelPanel.SetActive(true);
        string output = Play.Output(() => host.Run("click Canvas/SkipLevelPanel/Skip", "wait 0.5"));
        Assert.Single(output.Split('\n'), line => line == "Rewarded ad shown");
        Assert.Equal(2, PlayerData.missionLevel);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("Hurry to the lake", Play.Screen);
    }

    [Fact]
    public void NextLevelAdvancesButTheLastMissionGoesToTheMenu()
    {
        Host host = Play.StartMission(1, 1);
        // Finishing and pressing NextLevel is expected to move from mission 1 to mission 2.
        host.Run("enter Player Finish", "click Canvas/WinScreen/NextLevel", "wait 0.5");
        Assert.Equal(2, PlayerData.missionLevel);
        Assert.Contains("Hurry to the lake", Play.Screen);

        // At mission 9, the win screen is expected to have no NextLevel button. Calling NextLevel
        // directly loads the menu and sets isLoadedFromGame.
        PlayerData.missionLevel = 9;
        host.Run("click Canvas/WinScreen/Restart", "wait 0.5", "enter Player Finish");
        Assert.Null(GameObject.Find("Canvas/WinScreen/NextLevel"));
        GameManager.instance.NextLevel();
        host.Run("wait 0.5");
        Assert.NotNull(Object.FindObjectOfType<MenuController>());
        Assert.True(PlayerData.isLoadedFromGame);
    }

    [Fact]
    public void TimerCountsDownAndLosesAtZero()
    {
        Host host = Play.StartMission(1, 2);
        // This mission starts a one-minute timer shown as mm:ss; after 1.01 seconds it reads
        // 00:59.
        Assert.Contains("Canvas/Timers/Timer/TimerText: 01:00", Play.Screen);
        host.Run("wait 1.01");
        Assert.Contains("Canvas/Timers/Timer/TimerText: 00:59", Play.Screen);

        // Adding 60 seconds at 00:59 gives 01:59, and one more second gives 01:58.
        GameManager.instance.timer.AddTime(60);
        host.Run("wait 1.01");
        Assert.Contains("Canvas/Timers/Timer/TimerText: 01:58", Play.Screen);

        // With one second left, the timer runs out within 1.01 seconds, and the lose screen
        // follows after the usual 2.1-second delay.
        GameManager.instance.timer.residualTime = 1;
        host.Run("wait 1.01", "wait 2.1");
        Assert.NotNull(GameObject.Find("Canvas/LoseScreen"));
    }

    [Fact]
    public void StoppedTimerNeverRunsOutAndRestartsAlone()
    {
        Host host = Play.StartMission(1, 2);
        Timer timer = GameManager.instance.timer;
        // Stopping the timer and then calling StartTimer(60) restarts it from a full minute.
        timer.StopTimer();
        timer.StartTimer(60);
        host.Run("wait 1.01");
        Assert.Contains("Canvas/Timers/Timer/TimerText: 00:59", Play.Screen);

        // Once stopped, the timer is expected to keep its last second through 5 seconds, without a
        // loss and without pausing the game.
        timer.residualTime = 1;
        timer.StopTimer();
        host.Run("wait 5");

        Assert.Null(GameObject.Find("Canvas/LoseScreen"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void StoryTimerHidesWhenTheMissionWasCompleted()
    {
        Host host = Play.StartMission(1, 3);
        // This mission shows a 90-second story timer in place of the regular timer.
        Assert.Contains("Canvas/Timers/StoryTimer/TimerText: 01:30", Play.Screen);
        Assert.DoesNotContain("Canvas/Timers/Timer/TimerText", Play.Screen);

        StoryTimer timer = Object.FindObjectOfType<StoryTimer>();
        // After CompleteMission and Play, running the story timer out is expected to hide it
        // rather than lose the mission.
        GameManager.instance.taskController.CompleteMission();
        GameManager.instance.Play();
        timer.residualTime = 1;
        host.Run("wait 1.1");

        Assert.False(timer.gameObject.activeSelf);
        Assert.Null(GameObject.Find("Canvas/LoseScreen"));
    }

    [Fact]
    public void HardHitsOfTheCarCountDownItsDurability()
    {
        Host host = Play.StartMission(1, 0);
        // Durability starts at 3/3. A hit of 10 from the car costs one point and shows a pooled
        // Damaged popup that is gone after 1.1 seconds.
        Assert.Contains("Canvas/HUD/Damage/DamageText: 3/3", Play.Screen);

        host.Run("hit CarToEvacuate Player 10");
        Assert.Contains("Canvas/HUD/Damage/DamageText: 2/3", Play.Screen);
        Assert.Contains("MonoPull/Popup/PopupTemplate(Clone)/Text: Damaged", Play.Screen);
        host.Run("wait 1.1");
        Assert.DoesNotContain("Damaged", Play.Screen);

        // A hit of 5 is expected to cost nothing, and after DamageBlocker a hit of 10 costs
        // nothing either.
        host.Run("hit CarToEvacuate Player 5");
        Assert.Contains("Canvas/HUD/Damage/DamageText: 2/3", Play.Screen);
        Object.FindObjectOfType<DamageController>().DamageBlocker();
        host.Run("hit CarToEvacuate Player 10");
        Assert.Contains("Canvas/HUD/Damage/DamageText: 2/3", Play.Screen);
    }

    [Fact]
    public void RescuePutsTheTruckOnTheNearestRespawnAndHoldsIt()
    {
        Host host = Play.StartMission(1, 3);
        // From x 350, the nearest respawn is expected to be the one at (400, 1, 0).
        host.Run("move Player 350 5 0", "click Canvas/CommonGUI/Rescue");
        Assert.Equal(new Vector3(400, 1, 0), Play.Truck.transform.position);

        Rigidbody body = Play.Truck.GetComponent<Rigidbody>();
        // Right after a rescue, the truck is expected to be held still: a velocity of 5 is zero
        // again one second later. After another 2.1 seconds, the same velocity is kept.
        body.velocity = new Vector3(5, 0, 0);
        host.Run("wait 1");
        Assert.Equal(Vector3.zero, body.velocity);
        host.Run("wait 2.1");
        body.velocity = new Vector3(5, 0, 0);
        host.Run("wait 0.1");
        Assert.Equal(new Vector3(5, 0, 0), body.velocity);
    }

    [Fact]
    public void LowGearAndDiffLockSwapTheirButtonsAndTheCar()
    {
        Host host = Play.StartMission(1, 1);
        RCCCarControllerV2 rcc = Play.Truck.GetComponent<RCCCarControllerV2>();
        float torque = rcc.engineTorque, speed = rcc.maxspeed;

        // LowOff is expected to turn low gear on: torque doubles, top speed halves and automatic
        // gearing goes off. The button swaps for LowOn, which restores both values.
        host.Run("click Canvas/CarGUI/LowOff");
        Assert.Equal(torque * 2, rcc.engineTorque);
        Assert.Equal(speed / 2, rcc.maxspeed);
        Assert.False(rcc.automaticGear);
        Assert.Null(GameObject.Find("Canvas/CarGUI/LowOff"));
        host.Run("click Canvas/CarGUI/LowOn");
        Assert.Equal(torque, rcc.engineTorque);
        Assert.Equal(speed, rcc.maxspeed);
        Assert.NotNull(GameObject.Find("Canvas/CarGUI/LowOff"));

        // DiffOff likewise turns the diff lock on and swaps to DiffOn. After it is turned off
        // again, automatic gearing is expected to be on.
        host.Run("click Canvas/CarGUI/DiffOff");
        Assert.True(rcc.difflock);
        Assert.NotNull(GameObject.Find("Canvas/CarGUI/DiffOn"));
        host.Run("click Canvas/CarGUI/DiffOn");
        Assert.False(rcc.difflock);
        Assert.True(rcc.automaticGear);
    }

    [Fact]
    public void GearboxFlipsReverseBelowFifthGear()
    {
        Host host = Play.StartMission(1, 1);
        RCCCarControllerV2 rcc = Play.Truck.GetComponent<RCCCarControllerV2>();
        Image image = Play.Find<Image>("Canvas/CarGUI/GearBox");

        // Each click flips reverse and swaps the gearbox sprite between dr2 for reverse and dr1.
        // At currentGear 5, a click is expected to leave reverse off.
        host.Run("click Canvas/CarGUI/GearBox");
        Assert.True(rcc.reverseGear);
        Assert.Equal("dr2", image.sprite.name);
        host.Run("click Canvas/CarGUI/GearBox");
        Assert.False(rcc.reverseGear);
        Assert.Equal("dr1", image.sprite.name);

        rcc.currentGear = 5;
        host.Run("click Canvas/CarGUI/GearBox");
        Assert.False(rcc.reverseGear);
    }

    [Fact]
    public void CraneUnitsMoveWithinTheirLimitsWithTheHydraulicSound()
    {
        // Reaches a crane truck through the menus: Play from the main menu, the level button
        // returned by Play.Level(1, 1), then the garage's next car bought and taken with Go.
        Host host = Play.Start(development: true);
        host.Run("click Canvas/MainMenu/Play");
        Play.Level(1, 1).onClick.Invoke();
        host.Run("click Canvas/Garage/Right", "click Canvas/Garage/Buy", "click Canvas/Garage/Go", "wait 0.5");
        Manipulator crane = Play.Truck.GetComponent<Manipulator>();
        Assert.NotNull(GameObject.Find("Canvas/TowGUI/Crane"));

        // Holding the crane bar at 1 is expected to raise the crane unit's x angle with the
        // hydraulic clip playing. The angle never goes past 30 degrees, even after a minute.
        // Releasing the bar snaps it back to the middle, 0.5.
        host.Run("press Canvas/TowGUI/Crane 1", "wait 1");
        float angle = crane.craneUnit.localEulerAngles.x;
        Assert.InRange(angle, 1, 30);
        Assert.True(AudioManager.instance.soundSource.isPlaying);
        Assert.Equal("hydraulic", AudioManager.instance.soundSource.clip.name);
        host.Run("wait 60");
        Assert.InRange(crane.craneUnit.localEulerAngles.x, angle, 30);
        host.Run("release Canvas/TowGUI/Crane");
        Assert.Equal(0.5f, Play.Find<Scrollbar>("Canvas/TowGUI/Crane").value);

        // Expected limits of the other units after presses at 0: hand z between 1.3 and 1.4,
        // rotation y wrapped into 270..359.9, and rope scale y between 1.5 and 3.1.
        host.Run("press Canvas/TowGUI/Hand 0", "wait 5", "release Canvas/TowGUI/Hand");
        Assert.InRange(crane.handUnit.localPosition.z, 1.3f, 1.4f);

        host.Run("press Canvas/TowGUI/CraneRotation 0", "wait 1", "release Canvas/TowGUI/CraneRotation");
        Assert.InRange(crane.craneRotUnit.localEulerAngles.y, 270, 359.9f);

        host.Run("press Canvas/TowGUI/RopeWinch 0", "wait 1", "release Canvas/TowGUI/RopeWinch");
        Assert.InRange(crane.ropeUnit.localScale.y, 1.5f, 3.1f);
    }

    [Fact]
    public void MapPausesAndPlacesTheMarks()
    {
        Host host = Play.StartMission(1, 1);
        // Opening the map is expected to pause time, enable the map camera and rename the popup
        // "Map [X] ", which is why the paths below use that name.
        host.Run("click Canvas/HUD/MapButton");

        Assert.Equal(0, Time.timeScale);
        Camera camera = Object.FindObjectOfType<MapPopup>().MapCamera;
        Assert.True(camera.enabled);
        Vector2 player = Play.Find<RectTransform>("Canvas/Map [X] /Back/PlayerMark").anchoredPosition;
        Vector2 target = Play.Find<RectTransform>("Canvas/Map [X] /Back/TargetMark").anchoredPosition;
        // The player mark is expected to sit at the truck's screen point as seen by the map
        // camera.
        Assert.Equal(RectTransformUtility.WorldToScreenPoint(camera, Play.Truck.transform.position), player);
        Assert.NotEqual(player, target);
        Assert.StartsWith("Map [X]", GameObject.Find("Canvas").transform.Find("Map [X] ").name);

        // Closing is expected to hide the popup under its closed name, disable the camera and
        // restore time.
        host.Run("click Canvas/Map [X] /Back/Close");
        Assert.Null(GameObject.Find("Canvas/Map [ ] /Back"));
        Assert.False(camera.enabled);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void CheckpointsArrowAndSnowFollowTheTruck()
    {
        Host host = Play.StartMission(1, 1);
        // Reaching the checkpoint is expected to move the task controller onto the checkpoint
        // target and remove the checkpoint.
        host.Run("enter Player Checkpoint");
        Assert.Equal(GameObject.Find("World/CheckpointTarget").transform.position, GameManager.instance.taskController.transform.position);
        Assert.Null(GameObject.Find("World/Checkpoint"));

        // The target's renderer is expected to hide while the truck is inside and show again on
        // exit. The Snow trigger likewise sets inDirt only while the truck is inside.
        host.Run("enter Player CheckpointTarget");
        Assert.False(GameObject.Find("World/CheckpointTarget").GetComponent<MeshRenderer>().enabled);
        host.Run("exit Player CheckpointTarget");
        Assert.True(GameObject.Find("World/CheckpointTarget").GetComponent<MeshRenderer>().enabled);

        host.Run("enter Player Snow");
        Assert.True(GameManager.instance.inDirt);
        host.Run("exit Player Snow");
        Assert.False(GameManager.instance.inDirt);

        // The arrow is expected to face the finish, compared as unit directions within 0.01.
        Transform arrow = GameObject.Find("World/TargetArrow").transform;
        Vector3 toFinish = (GameObject.Find("World/Finish").transform.position - arrow.position).normalized;
        Assert.True(Vector3.Distance(toFinish, arrow.forward) < 0.01f);
    }

    [Fact]
    public void TutorialAdvancesAndEmptyMessagesKeepTheLast()
    {
        Host host = Play.StartMission(1, 1);
        Assert.Contains("Canvas/Tutorial/Text: Drive with the pedals.", Play.Screen);
        // Each Next shows the following step, and after the third the tutorial is expected to
        // close.
        host.Run("click Canvas/Tutorial/Next");
        Assert.Contains("Canvas/Tutorial/Text: Hook the car", Play.Screen);
        host.Run("click Canvas/Tutorial/Next", "click Canvas/Tutorial/Next");
        Assert.Null(GameObject.Find("Canvas/Tutorial"));

        // An empty text is expected to leave the last message on screen.
        GameManager.instance.textManager.ShowText("");
        Assert.Contains("Canvas/Message/Text: Drive to the bridge.", Play.Screen);
    }

    [Fact]
    public void DebugPanelJumpsToATypedMission()
    {
        Host host = Play.StartMission(1, 1);
        Assert.Contains("Canvas/TestUI/Back/TestInfo: LEVEL: 1", Play.Screen);

        // M opens the mission field. A non-number such as "level five" is expected to be ignored,
        // leaving mission 1, though the field still closes; "4" jumps to mission 4.
        host.Run("key M", "wait 0.02", "type Canvas/TestUI/Back/Mission level five", "key Return", "wait 0.5");
        Assert.Equal(1, PlayerData.missionLevel);
        Assert.Null(GameObject.Find("Canvas/TestUI/Back/Mission"));

        host.Run("key M", "wait 0.02", "type Canvas/TestUI/Back/Mission 4", "key Return", "wait 0.5");
        Assert.Equal(4, PlayerData.missionLevel);
        Assert.Contains("Canvas/Message/Text: Drive to the forest.", Play.Screen);

        // T is expected to hide the debug panel.
        host.Run("key T", "wait 0.02");
        Assert.Null(GameObject.Find("Canvas/TestUI/Back"));
    }

    [Fact]
    public void DebugPanelStaysHiddenInAReleaseBuild()
    {
        Host host = Play.StartMission(0, 1, development: false);
        // In a session with development false, the debug panel is expected to show no LEVEL text,
        // and T should leave its Back object in place.
        host.Run("key T", "wait 0.02");

        Assert.DoesNotContain("LEVEL", Play.Screen);
        Assert.NotNull(GameObject.Find("Canvas/TestUI/Back"));
    }
}
