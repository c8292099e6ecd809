/*
 * Holds the career list of Task definitions and drives the current mission. SetMission copies the
 * task at an index, shows its description, activates the car to evacuate with the arrow pointing
 * at it, and moves the finish marker. CompleteMission raises MissionCompleted, advances unlocked
 * progress in the current level pack, pays a gold reward based on the level and shows the win
 * screen. The career array can be filled in the editor through ParseCareerMissions and
 * ParseDescription from comma-separated text assets.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Task
{
    public string description;

    public Transform StartPosition;
    public Transform FinishPosition;

    public GameObject carToEvacuate = null;
    public bool isOnTimer = false;
    public int time = 60;

    public Task()
    {
    }

    /// <summary>
    /// Copy constructor, so SetMission works on its own Task and later changes such as SetNewTarget
    /// rewriting StartPosition leave the career entry alone. The Transform and GameObject fields
    /// still refer to the same scene objects.
    /// </summary>
    public Task( Task original )
    {
        this.StartPosition        = original.StartPosition;
        this.FinishPosition       = original.FinishPosition;
        this.carToEvacuate        = original.carToEvacuate;
        this.description          = original.description;
        this.isOnTimer            = original.isOnTimer;
        this.time                 = original.time;
    }
}

[System.Serializable]
public class ObjectSet
{
    public GameObject[] objects;
}

[RequireComponent( typeof( SphereCollider ) )]
public class TaskController : MonoBehaviour
{
    public WinScreen        win_screen = null;
	public GameObject       lose_screen = null;
	public TextManager      textManager = null;
	public GameObject[]     gameGUI = null;
    public GameObject       FiishPrefab;
    public TargetArrow      targetArrow;
    public DamageController damage;
    public MissionaPoints MP;
	public Task[]			career;
	public Task 			currentTask;
    /// <summary>
    /// A plain delegate field, not an event: Timer and StoryTimer add handlers with +=, and
    /// CompleteMission invokes it directly, so it needs at least one subscriber before a mission
    /// completes.
    /// </summary>
    public Action           MissionCompleted = null;
    public Action<ItemType> ItemIncremented = null;
    public int              ID = 0;

    public GameObject       TutorialGO;

    private int              currentTreesChoped = 0;
    private int              currentTreeDelivered = 0;
    private int              currentLogInCar = 0;
    public TextAsset        missions;
    public Timer timer;
    public TextAsset Description;

    /// <summary>
    /// Private alias for career, read by SetMission.
    /// </summary>
    Task[] tasks
    {
        get
        {
            return career;
        }
    }

    public int CurrentTreesChoped
    {
        get
        {
            return currentTreesChoped;
        }

        set
        {
            currentTreesChoped = value;
        }
    }

    public int CurrentTreeDelivered
    {
        get
        {
            return currentTreeDelivered;
        }

        set
        {
            currentTreeDelivered = value;
        }
    }

    public int CurrentLogInCar
    {
        get
        {
            return currentLogInCar;
        }

        set
        {
            currentLogInCar = value;
        }
    }

    public void Init()
    {
        Debug.Log(PlayerData.missionLevel);
        SetMission(PlayerData.missionLevel);
    }

    /// <summary>
    /// Moves this object, together with its required SphereCollider, onto the target and records
    /// the target as the start of the copied current task; the career entry keeps its old start.
    /// </summary>
    public void SetNewTarget(Transform target)
    {
        transform.position = target.position;
        currentTask.StartPosition = target;
    }

    /// <summary>
    /// Places the player 10 units behind the finish along the player's own forward: a finish at
    /// (0,0,0) with the player facing +z gives (0,0,-10).
    /// </summary>
    public void Teleport()
    {
        GameManager.instance.playerTransform.position = currentTask.FinishPosition.position - GameManager.instance.playerTransform.forward * 10f;
    }

    /// <summary>
    /// id must be a valid index into career, or the array access throws before anything changes.
    /// </summary>
    public void SetMission(int id)
	{
            currentTask = new Task(tasks[id]);

            ID = id;

            // Descriptions may contain the two characters backslash and n, which become real line
            // breaks here.
            textManager.ShowText(currentTask.description.Replace("\\n", "\n"));
        
        if (currentTask.carToEvacuate)
        {
            currentTask.carToEvacuate.SetActive(true);
            targetArrow.target = currentTask.carToEvacuate.transform;
        }
        FiishPrefab.transform.position = currentTask.FinishPosition.position;
	}

	public void AddGold( int reward )
	{
		PlayerData.Gold += reward;
	}

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Schedules the parameterless CompleteMission by name after delay seconds.
    /// </summary>
    public void CompleteMission(float delay)
    {
        Invoke("CompleteMission", delay);
    }

    [ContextMenu("Complete Mission")]
    public void CompleteMission()
	{
        // Subscribers run first, so the timers mark the mission complete before any later run-out
        // can end the game.
        MissionCompleted();
        FiishPrefab.transform.position = Vector3.zero;

        // Progress advances only when the finished level equals the highest unlocked one and is
        // below the pack's cap. With currentHighestLevel 3 and highestLevel 10, finishing level 3
        // unlocks 4, while replaying level 2 changes nothing.
        if ( PlayerData.missionLevel == PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel && PlayerData.missionLevel < PlayerData.levelPackInformation.CurrentLevelPackInfo.highestLevel)
        {
            PlayerData.levelPackInformation.CurrentLevelPackInfo.currentHighestLevel++;
            PlayerData.instance.SaveData();
        }

        AudioManager.instance.PlaySound("win");
        GameManager.instance.commonGUI.SetActive(false);
        int reward;
        // Reward tiers by mission level: 0–3 pays 500, 4–6 pays 750, 7–13 pays 1000, 14–19 pays
        // 1300, 20–24 pays 1500, and 25 or more pays 1800. For example, level 10 pays 1000.
        if (PlayerData.missionLevel < 4)
            reward = 500;
        else if (PlayerData.missionLevel < 7)
            reward = 750;
        else if (PlayerData.missionLevel < 14)
            reward = 1000;
        else if(PlayerData.missionLevel < 20)
            reward = 1300;
        else if (PlayerData.missionLevel < 25)
            reward = 1500;
        else
            reward = 1800;

        // Gold is saved separately from the progress save above, so finishing the highest unlocked
        // level saves twice.
        PlayerData.Gold += reward;
        PlayerData.instance.SaveData();
        win_screen.Show(reward);
	}

    public void ResetTaskCounters()
    {
        CurrentLogInCar = 0;
        CurrentTreeDelivered = 0;
        CurrentTreesChoped  = 0;
    }

    public void IncrementItem(ItemType item, int quantity = 1)
    {
        switch (item)
        {
            case ItemType.Default:
                break;
            case ItemType.No:
                break;
            default:
                break;
        }
    }

    [ContextMenu("Parse Career Missions")]
    public void ParseCareerMissions()
    {
        ParseMissions(ref career);
    }

    /// <summary>
    /// Builds one task per line split on '\n'. Fields 1 and 2 are PointType names resolved through
    /// MP, and field 8 is the description. A line with fewer than nine comma fields, including an
    /// empty last line, or an unknown point name throws. isOnTimer and time keep their defaults of
    /// false and 60.
    /// </summary>
    void ParseMissions(ref Task[] parsedTasks)
    {
        if (missions == null)
            return;

        string[] lines = missions.text.Split('\n');
        // Replaces the whole career array through the ref parameter, so tasks edited by hand
        // before parsing are lost.
        parsedTasks = new Task[lines.Length];
        for (int i = 0; i < lines.Length; i++)
        {
            Task task = new Task();
            string[] fields = lines[i].Split(',');

            string startPointName = fields[1];
            string endPointName = fields[2];

            Transform startPoint = MP[(PointType)Enum.Parse(typeof(PointType), startPointName)];
            Transform endPoint = MP[(PointType)Enum.Parse(typeof(PointType), endPointName)];

            task.StartPosition = startPoint;
            task.FinishPosition = endPoint;
            task.description = fields[8];
            parsedTasks[i] = task;
        }
    }

    [ContextMenu("Parse Description")]
    void ParseDescription()
    {
        if (Description == null)
            return;

        // Splits on both CR and LF characters and drops empty entries, so blank lines and CRLF
        // endings are skipped. Line c sets career[c].description to its second field, so the file
        // may not have more lines than career.
        string[] lines = Description.text.Split(System.Environment.NewLine.ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
        int c = 0;
        foreach (var line in lines)
        {
            string[] fields = line.Split(',');
            career[c].description = fields[1];
            c++;
        }
    }
}
