/*
 * On Start, subscribes to the player's TowController coupling event, so coupling any car moves the
 * task target to newTarget and activates it.
 */
using UnityEngine;

public class SetNewTarget : MonoBehaviour
{
    [SerializeField]
    private Transform newTarget;
    private TowController tow;

    private void Start()
    {
        tow = GameManager.instance.playerTransform.GetComponent<TowController>();

        tow.CarCoupled += (name) =>
        {
            GameManager.instance.taskController.SetNewTarget(newTarget);
            newTarget.gameObject.SetActive(true);
        };
    }
}
