using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class SetObjActiveOnLevel : MonoBehaviour
{
    public GameObject[] setActiveObj;
    public GameObject FinishPrefab;
    public TaskController TaskCTRL;

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Hides every mission object, then shows only the one for the current mission level, so level 2
    /// (the button "mission 3") shows setActiveObj[2].
    /// </summary>
    public void Init()
    {
        foreach (GameObject go in setActiveObj)
        {
            if (go)
                go.SetActive(false);
        }

        // Skips when there are no objects or the level is beyond the array.
        if (setActiveObj.Length > 0 && setActiveObj.Length > PlayerData.missionLevel)
            if (setActiveObj[PlayerData.missionLevel] != null)
                setActiveObj[PlayerData.missionLevel].SetActive(true);

    }

    [ContextMenu("DestroyOldMission")]
    void DestroyOldMission()
    {
        // Iterates backwards because destroying a child shifts the indexes of the ones after it.
        for (int i = transform.childCount - 1; i >= 0; i--)
            GameObject.DestroyImmediate(transform.GetChild(i).gameObject);

    }

    [ContextMenu("InitSetActiveObj")]
    public void InitSetActiveObj()
    {
        // Sorting first makes array index i match the child numbered i in the hierarchy.
        Sort();

        setActiveObj = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
            setActiveObj[i] = transform.GetChild(i).gameObject;
    }

    [ContextMenu("InstatuateSetActiveObj")]
    public void InstatuateSetActiveObj()
    {
        // Rebuilds a fixed set of 15 empty children named " (1)" to " (15)", discarding any
        // existing children.
        DestroyOldMission();
        int missionsAmount = 15;
        setActiveObj = new GameObject[missionsAmount];
        for (int i = 0; i < missionsAmount; i++)
        {
            GameObject go = new GameObject();
            go.name = " (" + (i + 1) + ")";
            go.transform.SetParent(transform);
            setActiveObj[i] = go;
        }
    }

    void DestroyObjByName(GameObject go, params string[] Names)
    {
        foreach (string s in Names)
        {
            Transform child = go.transform.Find(s);
            if (child)
                GameObject.DestroyImmediate(child.gameObject);
        }
    }

    [ContextMenu("Sort")]
    public void Sort()
    {
        // Orders children by the first number in their name; a name with no digits throws in
        // int.Parse, and two equal numbers throw in Add.
        System.Collections.Generic.SortedDictionary<int, Transform> map = new System.Collections.Generic.SortedDictionary<int, Transform>();

        for (int n = 0; n < transform.childCount; n++)
        {
            Transform child = transform.GetChild(n);
            string text = Regex.Match(child.name, "[0-9]+").Value;

            int id = int.Parse(text);
            map.Add(id, child);
        }

        // Walking from the highest id down and moving each to the front leaves ids ascending,
        // whether they count from 0 or from 1.
        foreach (Transform child in map.Values.Reverse())
            child.SetAsFirstSibling();
    }
}
