/*
 * Smooths a rigidbody once per physics step through a coroutine started on enable and stopped on
 * disable. It damps sudden velocity jumps, limits yaw spin, eases a bot's velocity while its
 * CarEvacuation reports block, and freezes a trailer's rotation while its pulling car is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class KostilBody : MonoBehaviour
{
    public Rigidbody SelfRigidbody;
    public bool isTrailer;
    public Rigidbody carRigidbody;
    Vector3 currentVel;
    CarEvacuation carEv;
    public Vector3 curentVelosVector3 = new Vector3();
    public Vector3 oldVelosVector3 = new Vector3();

    public float RangeLimitChange = 0.5f;
    public float downChange = 0.9f;


    public float angularChange = 0.1f;


    public bool isBot = true;

    /// <summary>
    /// Seeds both stored velocities from the current one so the first step compares against a real
    /// value.
    /// </summary>
    void OnEnable()
    {
        carEv = GetComponent<CarEvacuation>();
        SelfRigidbody = GetComponent<Rigidbody>();
        currentVel = SelfRigidbody.velocity;
        oldVelosVector3 = SelfRigidbody.velocity;

        StartCoroutine(UpdateVelocity());
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator UpdateVelocity()
    {
        while (true)
        {
            curentVelosVector3 = SelfRigidbody.velocity;

            var distanceDelta = Vector3.Distance(oldVelosVector3, curentVelosVector3);
            // With RangeLimitChange 0.5 and downChange 0.9, an old velocity of (10,0,0) and a new
            // one of (10.7,0,0) differ by 0.7, so velocity becomes (9,0,0); a new (11.5,0,0)
            // differs by 1.5, giving 0.81 times old, (8.1,0,0).
            if (distanceDelta > RangeLimitChange)
            {
                if (distanceDelta < RangeLimitChange * 2)
                {
                    SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange, oldVelosVector3.y * downChange, oldVelosVector3.z * downChange);
                }
                else
                {
                    SelfRigidbody.velocity = new Vector3(oldVelosVector3.x * downChange * downChange, oldVelosVector3.y * downChange * downChange, oldVelosVector3.z * downChange * downChange);
                }

            }
            // Stored after correction, so the next step compares against the damped value.
            oldVelosVector3 = SelfRigidbody.velocity;

            // Keeps spin about the y axis within plus or minus angularChange, 0.1 by default.
            if (SelfRigidbody.angularVelocity.y > angularChange)
            {
                SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x, angularChange, SelfRigidbody.angularVelocity.z);

            }
            if (SelfRigidbody.angularVelocity.y < -angularChange)
            {
                SelfRigidbody.angularVelocity = new Vector3(SelfRigidbody.angularVelocity.x, -angularChange, SelfRigidbody.angularVelocity.z);

            }




            // When a CarEvacuation block is set on a bot, each axis moves only 0.5% from
            // currentVel toward the new value and is clamped to ±1: currentVel.x 0.2 and a new x
            // of 2.0 give 0.209.
            if (carEv && carEv.block)
            {

                if (isBot)
                {
                    if (Mathf.Abs(Mathf.Abs(currentVel.x) - Mathf.Abs(SelfRigidbody.velocity.x)) > 0.01f)
                    {
                        float temp = Mathf.Lerp(currentVel.x, SelfRigidbody.velocity.x, 0.005f);
                        temp = Mathf.Clamp(temp, -1, 1);

                        SelfRigidbody.velocity = new Vector3(temp, SelfRigidbody.velocity.y, SelfRigidbody.velocity.z);
                    }


                }


                if (isBot)
                {
                    if (Mathf.Abs(Mathf.Abs(currentVel.y) - Mathf.Abs(SelfRigidbody.velocity.y)) > 0.01f)
                    {
                        float temp = Mathf.Lerp(currentVel.y, SelfRigidbody.velocity.y, 0.005f);
                        temp = Mathf.Clamp(temp, -1, 1);
                        SelfRigidbody.velocity = new Vector3(SelfRigidbody.velocity.x, temp, SelfRigidbody.velocity.z);
                    }
                }


                if (isBot)
                {
                    if (Mathf.Abs(Mathf.Abs(currentVel.z) - Mathf.Abs(SelfRigidbody.velocity.z)) > 0.01f)
                    {
                        float temp = Mathf.Lerp(currentVel.z, SelfRigidbody.velocity.z, 0.005f);
                        temp = Mathf.Clamp(temp, -1, 1);
                        SelfRigidbody.velocity = new Vector3(SelfRigidbody.velocity.x, SelfRigidbody.velocity.y, temp);
                    }

                }





                // currentVel updates only in this branch, so outside it keeps the last blocked
                // velocity.
                currentVel = SelfRigidbody.velocity;
            }
            if (isTrailer && carRigidbody != null)
            {
                // Rounding to two places treats a pulling car's z speed below about 0.005, such as
                // 0.004, as stopped; only the world z component is tested.
                if (Math.Round(carRigidbody.velocity.z, 2) == 0)
                {
                    SelfRigidbody.angularVelocity = Vector3.zero;
                    SelfRigidbody.freezeRotation = true;
                }
                else
                {
                    SelfRigidbody.freezeRotation = false;
                }
            }
            else
            {
                SelfRigidbody.freezeRotation = false;
            }




            // Yields until after the next physics step, so one pass runs per FixedUpdate.
            yield return new WaitForFixedUpdate();
        }
    }
}
