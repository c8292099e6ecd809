/*
 * Couples the player's tow truck to an evacuation car with a ConfigurableJoint. Each frame, Update
 * first tears the coupling down when the tow is off, the joint has lost its body, or the car
 * controller reports no coupling. Otherwise, when both tow tips hold the same car, Update enables
 * the attach button. After a recent click and once the cooldown has passed, it builds the joint,
 * marks the car coupled, raises CarCoupled and points the target arrow at the finish marker.
 * CarsDontFly then lifts the kinematic hold set during joint setup.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TowController : MonoBehaviour
{
    public Transform jointPosition;
    public Transform jointСhildPosition;
    public Button attachCar;
    public Tow towTipRight;
    public Tow towTipLeft;
    [SerializeField]
    private Collider towCollider;
    public Timer timer;
    /// <summary>
    /// Invoked directly on coupling, so at least one subscriber, such as SetNewTarget, must exist
    /// before a car couples.
    /// </summary>
    public Action<string> CarCoupled;
    public Action CarDecoupled;

    public CarEvacuation car;
    private ConfigurableJoint joint1;
    private ConfigurableJoint joint2;
    private RCCCarControllerV2 rcc;
    public RCCUIDashboardButton towButton;
    private float damageTimer;
    private float coolDownTimer;

    private Text attachCarText;

    private const string ATTACH = "ATTACH";
    private const string DETACH = "DETACH";
    private bool canAttach;
    public bool workMode;

    void Start()
    {
        damageTimer = 5f;
        coolDownTimer = 3f;
        attachCarText = attachCar.GetComponentInChildren<Text>();

        // Forwards the dashboard button's decouple signal to CarDecoupled, checking for a
        // subscriber first.
        towButton.CarDecouple += () => { if (CarDecoupled != null) CarDecoupled(); };
        rcc = gameObject.GetComponent<RCCCarControllerV2>();
    }

    /// <summary>
    /// A click opens a one-second window, and Update must find both tips on the same car within it
    /// to couple.
    /// </summary>
    public void ClickedAttach()
    {
        canAttach = true;
        Invoke("CantBeAttached", 1f);
    }

    void CantBeAttached()
    {
        canAttach = false;
    }

    void Update()
    {
        if (workMode)
        {
            // In workMode the truck's velocity is forced to zero every frame.
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        // Both timers count up from 5 and 3, so the attach cooldown check of more than 3 passes
        // after the first frame.
        damageTimer += Time.deltaTime;
        coolDownTimer += Time.deltaTime;
        // Tears down when the tow is off, when the joint has no connected body, or when the tow is
        // on but not coupled, and in each case only while a joint exists.
        if ((!rcc.towOn && joint1) || ((joint1) && joint1.connectedBody == null) || (rcc.towOn && !rcc.towCoupled && joint1))
        {
            if (car != null)
                car.ChangeState(EvacuationState.Decoupled);

            car = null;

            if (joint1 != null)
                Destroy(joint1);
            
            // Resetting the cooldown blocks reattaching for three seconds after a decouple.
            coolDownTimer = 0f;
            rcc.towCoupled = false;
            return;
        }

        // Coupling needs both tips touching one and the same car and no joint already holding a
        // body.
        if (towTipLeft.carToEvacuate != null && towTipRight.carToEvacuate != null
            && (joint1 == null || (joint1 != null && joint1.connectedBody == null)) && towTipLeft.carToEvacuate == towTipRight.carToEvacuate)
        {
            towCollider.enabled = true;
            attachCar.interactable = true;
            attachCarText.text = ATTACH;

            // canAttach is cleared at once, so one click couples at most once.
            if (coolDownTimer > 3f && canAttach)
            {
                canAttach = false;
                rcc.towCoupled = true;
                car = towTipLeft.carToEvacuate.GetComponent<CarEvacuation>();
                CreateConfigurableJoint();
                car.ChangeState(EvacuationState.Coupled);
                CarCoupled(towTipLeft.carToEvacuate.name);
                GameManager.instance.taskController.targetArrow.target = GameManager.instance.taskController.FiishPrefab.transform;
            }
        }
        else
        {
            // While coupled, the button offers DETACH and the tow collider is off; with no car,
            // the button is disabled.
            if (rcc.towCoupled)
            {
                towCollider.enabled = false;
                attachCar.interactable = true;
                attachCarText.text = DETACH;
            }
            else
            {
                towCollider.enabled = true;
                attachCar.interactable = false;
                attachCarText.text = ATTACH;
            }
        }

        
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.color = Color.red;
    }

    void SetUpJoint(ConfigurableJoint joint)
    {
        Rigidbody connectedRb = towTipLeft.carToEvacuate.GetComponent<Rigidbody>();


        joint.linearLimitSpring = new SoftJointLimitSpring { spring = 50000f, damper = 1f };
        // The linear limit is the hook-to-joint distance plus 0.1, so a distance of 2 gives a
        // limit of 2.1 and a contact distance of 1.9. Both car and towTipLeft.carToEvacuate must
        // be set before this call.
        float distance = Vector3.Distance(car.hookPos.position, jointPosition.position);

        Debug.Log(distance);

        joint.linearLimit = 
            new SoftJointLimit { limit = distance + 0.1f, bounciness = 1f, contactDistance = distance - 0.1f};

        joint.xMotion = ConfigurableJointMotion.Limited;
        joint.yMotion = ConfigurableJointMotion.Limited;
        joint.zMotion = ConfigurableJointMotion.Limited;

        joint.angularXMotion = ConfigurableJointMotion.Free;
        joint.angularZMotion = ConfigurableJointMotion.Free;
        joint.angularYMotion = ConfigurableJointMotion.Free;

        joint.axis = Vector3.right;
        joint.autoConfigureConnectedAnchor = false;



        // Snapping the child marker to jointPosition lets its localPosition serve as the anchor;
        // MoveJoint repeats this when the joint point moves.
        jointСhildPosition.position = jointPosition.position; 
        joint.anchor = jointСhildPosition.localPosition;
        Debug.DrawRay(transform.position, joint.anchor, Color.red, 999);
        // Uses the hook's localPosition, which is relative to the hook's parent.
        joint.connectedAnchor = car.hookPos.localPosition;
        

        joint.secondaryAxis = Vector3.up;

        JointDrive jointDrive = new JointDrive();
        jointDrive.positionSpring = 50;
        jointDrive.positionDamper = 5;
        joint.yDrive = jointDrive;

        // These assignments override the Free settings above, so rotation ends up limited to ±60°
        // about x, 45° about z and 60° about y.
        joint.angularXMotion = ConfigurableJointMotion.Limited;
        joint.angularZMotion = ConfigurableJointMotion.Limited;
        joint.angularYMotion = ConfigurableJointMotion.Limited;

        joint.lowAngularXLimit = new SoftJointLimit { limit = -60 };
        joint.highAngularXLimit = new SoftJointLimit { limit = 60 };
        joint.angularZLimit = new SoftJointLimit { limit = 45};
        joint.angularYLimit = new SoftJointLimit { limit = 60 };

        joint.enablePreprocessing = true;
        joint.enableCollision = true;
        // Both bodies are made kinematic and the car is stopped while the joint attaches;
        // CarsDontFly releases them 0.1 s later.
        joint.connectedBody = connectedRb;

        joint.connectedBody.isKinematic = true;
        joint.connectedBody.velocity = Vector3.zero;
        gameObject.GetComponent<Rigidbody>().isKinematic = true;
    }

    public void CreateConfigurableJoint()
    {

        // Reuses an existing joint1 and only reconfigures it.
        if (joint1 == null)
            joint1 = gameObject.AddComponent<ConfigurableJoint>();
        SetUpJoint(joint1);

        StartCoroutine("CarsDontFly");
    }

    public void MoveJoint()
    {
        if (joint1 != null)
        {
            jointСhildPosition.position = jointPosition.position;
            joint1.anchor = jointСhildPosition.localPosition;
        }
    }

    /// <summary>
    /// After 0.1 s both bodies return to physics with zero velocity, and after another 0.3 s the
    /// car's velocity is zeroed again. Both steps are skipped if car has become null.
    /// </summary>
    IEnumerator CarsDontFly()
    {
        yield return new WaitForSeconds(0.1f);
        if (car)
        {
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            car.GetComponent<Rigidbody>().isKinematic = false;
            car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }



        yield return new WaitForSeconds(0.3f );

        if (car)
        {
            car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Impacts with a relative speed of 7 or more restart damageTimer, at most once every five
    /// seconds.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.contacts.Length >= 1)
        {
            if (collision.relativeVelocity.magnitude < 7)
                return;

            if (damageTimer > 5f)
            {
                damageTimer = 0;
            }
        }
    }
}
