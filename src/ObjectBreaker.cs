using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider))]
public class ObjectBreaker : MonoBehaviour
{
	public UnityEngine.UI.Button winchButtonClose;
    private const string COLLIDERTAG = "Tree";
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == COLLIDERTAG)
        {

			Rigidbody otherRigidBody = other.gameObject.GetComponent<Rigidbody>();

			// A Rigidbody already present means the tree was broken before, so repeat hits are
			// ignored.
			if(otherRigidBody != null){
				return;
			}
			other.gameObject.GetComponent<Collider>().enabled = true;


			// The hit object's siblings are moved under it so they move with the new body; walking
			// from the last one down keeps the indexes still to visit, and hitIndex, in place.
			var hitIndex = other.gameObject.transform.GetSiblingIndex();
			for (int i = other.gameObject.transform.parent.GetChildCount() - 1; i >= 0; i--)
			{
				if (hitIndex != i)
				{
					Transform sibling = other.gameObject.transform.parent.GetChild(i);
					sibling.SetParent(other.gameObject.transform);
				}
			}

			otherRigidBody = other.gameObject.AddComponent<Rigidbody>();
			// Adds a 2000 mass body, closes the winch through its button, then schedules cleanup.
			otherRigidBody.mass = 2000;
			winchButtonClose.onClick.Invoke();
			StartCoroutine(DestroyPhysicsLater(otherRigidBody,other.gameObject.GetComponent<Collider>()));
		}
    }

	/// <summary>
	/// After five seconds the Rigidbody and collider are both removed, leaving the tree where it
	/// came to rest.
	/// </summary>
	IEnumerator DestroyPhysicsLater(Rigidbody rb , Collider col){
		yield return new WaitForSeconds(5);
		Destroy(rb);
		Destroy(col);
	}

	private void OnTriggerExit(Collider other)
	{

	}
}
