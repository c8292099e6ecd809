/*
 * Maps the digits in each child's name to that child's transform. The map is built lazily on first
 * use, and the class can move GO to the point named by Point. PointType lookups use the enum's
 * integer value as the key string.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Serialization;

public class MissionaPoints : MonoBehaviour
{
    /// <summary>
    /// The instance getter fills this on first access with FindObjectOfType.
    /// </summary>
    public static MissionaPoints _instance = null;
    public static MissionaPoints instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MissionaPoints>();
            }
            return _instance;
        }
    }

    public Dictionary<string, Transform> Points;
    public List<Transform> points;
    public GameObject GO;
    public string Point = "1"; 

    /// <summary>
    /// The key is the first run of digits in the child's name. For example, "Point12" gives "12".
    /// Two children with the same digits make Dictionary.Add throw.
    /// </summary>
    [ContextMenu("Init")]
    void Init()
    {
        Points = new Dictionary<string, Transform>();
        points = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            string key = Regex.Match(t.name, "[0-9]+").Value;            
            Points.Add(key, t);
            points.Add(t);
        }
    }

    [ContextMenu("Set tO point ")]
    public void SetToPoint()
    {
        if(Points == null)
        {
            Init();
        }
        if(GO)
        {
            // Point must name an existing key, because the indexer returns null for an unknown
            // one.
            GO.transform.position = this[Point].position;
        }
    }

    void PrintDict()
    {
        string str = string.Empty;
        foreach (var item in Points)
        {
            str += (string.Format("[{0}] = {1} \n", item.Key, item.Value));
        }
        Debug.Log(str);
    }

    /// <summary>
    /// Builds the map if needed and returns null, rather than throwing, for a missing key.
    /// </summary>
    public Transform this[string Key]
    {
        get {
            if (Points == null)
            {
                Init();
            }
            if (Points.ContainsKey(Key))
            {
                return Points[Key];
            }
            return null;
        }
    }

    /// <summary>
    /// For example, a PointType value of 3 looks up "3".
    /// </summary>
    public Transform this[PointType Key]
    {
        get { return this[((int)Key).ToString()]; }
    }
}
