/*
 * Serializable data only: a list of named entries, each holding its own list of positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReordableListInReordableList : MonoBehaviour
{
    public List<MyList> myList;
}

[System.Serializable]
public class MyList
{
    public string Name;
    public List<Vector3> positions;
}
