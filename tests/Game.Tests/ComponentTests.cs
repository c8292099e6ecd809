/*
 * Unit tests that drive single game components in small hand-built object trees instead of a full
 * level. Each test first calls Play.Start or Play.StartMission and only then builds objects with
 * Make. It then advances time with StandIn.Frame or StandIn.Wait, or runs menu entries through
 * host.Run, and asserts on child names, components and field values. Fields that the components
 * keep private are set by reflection with the Private flags.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Flags for reaching private instance fields; used below to set the Name of a Popup and the
    /// modification fields declared on Modifications.
    /// </summary>
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

    /// <summary>
    /// Creates a named object, parents it under parent (at the root when parent is null) and sets
    /// its active flag. Passing active false lets a test add and configure components before the
    /// object is switched on.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Returns the names of the direct children of parent in sibling order. Enumerating a Transform
    /// yields its children, which is why it can be cast to Transform.
    /// </summary>
    static string[] Names(Transform parent)
    {
        return parent.Cast<Transform>().Select(t => t.name).ToArray();
    }

    [Fact]
    public void TreesGetALogEachAndBreakOnceWhenHit()
    {
        Play.Start();
        Transform forest = Make("Forest").transform;
        GameObject trees = Make("Trees"), pine = Make("Pine", trees.transform);
        pine.tag = "Tree";
        Collider trunk = pine.AddComponent<BoxCollider>();
        TreesKostil kostil = trees.AddComponent<TreesKostil>();
        kostil.treesContainer = forest;
        kostil.log = Make("Log");
        // After one frame, TreesKostil is expected to wrap the Tree-tagged Pine in a new "Tree 0"
        // container under treesContainer, with a copy of the log next to it. Trees itself is
        // expected to stay at the root.
        StandIn.Frame();
        Assert.Equal(new[] { "Tree 0" }, Names(forest));
        Assert.Equal(new[] { "Pine", "Log(Clone)" }, Names(forest.GetChild(0)));
        Assert.Null(trees.transform.parent);

        GameObject blade = Make("Blade");
        ObjectBreaker breaker = blade.AddComponent<ObjectBreaker>();
        breaker.winchButtonClose = Make("Close").AddComponent<Button>();
        int closed = 0;
        breaker.winchButtonClose.onClick.AddListener(() => closed++);
        // A collider on the untagged Trees object is expected to be ignored by the breaker, so no
        // Rigidbody appears there.
        blade.SendMessage("OnTriggerEnter", trees.AddComponent<BoxCollider>());
        Assert.Null(trees.GetComponent<Rigidbody>());
        // The trunk is hit twice, but only one break is expected: one Rigidbody of mass 2000, the
        // log moved under the pine, and the close button's onClick raised once.
        blade.SendMessage("OnTriggerEnter", trunk);
        blade.SendMessage("OnTriggerEnter", trunk);
        Assert.Equal(2000, pine.GetComponent<Rigidbody>().mass);
        Assert.Equal(new[] { "Log(Clone)" }, Names(pine.transform));
        Assert.Equal(1, closed);

        // The children start in the order Birch, Oak, Elm, Ash. Hitting the tagged Oak is expected
        // to leave Oak as the grove's only child and to move the other three under it in reverse
        // order: Ash, Elm, Birch.
        GameObject grove = Make("Grove");
        foreach (string name in new[] { "Birch", "Oak", "Elm", "Ash" })
            Make(name, grove.transform);
        GameObject oak = grove.transform.GetChild(1).gameObject;
        oak.tag = "Tree";
        blade.SendMessage("OnTriggerEnter", oak.AddComponent<BoxCollider>());
        Assert.Equal(new[] { "Oak" }, Names(grove.transform));
        Assert.Equal(new[] { "Ash", "Elm", "Birch" }, Names(oak.transform));
        // The broken pine's Rigidbody is expected to live between 4.9 and 5.1 seconds. It is still
        // present after 4.9 and gone after 5.1, together with its collider.
        StandIn.Wait(4.9f);
        Assert.NotNull(pine.GetComponent<Rigidbody>());
        StandIn.Wait(0.2f);
        Assert.Null(pine.GetComponent<Rigidbody>());
        Assert.Null(pine.GetComponent<Collider>());
    }

    [Fact]
    public void BodiesDampVelocityJumpsOnEachStepWhileEnabled()
    {
        Play.Start();
        // Both objects start inactive so that the Rigidbody, and the SelfRigidbody reference on
        // kostilBody, are in place before either component first runs.
        GameObject bot = Make("Bot", null, false), log = Make("Log", null, false);
        bot.AddComponent<Rigidbody>();
        Damps(bot.AddComponent<KostilBody>());
        log.AddComponent<kostilBody>().SelfRigidbody = log.AddComponent<Rigidbody>();
        Damps(log.GetComponent<kostilBody>());
    }

    /// <summary>
    /// Traces the damping both components are expected to apply, one frame per step. From 2, a rise
    /// to 2.3 is kept. A further rise to 3 gives 2.3 * 0.9 = 2.07, and a rise to 4 right after
    /// gives 2.07 * 0.81. While disabled, 9 passes untouched. Once re-enabled, a rise from 9 to 9.7
    /// gives 9 * 0.9. So a rise of 0.3 passes and a rise of 0.7 or more is cut.
    /// </summary>
    static void Damps(MonoBehaviour kostil)
    {
        Rigidbody body = kostil.GetComponent<Rigidbody>();
        // Seeds the velocity before activation, so the first checked frame starts from 2.
        body.velocity = new Vector3(2, 0, 0);
        kostil.gameObject.SetActive(true);
        // Sets the x velocity, runs one frame and returns the x velocity the component left.
        float After(float speed)
        {
            body.velocity = new Vector3(speed, 0, 0);
            StandIn.Frame();
            return body.velocity.x;
        }
        Assert.Equal(2, After(2));
        Assert.Equal(2.3f, After(2.3f), 4);
        Assert.Equal(2.3f * 0.9f, After(3), 4);
        Assert.Equal(2.07f * 0.81f, After(4), 4);

        kostil.enabled = false;
        Assert.Equal(9, After(9));
        kostil.enabled = true;
        Assert.Equal(9 * 0.9f, After(9.7f), 4);
    }

    [Fact]
    public void BodyClampsYawFreezesAStandingTrailerAndEasesABlockedBot()
    {
        Play.Start();
        GameObject trailer = Make("Trailer");
        Rigidbody body = trailer.AddComponent<Rigidbody>();
        KostilBody kostil = trailer.AddComponent<KostilBody>();
        body.angularVelocity = new Vector3(1, 5, 0);
        // The yaw spin is expected to be clamped to 0.1 either way while x is kept: (1, 5, 0)
        // becomes (1, 0.1, 0), and -5 becomes -0.1.
        StandIn.Frame();
        Assert.Equal(new Vector3(1, 0.1f, 0), body.angularVelocity);
        body.angularVelocity = new Vector3(0, -5, 0);
        StandIn.Frame();
        Assert.Equal(-0.1f, body.angularVelocity.y);

        // As a trailer, the body is expected to freeze rotation and zero its spin while the car's
        // z velocity is only 0.004, although its x is 3. A z velocity of 2 releases it.
        kostil.isTrailer = true;
        kostil.carRigidbody = Make("Car").AddComponent<Rigidbody>();
        kostil.carRigidbody.velocity = new Vector3(3, 0, 0.004f);
        StandIn.Frame();
        Assert.True(body.freezeRotation);
        Assert.Equal(Vector3.zero, body.angularVelocity);
        kostil.carRigidbody.velocity = new Vector3(0, 0, 2);
        StandIn.Frame();
        Assert.False(body.freezeRotation);

        GameObject bot = Make("Bot");
        body = bot.AddComponent<Rigidbody>();
        body.velocity = new Vector3(0, 0, -3);
        CarEvacuation car = bot.AddComponent<CarEvacuation>();
        bot.AddComponent<KostilBody>().RangeLimitChange = 10;
        // While the car is not coupled, (0.4, 0, -2) is expected to come out of one frame as x
        // 0.002 and z -1. Once coupled, the same velocity is left untouched.
        body.velocity = new Vector3(0.4f, 0, -2);
        StandIn.Frame();
        Assert.Equal(0.002f, body.velocity.x, 5);
        Assert.Equal(-1, body.velocity.z);
        car.ChangeState(EvacuationState.Coupled);
        body.velocity = new Vector3(0.4f, 0, -2);
        StandIn.Frame();
        Assert.Equal(new Vector3(0.4f, 0, -2), body.velocity);
    }

    [Fact]
    public void PoolHandsOutFreeObjectsOrCopiesAndPopupsPause()
    {
        Play.Start();
        MonoPull pull = Make("Pull").AddComponent<MonoPull>();
        Transform coins = Make("Coins", pull.transform).transform;
        Make("Coin", coins, false);
        GameObject spare = Make("Spare", coins, false);
        // Init is expected to register the Coins child of the pool as a pool named after it.
        pull.Init();
        // The first Pop returns Spare, and the second returns a new Coin(Clone) added under Coins
        // rather than the inactive Coin, both activated. Return deactivates Spare, and the next
        // Pop hands it out again.
        Assert.Same(spare, pull.Pop("Coins"));
        GameObject copy = pull.Pop("Coins");
        Assert.Equal(new[] { "Coin", "Spare", "Coin(Clone)" }, Names(coins));
        Assert.True(spare.activeSelf && copy.activeSelf);
        pull.Return(spare);
        Assert.False(spare.activeSelf);
        Assert.Same(spare, pull.Pop("Coins"));

        // Map starts inactive so that the private Name can be set before the popup first
        // activates.
        GameObject map = Make("Map", null, false);
        Make("Back", map.transform);
        Popup popup = map.AddComponent<Popup>();
        typeof(Popup).GetField("Name", Private).SetValue(popup, "Map");
        map.SetActive(true);
        // The popup is expected to show its state in the object's name. Closed gives "[ ] " and
        // time runs (timeScale 1). Shown gives "[X] " followed by the status set with SetStatus,
        // and time is paused (timeScale 0).
        popup.Close();
        Assert.Equal("Map [ ] ", map.name);
        Assert.Equal(1, Time.timeScale);
        popup.SetStatus("busy");
        popup.Show();
        Assert.Equal("Map [X] Status:=\"busy\"", map.name);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void MissionObjectsShowTheCurrentOneAndMenusRebuildThem()
    {
        Host host = Play.Start();
        GameObject[] objects = { Make("M1"), Make("M2"), Make("M3") };
        GameObject holder = Make("Missions", null, false);
        SetObjActiveOnLevel levels = holder.AddComponent<SetObjActiveOnLevel>();
        levels.setActiveObj = objects;
        // At missionLevel 0, activating the holder is expected to switch on only the first object.
        // At level 3, one past the last index, Init leaves all of them off.
        PlayerData.missionLevel = 0;
        holder.SetActive(true);
        Assert.Equal(new[] { true, false, false }, objects.Select(o => o.activeSelf));
        PlayerData.missionLevel = 3;
        levels.Init();
        Assert.DoesNotContain(objects, o => o.activeSelf);

        // The next steps run the holder's menu entries in turn. Sort orders the children by name,
        // and InitSetActiveObj refills setActiveObj from the children in order.
        // InstatuateSetActiveObj replaces the children with 15 new ones named " (1)" to " (15)",
        // and DestroyOldMission removes every child.
        levels.setActiveObj = new GameObject[0];
        foreach (string name in new[] { "Mission 2", "Mission 0", "Mission 1" })
            Make(name, holder.transform);
        host.Run("menu Missions Sort");
        Assert.Equal(new[] { "Mission 0", "Mission 1", "Mission 2" }, Names(holder.transform));
        host.Run("menu Missions InitSetActiveObj");
        Assert.Equal(new[] { "Mission 0", "Mission 1", "Mission 2" }, levels.setActiveObj.Select(o => o.name));
        host.Run("menu Missions InstatuateSetActiveObj");
        Assert.Equal(Enumerable.Range(1, 15).Select(i => " (" + i + ")"), Names(holder.transform));
        host.Run("menu Missions InitSetActiveObj");
        Assert.Equal(Enumerable.Range(1, 15).Select(i => " (" + i + ")"), levels.setActiveObj.Select(o => o.name));
        host.Run("menu Missions DestroyOldMission");
        Assert.Equal(0, holder.transform.childCount);
    }

    [Fact]
    public void RopeFollowsItsEndsAndQueuesGoToTheMaterials()
    {
        Play.Start();
        Rope rope = Make("Rope").AddComponent<Rope>();
        rope.startPosition = Make("Hook").transform;
        rope.endPosition = Make("Crook").transform;
        // After the end moves, the line's second point is expected to follow it within one frame.
        // The start width is expected to be 0.05.
        StandIn.Frame();
        rope.endPosition.position = new Vector3(1, -3, 0);
        StandIn.Frame();
        Assert.Equal(new Vector3(1, -3, 0), rope.lr.GetPosition(1));
        Assert.Equal(0.05f, rope.lr.startWidth);

        // Builds a renderer with two materials, runs one frame of SetRenderQueue and returns each
        // material's render queue. With no list, only the first material takes queue (3000) and
        // the second keeps 2000. With a list, each material takes its own entry and the extra 3300
        // goes unused.
        int[] Queues(params int[] queues)
        {
            MeshRenderer renderer = Make("Water").AddComponent<MeshRenderer>();
            renderer.sharedMaterials = new[] { new Material(), new Material() };
            SetRenderQueue set = renderer.gameObject.AddComponent<SetRenderQueue>();
            set.queue = 3000;
            set.queues = queues;
            StandIn.Frame();
            return renderer.sharedMaterials.Select(m => m.renderQueue).ToArray();
        }
        Assert.Equal(new[] { 3000, 2000 }, Queues());
        Assert.Equal(new[] { 3100, 3200 }, Queues(3100, 3200, 3300));
    }

    [Fact]
    public void TowSoundGravityMenuAndUpgradeRefresh()
    {
        Host host = Play.Start();
        PlayerAnimSounds sounds = Make("Driver").AddComponent<PlayerAnimSounds>();
        AudioSource source = AudioManager.instance.clipSource;
        // The tow sound is expected to loop the "hydraulic" clip on the audio manager's clip
        // source until it is stopped.
        sounds.PlayTowSound();
        Assert.True(source.isPlaying && source.loop);
        Assert.Equal("hydraulic", source.clip.name);
        sounds.StopTowSound();
        Assert.False(source.isPlaying);

        GameObject crate = Make("Crate");
        crate.AddComponent<DropFromPhysicks>();
        // The Use Physicks menu entry is expected to toggle gravity on the crate's Rigidbody: off
        // on the first run, on again on the second.
        host.Run("menu Crate Use Physicks");
        Assert.False(crate.GetComponent<Rigidbody>().useGravity);
        host.Run("menu Crate Use Physicks");
        Assert.True(crate.GetComponent<Rigidbody>().useGravity);

        CarInfo car = PlayerData.carInformation.currentCar;
        // With engine upgrade 2 and brake upgrade 1, one frame of RefreshUpgrade is expected to
        // turn 1000 torque into 1600 and 500 brake into 800. The component is then expected to
        // remove itself.
        car.EngineUpgrade = 2;
        car.BrakeUpgrade = 1;
        RCCCarControllerV2 rcc = Make("Truck").AddComponent<RCCCarControllerV2>();
        rcc.engineTorque = 1000;
        rcc.brake = 500;
        rcc.gameObject.AddComponent<RefreshUpgrade>();
        StandIn.Frame();
        Assert.Equal((1600f, 800f), (rcc.engineTorque, rcc.brake));
        Assert.Null(rcc.GetComponent<RefreshUpgrade>());
    }

    [Fact]
    public void TaskControllerMenusParseMissionsAndCompleteTheMission()
    {
        Host host = Play.StartMission(1, 0);
        TaskController task = GameManager.instance.taskController;
        // Each mission line holds an index, a start point name, a finish point name, five empty
        // fields and a last field. Parsing is expected to resolve the point names into the MP
        // entries for the matching PointType.
        task.missions = new TextAsset("0,Lake,Quarry,,,,,,Fish.\n1,Village,Sawmill,,,,,,Cut.");
        host.Run("menu TaskController Parse Career Missions");
        Assert.Same(task.MP[PointType.Lake], task.career[0].StartPosition);
        Assert.Same(task.MP[PointType.Sawmill], task.career[1].FinishPosition);
        // Description lines are an index and a text; the blank line between them is expected to be
        // skipped.
        task.Description = new TextAsset("0,Go fishing\n\n1,Cut wood\n");
        host.Run("menu TaskController Parse Description");
        Assert.Equal(new[] { "Go fishing", "Cut wood" }, task.career.Select(t => t.description));

        int gold = PlayerData.Gold;
        // The Complete Mission menu entry is expected to pay 500 gold here.
        Host.Menu("TaskController", "Complete Mission");
        Assert.Equal(gold + 500, PlayerData.Gold);
    }

    [Fact]
    public void PlayerDataAndGameManagerMenus()
    {
        Host host = Play.StartMission(1, 0);
        CarInformation cars = PlayerData.carInformation;
        cars.carInfo[0].current = false;
        CarInfo crane = cars.GetCarOfType(CarType.CraneTruck);
        crane.Bougth = crane.current = true;
        PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel = 5;
        // Clear is expected to delete the saved GoldCurrent key and reset the highest levels to 1,
        // 0, 0. It should also unbuy and unselect the crane truck, leaving the red pickup as the
        // current car.
        host.Run("menu PlayerData Clear");
        Assert.False(PlayerPrefs.HasKey("GoldCurrent"));
        Assert.Equal(new[] { 1, 0, 0 }, PlayerData.levelPackInformation.levelPackInfo.Select(p => p.currentHighestLevel));
        Assert.False(crane.Bougth || crane.current);
        Assert.Equal(CarType.RedPickup, cars.currentCar.type);

        PlayerPrefs.SetInt("GoldCurrent", 1);
        MeshCollider rock = Make("Rock").AddComponent<MeshCollider>();
        rock.convex = true;
        // Disable Convex is expected to turn convex off on the rock's mesh collider, and Delete
        // All Saves to remove the gold key.
        host.Run("menu GameManager Disable Convex", "menu GameManager Delete All Saves");
        Assert.False(rock.convex);
        Assert.False(PlayerPrefs.HasKey("GoldCurrent"));
        PlayerData.levelPackInformation.levelPackInfo[1].currentHighestLevel = 2;
        // LoadHigest is expected to start the highest level stored in entry 1 of levelPackInfo.
        // After the half-second load, missionLevel is 2 and that mission's message is on screen.
        host.Run("menu GameManager LoadHigest", "wait 0.5");
        Assert.Equal(2, PlayerData.missionLevel);
        Assert.Contains("Hurry to the lake", Play.Screen);
    }

    [Fact]
    public void EditorToolsPlaceObjectsAndTakeScreenshots()
    {
        Host host = Play.StartMission(1, 0);
        MissionaPoints points = Play.Find<MissionaPoints>("World/MissionPoints");
        points.GO = Make("Crane");
        points.Point = "3";
        // Set tO point is expected to move GO onto the child named "Point " followed by the Point
        // string.
        host.Run("menu World/MissionPoints Set tO point");
        Assert.Equal(GameObject.Find("World/MissionPoints/Point 3").transform.position, points.GO.transform.position);

        GameObject ground = Make("Ground");
        ground.tag = "Terrain";
        ground.AddComponent<BoxCollider>().transform.position = new Vector3(5000, 10, 5000);
        Transform flag = Make("Flag").AddComponent<CheckPointInstaller>().transform;
        flag.position = new Vector3(5000, 0, 5000);
        // Set is expected to drop the flag onto Terrain-tagged ground: 10.5, half a unit above the
        // box's centre at 10. With the tag removed, it ends at y 256 instead.
        host.Run("menu Flag Set");
        Assert.Equal(new Vector3(5000, 10.5f, 5000), flag.position);
        ground.tag = "Untagged";
        host.Run("menu Flag Set");
        Assert.Equal(new Vector3(5000, 256, 5000), flag.position);

        Make("Shooter").AddComponent<Screenshoter>().Path = Play.DataPath + "/";
        host.Run("menu Shooter Screenshot");
        // The screenshot is expected as Screenshot.jpeg directly under the Path given.
        Assert.True(File.Exists(Path.Combine(Play.DataPath, "Screenshot.jpeg")));
    }

    [Fact]
    public void UtilitiesLookUpAndNoiseStaysInRange()
    {
        Play.Start();
        var prices = new MultiKeyDictionary<string, int, float>();
        // ContainsKey must not add the "oil" key, or the count checked below would be 3.
        Assert.False(prices.ContainsKey("oil", 1));
        prices["engine"][1] = 300;
        Assert.True(prices.ContainsKey("engine", 1));
        Assert.False(prices.ContainsKey("engine", 2));
        // Reading a missing outer key such as "brake" is expected to create an empty inner
        // dictionary, so "engine" and "brake" make a count of 2.
        Assert.Empty(prices["brake"]);
        Assert.Equal(2, prices.Count);

        CarInformation cars = PlayerData.carInformation;
        Assert.Equal("Crane Truck", cars.GetCarOfType(CarType.CraneTruck).name);
        // The current car is expected to be whichever entry is flagged current: first the red
        // pickup, then entry 2, the logging truck.
        Assert.Equal(CarType.RedPickup, cars.currentCar.type);
        cars.carInfo[0].current = false;
        cars.carInfo[2].current = true;
        Assert.Equal(CarType.LoggingTruck, cars.currentCar.type);

        // Over 500 updates, Noise(3) is expected to stay within -1..1 and to vary, with more than
        // 100 distinct values.
        var noise = new Noise(3);
        float[] values = Enumerable.Range(0, 500).Select(i => noise.Update()).ToArray();
        Assert.All(values, v => Assert.InRange(v, -1f, 1f));
        Assert.True(values.Distinct().Count() > 100);
    }

    [Fact]
    public void LoggingTruckModificationRaisesCraneSensitivityAndEngine()
    {
        Play.Start();
        GameObject truck = Make("Logger");
        // The Manipulator and RCCCarControllerV2 are read right after, without being added, so
        // adding the modification is expected to bring them along.
        LoggingTruckModification modification = truck.AddComponent<LoggingTruckModification>();
        Manipulator crane = truck.GetComponent<Manipulator>();
        RCCCarControllerV2 rcc = truck.GetComponent<RCCCarControllerV2>();
        crane.sensitivity = 1;
        rcc.engineTorque = 1000;
        rcc.brake = 500;
        // Expected after one frame: torque 1000 + 200 = 1200, brake 500 + 100 = 600, crane
        // sensitivity 1 raised to 5, and steer helper 0.
        foreach (var (field, value) in new[] { ("steerModification", 20f), ("engineModification", 200f), ("brakeModification", 100f) })
            typeof(Modifications).GetField(field, Private).SetValue(modification, value);
        StandIn.Frame();
        Assert.Equal(5, crane.sensitivity);
        Assert.Equal((1200f, 600f, 0f), (rcc.engineTorque, rcc.brake, rcc.steerHelper));
    }
}
