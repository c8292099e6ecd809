using UnityEngine;

public class TreesKostil : MonoBehaviour {
	public Transform treesContainer;
	public GameObject log;
	void Start () {
		// The list includes this object's own Transform, which is skipped. Every other entry gets
		// its colliders disabled and is moved under a new "Tree N" parent.
		Transform[] childTransforms = gameObject.GetComponentsInChildren<Transform>();
		int treeNumber = 0;
		foreach(var childTransform in childTransforms){
			if(childTransform == transform)
				continue;
			
			Collider[] childColliders = childTransform.GetComponentsInChildren<Collider>();
			if(childColliders.Length >0){
				foreach(Collider childCollider in childColliders){
					childCollider.enabled = false;
				}
			}
			
			GameObject tree = new GameObject("Tree "+treeNumber++);
			tree.transform.position = childTransform.position;
			// One log copy is placed at each tree's position, rotated -90 degrees on X, and shares
			// that tree's parent.
			var instantiatedLog = Instantiate(log,tree.transform.position, Quaternion.Euler(-90f,0f,0f));
			tree.transform.SetParent(treesContainer);
			childTransform.SetParent(tree.transform);
			instantiatedLog.transform.SetParent(tree.transform);
		}

	}
}
