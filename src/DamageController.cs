/*
 * Counts collisions for missions listed in levels. Start turns damage on and subscribes to
 * CarEvacuation's collision event only when the current mission level is in the array. Each
 * collision shows a popup and lowers the counter, so with collisionsCount 3 the text goes 3/3,
 * 2/3, 1/3. DamageBlocker forwards to the car if one was found.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageController : MonoBehaviour
{
    public Text damageText;
    public bool damageActive;
    public int[] levels;
    public CarEvacuation carEv;
    public int collisionsCount = 3;

    private int durability;

    void Start()
    {
        carEv = FindObjectOfType<CarEvacuation>();
        durability = collisionsCount;

        for (int i = 0; i < levels.Length; i++)
        {
            if (PlayerData.missionLevel == levels[i])
            {
                damageActive = true;
                damageText.text = durability + "/" + collisionsCount;
                carEv.CollisionHappened += HandleDamage;
            }
        }
    }
    void HandleDamage()
    {
        GameManager.instance.Popup("Damaged");
        durability--;
        damageText.text = durability + "/" + collisionsCount;
    }
    public void DamageBlocker()
    {
        if (carEv != null)
        {
            carEv.DamageBlocker();
        }
        else
        {
            Debug.LogWarning("DamageController - DamageBlocker() - carEv == null");
        }
    }
}
