/*
 * Completes the mission when Player enters, but only while the task arrow points at an object
 * named "Finish". Arriving earlier does nothing.
 */
using UnityEngine;

public class FinishMission : MonoBehaviour {
    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            if (GameManager.instance.taskController.targetArrow.target.name == "Finish") {
                GameManager.instance.taskController.CompleteMission();
            }
        }
    }
}
