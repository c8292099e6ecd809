using System;
using UnityEngine;

public enum EvacuationState
{
    Coupled,
    Decoupled
}

/// <summary>
/// The car to evacuate: blocked while it is not coupled, and reports hard hits until damage is
/// blocked.
/// </summary>
public class CarEvacuation : MonoBehaviour
{
    public Transform hookPos;
    public bool block = true;
    public Action CollisionHappened;

    private bool damageBlocked;

    public void ChangeState(EvacuationState state)
    {
        block = state != EvacuationState.Coupled;
    }

    public void DamageBlocker()
    {
        damageBlocked = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Impacts under 7 units of relative speed are ignored, as the tow truck does.
        if (damageBlocked || collision.relativeVelocity.magnitude < 7)
            return;

        if (CollisionHappened != null)
            CollisionHappened();
    }
}
