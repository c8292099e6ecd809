using UnityEngine;

/// <summary>
/// Holds the scene's bot cars and links their bodies to the player car.
/// </summary>
public class BotController : MonoBehaviour
{
    public GameObject[] bots;

    public void Init()
    {
        Rigidbody carRigidbody = GameManager.instance.playerCar.GetComponent<Rigidbody>();
        foreach (GameObject bot in bots)
        {
            bot.GetComponent<KostilBody>().carRigidbody = carRigidbody;
        }
    }
}
