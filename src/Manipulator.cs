/*
 * Operates a tow crane from four on-screen scrollbars on every physics step. FixedUpdate checks
 * which scrollbar is pressed. Depending on that, it tilts the boom around X, slides the hand along
 * local Z, yaws the rotating unit, or scales the rope. After that it places the crooks on the rope
 * ends or on the coupled car's hook. Each motion helper sets the shared playSound flag, which the
 * end of FixedUpdate uses to start or stop the hydraulic sound and move the tow joint. Start must
 * run first, because it caches the joints, the rope height and the default angles.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Manipulator : MonoBehaviour {
    /// <summary>
    /// Multiplies Time.deltaTime to give the rope scaling speed and the lerp fraction used for
    /// every motion.
    /// </summary>
    public float sensitivity;
    /// <summary>
    /// An extra factor that applies only to the hand slide speed.
    /// </summary>
    public float handSensitivity;
    [Header("UI Units")]
    public ManipulatorScrollbar craneScollbar;
    /// <summary>
    /// A scrollbar value below 0.5 picks one direction, above 0.5 the other, and exactly 0.5 means
    /// no motion.
    /// </summary>
    public ManipulatorScrollbar handScrollbar;
    public ManipulatorScrollbar ropeScrollbar;
    public ManipulatorScrollbar craneRotScollbar;
    /// <summary>
    ///  UNIT 1 
    /// </summary>
    public bool revers1;
    /// <summary>
    ///  UNIT 2 
    /// </summary>
    public bool revers2;
    /// <summary>
    ///  UNIT 3 
    /// </summary>
    public bool revers3;
    /// <summary>
    ///  UNIT 4 
    /// </summary>
    public bool revers4;


    [Header("Transforms")]
    public Transform craneUnit;
    public Transform handUnit;
    public Transform craneRotUnit;
    /// <summary>
    /// Its local Y scale is the rope length, held between 1 and ropeLimit.
    /// </summary>
    public Transform ropeUnit;
    public Transform leftCrook;
    public Transform rightCrook;
    public Transform leftRope;
    public Transform rightRope;
    
    
    #region PRIVATE
    private float unit3rotY;
    private float unit3rotX;
    /// <summary>
    /// The boom's local X angle at Start. crane1lim1 and crane1lim2 are subtracted from it to get
    /// the tilt bounds.
    /// </summary>
    private float craneDefaultVal;
    private float handDefaultVal;
    private float craneRotDefaultVal;
    private float unit4tdef;
    private float unit4bdef;
    private float rotTransformY;
    /// <summary>
    /// StretchRope shifts the connectedAnchor of this joint and the right one together.
    /// </summary>
    private Joint leftRopeConfigurableJoint;
    private Joint rightRopeConfigurableJoint;
    private MeshRenderer leftRopeMeshRenderer;
    /// <summary>
    /// The left rope's rendered height after the last rope change. StretchRope uses the difference
    /// from it to move the anchors.
    /// </summary>
    private float meshSize;
    /// <summary>
    /// The player car's controller. Its towOn flag decides whether FixedUpdate returns early.
    /// </summary>
    private RCCCarControllerV2 rcc;
    private TowController towController;
    private bool carCoupled;
    /// <summary>
    /// Reset at the start of each FixedUpdate and set by any helper that moved a unit, so it
    /// reflects only the current step.
    /// </summary>
    private bool playSound;
    #endregion
    
    #region PUBLIC
#pragma warning disable 0649
    /// <summary>
    /// Upper bound of the hand's local Z; crane2lim2 is the lower bound.
    /// </summary>
    [SerializeField] public float crane2lim1;
    [SerializeField] public float crane2lim2;
    [SerializeField] public float crane1lim1;
    [SerializeField] public float crane1lim2;
    /// <summary>
    /// The largest rope Y scale up to which lengthening is allowed.
    /// </summary>
    [SerializeField] public float ropeLimit = 1.0f;

    /// <summary>
    /// When false, the yaw control is ignored and SetUpGUI hides its scrollbar.
    /// </summary>
    [SerializeField] public bool rotCrane;
    [SerializeField] public float crane3lim1;
    [SerializeField] public float crane3lim2;
#pragma warning restore 0649
    #endregion


    /// <summary>
    /// Wraps the angle and both bounds into 0..360 and shifts anything above 180 down by 360, so
    /// the clamp compares signed angles. For example, 350 becomes -10 and stays inside -90..90.
    /// </summary>
    private float ClampAngle(float angle, float min, float max) {
        angle = NormalizeAngle(angle);
        if (angle > 180) {
            angle -= 360;
        } else if (angle < -180) {
            angle += 360;
        }

        min = NormalizeAngle(min);
        if (min > 180) {
            min -= 360;
        } else if (min < -180) {
            min += 360;
        }

        max = NormalizeAngle(max);
        if (max > 180) {
            max -= 360;
        } else if (max < -180) {
            max += 360;
        }

        return Mathf.Clamp(angle, min, max);
    }
    
    /// <summary>
    /// Wraps an angle into 0..360. For example, -30 becomes 330 and 725 becomes 5. Exactly 360 is
    /// left as 360.
    /// </summary>
    protected float NormalizeAngle(float angle) {
        while (angle > 360) {
            angle -= 360;
        }
        while (angle < 0) {
            angle += 360;
        }
        return angle;
    }
    
    void Start () {
        // The coupling events keep carCoupled in step with TowController.
        towController = GetComponent<TowController>();
        towController.CarCoupled += s => { carCoupled = true; };
        towController.CarDecoupled += () => { carCoupled = false; };
        leftRopeMeshRenderer = leftRope.GetComponent<MeshRenderer>();
        // This height is the baseline for the first anchor shift in StretchRope.
        meshSize = leftRopeMeshRenderer.bounds.size.y;
        leftRopeConfigurableJoint = leftRope.GetComponent<Joint>();
        rightRopeConfigurableJoint = rightRope.GetComponent<Joint>();

        // Every unit is optional, so defaults are recorded only for the ones that are assigned.
        if(craneRotUnit != null)
            craneRotDefaultVal = craneRotUnit.localEulerAngles.y;

        if(craneUnit != null)
            craneDefaultVal = craneUnit.localEulerAngles.x;

        if(handUnit != null)
            handDefaultVal = handUnit.transform.localPosition.z;
        
        // Requires GameManager.instance to exist, with a RCCCarControllerV2 on its player
        // transform.
        rcc = GameManager.instance.playerTransform.gameObject.GetComponent<RCCCarControllerV2>();
        // Each scrollbar takes its revers flag from the inspector value here.
        craneScollbar.revers = revers1;
        handScrollbar.revers = revers2;
        ropeScrollbar.revers = revers3;
        craneRotScollbar.revers = revers4;

        if(craneRotUnit != null)
        {
            rotTransformY = craneRotUnit.transform.localRotation.y;
        }
    }

    /// <summary>
    /// Hides the scrollbar of each unit that is missing or, for yaw, disabled by rotCrane.
    /// </summary>
    public void SetUpGUI()
    {
        if(craneUnit == null)
            craneScollbar.SelfGO().SetActive(false);
        if(handUnit == null)
            handScrollbar.SelfGO().SetActive(false);
        if(!rotCrane)
            craneRotScollbar.SelfGO().SetActive(false);
    }

    private void FixedUpdate()
    {
        playSound = false;
        if (craneScollbar.pressed && craneUnit != null) {
            // The limits are relative to the starting angle. For example, a default of 10 with
            // lim1 20 and lim2 -30 gives a min of -10 and a max of 40.
            RotateTransform(craneDefaultVal - crane1lim1, craneDefaultVal - crane1lim2, craneUnit, craneScollbar);
            StretchRope(0.5f);
        }

        if (handScrollbar.pressed && handUnit != null) {
            // With endpoints 0 and 1.3 the step is 1.3 times the fraction. For example,
            // sensitivity 1, handSensitivity 1 and dt 0.02 give 0.026 per step.
            MoveAlongAxis(0f, 1.3f, handUnit, handScrollbar);
            StretchRope(0.5f);
        }

        if (rotCrane && craneRotScollbar.pressed) {
            RotateTransformY(craneRotDefaultVal - crane3lim1, craneRotDefaultVal - crane3lim2, craneRotUnit, craneRotScollbar);
            StretchRope(0.5f);
        }

        // Only the rope control passes its own scrollbar value. It sets playSound here because
        // StretchRope does not.
        if (ropeScrollbar.pressed) {
            StretchRope(ropeScrollbar.value);
            playSound = true;
        }

        // With no car attached, the crooks snap to the first child of each rope. Otherwise both
        // crooks go to the car's single hook point.
        if (towController.car == null) {
            leftCrook.position = leftRope.transform.GetChild(0).transform.position;
            rightCrook.position = rightRope.transform.GetChild(0).transform.position;
        }
        else {
            leftCrook.position = towController.car.hookPos.position;
            rightCrook.position = towController.car.hookPos.position;    
        }
        
        
        // Returns early only when towOn is true and none of the usable controls is pressed. The
        // audio then keeps its last state instead of being stopped every step.
        if (!(craneScollbar.pressed || handScrollbar.pressed || ropeScrollbar.pressed) && rcc.towOn && (!rotCrane || !craneRotScollbar.pressed))
            return;

        // Plays the sound and moves the joint only if something moved this step and the tow GUI is
        // showing. Otherwise it stops the clip, finding an AudioManager directly when the static
        // instance is null.
        if (playSound && GameManager.instance.towGUI.activeSelf)
        {
            AudioManager.instance.PlaySound("hydraulic");
            towController.MoveJoint();
        }
        else if(AudioManager.instance != null)
        {
            AudioManager.instance.StopSoundClip();
        }
        else
        {
            FindObjectOfType<AudioManager>().StopSoundClip();
        }
    }

    /// <summary>
    /// Input below 0.5 lengthens the rope by sensitivity*dt per call, and input above 0.5 shortens
    /// it. The bounds are checked before the step, so the scale can pass a limit by one step. For
    /// example, with ropeLimit 3, scale 2.99, sensitivity 1 and dt 0.02, the scale reaches 3.01,
    /// and after that lengthening is blocked.
    /// </summary>
    private void StretchRope(float input)
    {
        if (ropeUnit.transform.localScale.y > ropeLimit && input < 0.5f
            || ropeUnit.transform.localScale.y < 1f && input > 0.5f)
        {
            input = 0.5f;
        }

        if (input < 0.5f) {
            ropeUnit.localScale = new Vector3(ropeUnit.localScale.x, ropeUnit.localScale.y + sensitivity * Time.deltaTime,
                ropeUnit.localScale.z);
            // The anchor Y moves by one eighth of the change in the left rope's rendered height.
            // Both joints use the left mesh, so they move by equal amounts.
            leftRopeConfigurableJoint.connectedAnchor = new Vector3(leftRopeConfigurableJoint.connectedAnchor.x,
                leftRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8f,
                leftRopeConfigurableJoint.connectedAnchor.z);
            rightRopeConfigurableJoint.connectedAnchor = new Vector3(rightRopeConfigurableJoint.connectedAnchor.x,
                rightRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8f,
                rightRopeConfigurableJoint.connectedAnchor.z);
            // Storing the new height makes the next call measure only its own change.
            meshSize = leftRopeMeshRenderer.bounds.size.y;
        }

        if (input > 0.5f) {
            ropeUnit.localScale = new Vector3(ropeUnit.localScale.x, ropeUnit.localScale.y - sensitivity * Time.deltaTime,
                ropeUnit.localScale.z);
            leftRopeConfigurableJoint.connectedAnchor = new Vector3(leftRopeConfigurableJoint.connectedAnchor.x,
                leftRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8f,
                leftRopeConfigurableJoint.connectedAnchor.z);
            rightRopeConfigurableJoint.connectedAnchor = new Vector3(rightRopeConfigurableJoint.connectedAnchor.x,
                rightRopeConfigurableJoint.connectedAnchor.y + (meshSize - leftRopeMeshRenderer.bounds.size.y) / 8f,
                rightRopeConfigurableJoint.connectedAnchor.z);
            meshSize = leftRopeMeshRenderer.bounds.size.y;                                
        }
    }

    /// <summary>
    /// With minValue 0, lerp equals maxValue times the clamped fraction. A centred scrollbar leaves
    /// it at 0.
    /// </summary>
    private void MoveAlongAxis(float minValue, float maxValue, Transform handUnit, ManipulatorScrollbar handScrollbar) {
        float lerp = 0;
        if (handScrollbar.value != 0.5f) {
            lerp = Mathf.Lerp(minValue, maxValue, sensitivity * Time.deltaTime * handSensitivity);
        }

        // Bounds are checked before moving, so the hand can pass crane2lim1 or crane2lim2 by one
        // step. A value below 0.5 moves it toward +Z.
        if (handUnit.localPosition.z > crane2lim1 && handScrollbar.value < 0.5f){
            return;
        }
        if (handUnit.localPosition.z < crane2lim2 && handScrollbar.value > 0.5f) {
            return;
        }
            

        if (handScrollbar.value < 0.5f) {
            handUnit.localPosition = new Vector3(handUnit.localPosition.x, handUnit.localPosition.y,
                handUnit.localPosition.z + lerp);
        }
        else if (handScrollbar.value > 0.5f) {
            handUnit.localPosition = new Vector3(handUnit.localPosition.x, handUnit.localPosition.y,
                handUnit.localPosition.z - lerp);
        }
        playSound = true;
    }

    private void RotateManipulator(float unit, int angle, float value) {
        float lerp = 0;
        if (value < 0.5f)
            lerp = Mathf.Lerp(handUnit.transform.localEulerAngles.x, handUnit.transform.localEulerAngles.x + angle,
                Time.deltaTime * sensitivity);
        else
            lerp = Mathf.Lerp(handUnit.transform.localEulerAngles.x, handUnit.transform.localEulerAngles.x - angle,
                Time.deltaTime * sensitivity);

        if (lerp != 0) {
            handUnit.localRotation = Quaternion.Euler(lerp, handUnit.localEulerAngles.y, handUnit.localEulerAngles.z);
            playSound = true;
        }
    }

    /// <summary>
    /// Lerps the X angle toward the bound in the chosen direction, then caps the change at 0.12
    /// degrees per call. Angles above 360+minRot are treated as wrapped negatives, so the targets
    /// are shifted by 360. For example, if minRot is -10, an angle of 355 heads toward 350. invert
    /// mirrors the value around 0.5.
    /// </summary>
    private void RotateTransform(float minRot, float maxRot, Transform unit, ManipulatorScrollbar scrollbar,
        bool invert = false) {
        float lerp = 0;
        float scrollValue = scrollbar.value;
        if (invert)
            scrollValue = 1f - scrollValue;

        if (scrollValue < 0.5f) {
            if (unit.transform.localEulerAngles.x > 360f + minRot) {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.x, 360f + minRot, Time.deltaTime * sensitivity * 0.4f);
            }
            else {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.x, minRot, Time.deltaTime * sensitivity);
            }
        }
        else if (scrollValue > 0.5f) {
            if (unit.transform.localEulerAngles.x > 360f + minRot) {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.x, 360f + maxRot, Time.deltaTime * sensitivity);
            }
            else {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.x, maxRot, Time.deltaTime * sensitivity * 0.4f);
            }
        }

        if (lerp != 0) {
            // Caps the per-step change. For example, an angle of 20 lerping to 20.4 is cut to
            // 20.12.
            if (lerp - unit.localEulerAngles.x > 0.12f)
            {
                lerp = unit.localEulerAngles.x+0.12f;
            }
            if (lerp - unit.localEulerAngles.x < -0.12f)
            {
                lerp = unit.localEulerAngles.x-0.12f;
            }

            unit.localRotation = Quaternion.Euler(lerp, unit.localEulerAngles.y, unit.localEulerAngles.z);
            playSound = true;
        }
    }

    /// <summary>
    /// Works like RotateTransform but on the Y angle, for yawing the crane.
    /// </summary>
    private void RotateTransformY(float minRot, float maxRot, Transform unit, ManipulatorScrollbar scrollbar,
        bool invert = false) {
        float lerp = 0;
        float scrollValue = scrollbar.value;
        if (invert)
            scrollValue = 1f - scrollValue;

        if (scrollValue < 0.5f) {
            if (unit.transform.localEulerAngles.y > 360f + minRot) {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.y, 360f + minRot, Time.deltaTime * sensitivity * 0.4f);
            }
            else {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.y, minRot, Time.deltaTime * sensitivity);
            }
        }
        else if (scrollValue > 0.5f) {
            if (unit.transform.localEulerAngles.y > 360f + minRot) {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.y, 360f + maxRot, Time.deltaTime * sensitivity);
            }
            else {
                lerp = Mathf.Lerp(unit.transform.localEulerAngles.y, maxRot, Time.deltaTime * sensitivity * 0.4f);
            }
        }

        if (lerp != 0) {
            if (lerp - unit.localEulerAngles.y > 0.12f)
            {
                lerp = unit.localEulerAngles.y+0.12f;
            }
            if (lerp - unit.localEulerAngles.y < -0.12f)
            {
                lerp = unit.localEulerAngles.y-0.12f;
            }

            unit.localRotation = Quaternion.Euler(unit.localEulerAngles.x, lerp, unit.localEulerAngles.z);
            playSound = true;
        }
    }
    
    private void CraneRotStik(){
        float newUnit3rotY = ClampAngle(0, rotTransformY -90f,   rotTransformY +90f);
        if(newUnit3rotY != 0){
        craneRotUnit.transform.localRotation = Quaternion.Euler(0, newUnit3rotY, 0);
        playSound = true;
        }
    }
}
