/*
 * At Start, writes queue into the renderer's first shared material, then queues[i] into material i
 * for as many entries as both arrays have. Nothing is set when the renderer, its material or
 * queues is missing.
 */
using UnityEngine;

[AddComponentMenu("Effects/SetRenderQueue")]
[RequireComponent (typeof(Renderer))]
public class SetRenderQueue : MonoBehaviour {
	public int[] queues;
	public int queue=1;
	protected void Start() {
		if (!GetComponent<Renderer>() || !GetComponent<Renderer>().sharedMaterial || queues==null)
			return;
		GetComponent<Renderer>().sharedMaterial.renderQueue = queue;
		for(int i=0;i<queues.Length && i< GetComponent<Renderer>().sharedMaterials.Length;i++)
		{
			GetComponent<Renderer>().sharedMaterials[i].renderQueue = queues[i];
		}
	}
}
