// Stand-in for the Unity engine (UnityEngine): rigidbodies, colliders, joints, collisions and raycasts.
// Plain holders of their values: there is no simulation.
using System.Linq;

namespace UnityEngine;

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public float mass = 1;
    public bool isKinematic, useGravity = true, freezeRotation;
}

public abstract class Collider : Component
{
    public bool enabled = true, isTrigger;
    /// <summary>
    /// Bounds here are a box at the world position sized by lossyScale, whatever the collider's
    /// shape, center or size. Unity gives the world-space box around the actual collider shape.
    /// </summary>
    public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
}
public class BoxCollider : Collider { }
public class SphereCollider : Collider { }
public class MeshCollider : Collider { public bool convex; }

public enum ConfigurableJointMotion { Locked, Limited, Free }
public struct SoftJointLimit { public float limit, bounciness, contactDistance; }
public struct SoftJointLimitSpring { public float spring, damper; }
public struct JointDrive { public float positionSpring, positionDamper; }

public class Joint : Component
{
    public Rigidbody connectedBody;
    public Vector3 anchor, connectedAnchor, axis = Vector3.right;
    public bool autoConfigureConnectedAnchor = true, enableCollision, enablePreprocessing = true;
}
public class ConfigurableJoint : Joint
{
    public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free, yMotion = ConfigurableJointMotion.Free, zMotion = ConfigurableJointMotion.Free,
        angularXMotion = ConfigurableJointMotion.Free, angularYMotion = ConfigurableJointMotion.Free, angularZMotion = ConfigurableJointMotion.Free;
    public SoftJointLimit linearLimit, lowAngularXLimit, highAngularXLimit, angularYLimit, angularZLimit;
    public SoftJointLimitSpring linearLimitSpring;
    public Vector3 secondaryAxis = Vector3.up;
    public JointDrive yDrive;
}

public struct ContactPoint { public Vector3 point; }

public class Collision
{
    public Vector3 relativeVelocity;
    public ContactPoint[] contacts;
    public GameObject gameObject;
    public Collider collider;
    public Rigidbody rigidbody;

    // Stand-in constructor (not Unity's): a collision with `other` at one contact, its position.
    public Collision(GameObject other, Vector3 relativeVelocity)
    {
        this.relativeVelocity = relativeVelocity;
        gameObject = other;
        collider = other.GetComponent<Collider>();
        rigidbody = other.GetComponent<Rigidbody>();
        contacts = new[] { new ContactPoint { point = other.transform.position } };
    }
}

public struct RaycastHit
{
    public Vector3 point;
    public Collider collider;
    public float distance;
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default;
        float best = float.PositiveInfinity;
        foreach (var c in Engine.Live().SelectMany(g => g.m_Components).OfType<Collider>().ToArray())
            if (c.enabled && c.bounds.IntersectRay(ray, out float d) && d >= 0 && d < best)
            {
                best = d;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), collider = c, distance = d };
            }
        return hitInfo.collider != null;
    }
}
