/*
 * A trigger that reacts only to the first Player entry. It hands the task controller the next
 * target, activates that target and then deactivates itself. Chaining checkpoints this way builds
 * a route.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
    [SerializeField] private Transform newTarget;
    private bool reached;
    

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            if (!reached) {
                reached = true;
                GameManager.instance.taskController.SetNewTarget(newTarget);
                newTarget.gameObject.SetActive(true);
                gameObject.SetActive(false);
            }
        }
    }
}
