/*
 * Serializable pair of a Wheeles value and a connected-anchor float.
 */
using UnityEngine;

[System.Serializable]
public class WheelesSettings  {
	public Wheeles wheeles;
	public float connectedAnchor;
}
