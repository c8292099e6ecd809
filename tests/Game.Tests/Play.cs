using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a data folder of the test's own, and plays commands.
/// </summary>
public static class Play
{
    public static string DataPath;

    /// <summary>A first start on a new data folder (or a next start on the same one).</summary>
    public static Host Start(bool development = false, bool keepData = false)
    {
        if (!keepData || DataPath == null)
            DataPath = Path.Combine(Path.GetTempPath(), "towtruck-tests", Guid.NewGuid().ToString("N"));
        ResetProcessStatics();
        var host = new Host(development, DataPath);
        host.Start();
        return host;
    }

    /// <summary>The statics a new process would start with.</summary>
    static void ResetProcessStatics()
    {
        PlayerData.missionPack = 1;
        PlayerData.missionLevel = 0;
        PlayerData.steeringType = 0;
        PlayerData.isLoadedFromGame = false;
        PlayerData.OnGoldChanged = null;
        typeof(GameManager).GetField("lastLoseLevel", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        typeof(GameManager).GetField("loseThatLevel", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        typeof(MIBEVO_Show).GetField("IncentivizedComplited", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, null);
    }

    public static void Run(this Host host, params string[] lines)
    {
        foreach (string line in lines)
            host.Run(line);
    }

    /// <summary>From the menu: Play, the pack's mission button, buy the first car if needed, Go.</summary>
    public static Host StartMission(int pack, int mission, bool development = true)
    {
        Host host = Start(development);
        host.Run("click Canvas/MainMenu/Play");
        Assert.True(Level(pack, mission).interactable);
        Level(pack, mission).onClick.Invoke();
        host.Run("click Canvas/Garage/Buy", "click Canvas/Garage/Go", "wait 0.5");
        return host;
    }

    /// <summary>Frames until the condition holds; a download finishes in real time.</summary>
    public static void WaitUntil(Func<bool> condition)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!condition() && DateTime.Now < end)
        {
            StandIn.Frame();
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(condition());
    }

    public static UnityEngine.UI.Button Level(int pack, int mission)
    {
        return GameObject.Find("Canvas/LevelPacks/Pack" + pack + "/Levels").transform.GetChild(mission).GetComponent<UnityEngine.UI.Button>();
    }

    /// <summary>What the action printed (the stand-ins print ads, prompts and URLs).</summary>
    public static string Output(Action action)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public static string Screen
    {
        get { return Host.Show(); }
    }

    public static T Find<T>(string path) where T : Component
    {
        return Host.Get<T>(path);
    }

    public static GameObject Truck
    {
        get { return GameManager.instance.playerTransform.gameObject; }
    }

    public static string TruckPath
    {
        get { return Truck.name; }
    }
}
