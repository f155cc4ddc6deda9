/*
 * Turns a single on-screen slider into motion of one machine part. Start reads the part's current
 * angles and places the bar on screen according to the bar's name. Nothing responds until
 * StartTheCrane clears StopOperating. Update lets one finger that began on the thumb drag it along
 * the bar. While that finger is held, FixedUpdate turns the thumb's offset from the bar center
 * into a step of -1, 0 or 1, and RotMovRop decides whether that step rotates the part, slides it
 * or drives the rope. Lifting the finger, or calling StopTheCrane, returns the thumb to its local
 * origin, stops the sound and sends the rope a zero.
 */
using UnityEngine;

public class CraneSingle6 : MonoBehaviour
{
    public VariableHolder6 VariableHolderScript;
    public Camera ControlsCam;
    public MainCamera6 MainCamScript;
    public RopeController RopeScript;
    public AudioSource NowPlay;
    public AudioClip SoundClip;
    public Transform Bar;
    public Transform CranePart;
    public Transform SecondCranePart;
    public GameObject CraneControlsObject;
    /// <summary>
    /// Index into the part's Euler angles or local position: 0 = x, 1 = y, 2 = z.
    /// </summary>
    public int CranePartAxis;
    /// <summary>
    /// 0 rotates the part, 1 slides it and 2 passes the step to the rope; any other value does
    /// nothing beyond playing the sound.
    /// </summary>
    public int RotMovRop = 0;
    /// <summary>
    /// These bound the first part's target angle in RotateIt or its local position in MoveIt.
    /// Angles are compared with localEulerAngles values, which Unity reports in the range 0 to 360.
    /// </summary>
    public float ItsMinLimit;
    public float ItsMaxLimit;
    /// <summary>
    /// When true, the sign of the step is flipped, reversing which end of the bar moves the part
    /// which way.
    /// </summary>
    public bool ChangeBarAxis = false;
    public Transform CameraTargetCrane;
    public float CameraDistanceCrane = 0f;
    public bool RecoveryTruck = false;
    public bool LogisticTruck = false;
    public bool DumperTruck = false;
    public bool ForkLift = false;
    /// <summary>
    /// For a forklift, false blocks every step that is not positive; only MoveIt reads it.
    /// </summary>
    [HideInInspector] public bool CanMoveDown = true;
    private Transform Thumb;
    private Collider ThumbColl;
    private float BarMin;
    private float BarMax;
    private float BarsCenter;
    private float BarsCenterDist;
    private Vector2 NewPos;
    /// <summary>
    /// 0 = x, 1 = y, set from the bar name prefix in OrganizeAll; a "Four" bar slides along y.
    /// </summary>
    private int ThumbAxis = 0;
    private float BarThumbDir;
    /// <summary>
    /// -1 means no finger holds the thumb; FixedUpdate works only while this holds a real finger
    /// id.
    /// </summary>
    private int FingerId = -1;
    /// <summary>
    /// These are target Euler angles accumulated across steps. The transforms turn toward them at a
    /// capped rate instead of jumping.
    /// </summary>
    private Vector3 NewRot1 = Vector3.zero;
    private Vector3 NewRot2 = Vector3.zero;
    private Vector3 NewPos2;
    private float LastSavedRotAngle2;
    private bool StopOperating = true;
    void Awake()
    {
    }
    void Start()
    {
        GetCranePartsAngles();
        OrganizeAll();
    }
    void Update()
    {
        if (StopOperating)
        {
            return;
        }
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch Screentouch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(Screentouch.position);
            RaycastHit hit;

            // The thumb follows a drag only while the ray still hits some collider within 10 units
            // of the controls camera.
            if (Physics.Raycast(ray, out hit, 10f))
            {
                if (Screentouch.phase == TouchPhase.Began)
                {
                    if (hit.collider == ThumbColl)
                    {
                        TouchStarted(Screentouch.fingerId);
                    }
                }

                if (Screentouch.phase == TouchPhase.Moved)
                {
                    if (FingerId == Screentouch.fingerId)
                    {
                        // NewPos is a Vector2, so only x or y of the touch's world point is kept.
                        // Clamping to the bar's world bounds keeps the later step within -1 to 1.
                        NewPos = ControlsCam.ScreenToWorldPoint(Screentouch.position);
                        Vector3 Temp = Thumb.position;
                        Temp[ThumbAxis] = Mathf.Clamp(NewPos[ThumbAxis], BarMin, BarMax);
                        Thumb.position = Temp;
                    }
                }
            }

            // Release is checked outside the raycast, so lifting the finger anywhere frees the
            // thumb.
            if (Screentouch.phase == TouchPhase.Ended || Screentouch.phase == TouchPhase.Canceled)
            {
                if (FingerId == Screentouch.fingerId)
                {
                    TouchFinished();
                }
            }
        }
    }
    void FixedUpdate()
    {
        if (StopOperating)
        {
            return;
        }
        // Do work area control logic
        if (FingerId != -1)
        {
            DoWork();
        }
    }
    void DoWork()
    {
        if (!NowPlay.isPlaying)
        {
            NowPlay.Play();
        }

        // This gives the offset from the bar center in half-lengths, positive when the thumb is
        // below or left of center. With center 0 and extents 2, a thumb at -1.6 gives 0.8, which
        // rounds to 1. A thumb at 0.6 gives -0.3, which rounds to 0, so the inner half of each
        // side does nothing.
        BarThumbDir = (BarsCenter - Thumb.position[ThumbAxis]) / BarsCenterDist;
        BarThumbDir = Mathf.Round(BarThumbDir);
        if (ChangeBarAxis)
        {
            BarThumbDir = BarThumbDir * -1;
        }

        if (RotMovRop == 0)
        {
            RotateIt();
        }
        else if (RotMovRop == 1)
        {
            MoveIt();
        }
        else if (RotMovRop == 2)
        {
            // The rope receives the same -1, 0 or 1 step.
            RopeScript.myrope(BarThumbDir);
        }
    }
    void RotateIt()  // for the lift machine base rotation
    {
        // FixedUpdate calls this method, so Time.deltaTime is the fixed step and the target moves
        // 15 degrees per second. The same ts caps RotateTowards, so the part follows at that rate.
        float ts = Time.deltaTime * 15f;
        NewRot1[CranePartAxis] += ts * BarThumbDir;
        // If the part started outside the limits, the clamp moves the target inside them at once,
        // and the part then turns toward it at the capped rate.
        NewRot1[CranePartAxis] = Mathf.Clamp(NewRot1[CranePartAxis], ItsMinLimit, ItsMaxLimit);
        CranePart.localRotation = Quaternion.RotateTowards(CranePart.localRotation, Quaternion.Euler(NewRot1), ts);

        // This is further to rotate the second rotation area when availble
        // Logistic truck second area rotation also added here
        if (SecondCranePart)
        {
            // Only one second-part mode runs, checked in the order logistic, recovery, dumper. For
            // the same step, each one's target moves opposite to the first part's.
            if (LogisticTruck)
            {
                NewRot2.z -= ts * BarThumbDir;
                NewRot2.z = Mathf.Clamp(NewRot2.z, 0f, 180f);
                SecondCranePart.localRotation = Quaternion.RotateTowards(SecondCranePart.localRotation, Quaternion.Euler(NewRot2), ts);
            }
            else if (RecoveryTruck)
            {
                // The target moves at half rate, 7.5 degrees per second, while RotateTowards still
                // allows a full ts step.
                NewRot2.x -= (ts / 2) * BarThumbDir;
                NewRot2.x = Mathf.Clamp(NewRot2.x, 0f, 64f);
                SecondCranePart.localRotation = Quaternion.RotateTowards(SecondCranePart.localRotation, Quaternion.Euler(NewRot2), ts);
            }
            else if (DumperTruck)
            {
                // The dumper uses its own rate of 20 degrees per second for both the target and
                // the RotateTowards cap.
                float DumperTs = Time.deltaTime * 20f;
                NewRot2.x -= DumperTs * BarThumbDir;
                NewRot2.x = Mathf.Clamp(NewRot2.x, 0f, 50f);
                SecondCranePart.localRotation = Quaternion.RotateTowards(SecondCranePart.localRotation, Quaternion.Euler(NewRot2), DumperTs);
            }
        }
    }
    void MoveIt() // for the forklift machine fork up/down movement
    {
        // The part moves one unit of local position per second in the step's direction.
        float ts = Time.deltaTime * BarThumbDir;
        // It starts from the current position, so the other two axes keep their values.
        NewPos2 = CranePart.localPosition;

        // This is further to check the fork-lift individual movements
        if (!ForkLift)
        {
            NewPos2[CranePartAxis] += ts;
        }
        else if (ForkLift)
        {
            // A forklift that may not move down still accepts positive steps.
            if (CanMoveDown)
            {
                NewPos2[CranePartAxis] += ts;
            }
            else if (!CanMoveDown)
            {
                if (BarThumbDir > 0)
                {
                    NewPos2[CranePartAxis] += ts;
                }
            }
        }

        // The clamp runs even when no step was added, so a part outside the limits is pulled
        // inside them.
        NewPos2[CranePartAxis] = Mathf.Clamp(NewPos2[CranePartAxis], ItsMinLimit, ItsMaxLimit);
        CranePart.localPosition = NewPos2;
    }
    void TouchStarted(int FingerID)
    {
        FingerId = FingerID;
        VariableHolderScript.ControlsTouched = true;
        // Only the clip is set here; DoWork starts playback on the next fixed step.
        NowPlay.clip = SoundClip;
    }
    /// <summary>
    /// This runs both on release and from StopTheCrane, whether or not a finger is down.
    /// </summary>
    void TouchFinished()
    {
        Thumb.localPosition = Vector3.zero;
        BarThumbDir = 0;
        VariableHolderScript.ControlsTouched = false;
        if (RotMovRop == 2)
        {
            // Only the rope needs an explicit zero here; rotating and sliding stop because DoWork
            // is no longer called once FingerId is -1.
            RopeScript.myrope(0);
        }
        NowPlay.Stop();
        FingerId = -1;
    }
    public void StartTheCrane(bool FromDualMachTask)
    {
        StopOperating = false;
        CraneControlsObject.SetActive(true);
        // FromDualMachTask is passed through to the camera unchanged.
        MainCamScript.ChangeTarget(CameraTargetCrane, CameraDistanceCrane, FromDualMachTask);
    }
    public void StopTheCrane()
    {
        StopOperating = true;
        CraneControlsObject.SetActive(false);
        VariableHolderScript.ResetAllTouches();
        MainCamScript.Target = null;
        TouchFinished();
    }
    void GetCranePartsAngles()
    {
        // This will store the arm angles on Start so we don't need to
        // put angles in the varaibles anymore - first rotation area
        if (CranePartAxis == 0)
        {
            // Only the chosen axis is copied, and the other two components are zero. For example,
            // a part at (10, 90, 0) with axis 1 gets the target (0, 90, 0), which it will turn
            // toward.
            NewRot1 = new Vector3(CranePart.localEulerAngles.x, 0, 0);
        }
        else if (CranePartAxis == 1)
        {
            NewRot1 = new Vector3(0, CranePart.localEulerAngles.y, 0);
        }
        else if (CranePartAxis == 2)
        {
            NewRot1 = new Vector3(0, 0, CranePart.localEulerAngles.z);
        }

        // For second rotation area
        if (SecondCranePart)
        {
            if (LogisticTruck)
            {
                NewRot2 = new Vector3(0, 0, SecondCranePart.localEulerAngles.z);
            }
            else if (RecoveryTruck)
            {
                NewRot2 = new Vector3(SecondCranePart.localEulerAngles.x, 0, 0);
            }
            else if (DumperTruck)
            {
                NewRot2 = new Vector3(SecondCranePart.localEulerAngles.x, 0, 0);
            }
        }
    }
    void OrganizeAll()
    {
        // The thumb must be the bar's first child and carry a collider for touches to find it.
        Thumb = Bar.GetChild(0);
        ThumbColl = Thumb.gameObject.GetComponent<Collider>();
        Renderer ItsRenderer = Bar.gameObject.GetComponent<Renderer>();

        string BarName = Bar.gameObject.name;

        // Bar names begin with a four-letter orientation followed by a two-letter screen spot; for
        // example, "VertBR" is a vertical bar at the bottom right. A name shorter than six
        // characters makes Substring throw. An unknown prefix leaves the bar where it is, with its
        // limits at zero.
        if (BarName.StartsWith("Hori"))
        {
            SetPosition(0, BarName.Substring(4, 2), ItsRenderer);
        }
        else if (BarName.StartsWith("Vert"))
        {
            SetPosition(1, BarName.Substring(4, 2), ItsRenderer);
        }
        else if (BarName.StartsWith("Four"))
        {
            SetPosition(2, BarName.Substring(4, 2), ItsRenderer);
        }
    }
    void SetPosition(int BarShape, string BarPosition, Renderer ItsRenderer) // bar positioning section
    {
        // The renderer's world bounds are projected to the screen to get the bar's size in pixels.
        Vector3 Left = ControlsCam.WorldToScreenPoint(ItsRenderer.bounds.min);
        Vector3 Right = ControlsCam.WorldToScreenPoint(ItsRenderer.bounds.max);
        float LeftToRightWidth = Mathf.Abs(Right.x - Left.x);
        float LeftToRightHeight = Mathf.Abs(Right.y - Left.y);

        float ScrWidth = Screen.width;
        float ScrHeight = Screen.height;

        float PositionX = 0;
        // Both margins are 6% of screen height plus half the bar's pixel size. On a 1920x1080
        // screen, a bar 200 pixels wide gets PositionX = 100 + 64.8 = 164.8, so "BR" places its
        // center at x 1755.2.
        PositionX = 0.06f * ScrHeight;
        PositionX = LeftToRightWidth / 2 + PositionX;

        float PositionY = 0;
        PositionY = 0.06f * ScrHeight;
        PositionY = LeftToRightHeight / 2 + PositionY;

        // Starting from the bar's own screen point keeps its depth in z, so converting back leaves
        // the bar at the same distance from the camera. An unknown code leaves x and y unchanged
        // as well.
        Vector3 BarScreenPos = ControlsCam.WorldToScreenPoint(Bar.position);
        if (BarPosition == "BL")
        {
            BarScreenPos.x = PositionX;
            BarScreenPos.y = PositionY;
        }
        else if (BarPosition == "BR")
        {
            BarScreenPos.x = ScrWidth - PositionX;
            BarScreenPos.y = PositionY;
        }
        else if (BarPosition == "BM")
        {
            BarScreenPos.x = ScrWidth / 2;
            BarScreenPos.y = PositionY;
        }
        else if (BarPosition == "ML")
        {
            BarScreenPos.x = PositionX;
            BarScreenPos.y = ScrHeight / 2;
        }
        else if (BarPosition == "MR")
        {
            BarScreenPos.x = ScrWidth - PositionX;
            BarScreenPos.y = ScrHeight / 2;
        }

        Bar.position = ControlsCam.ScreenToWorldPoint(BarScreenPos);
        // One part has one direction, so a "Four" bar works along y, as a cross joystick's radius
        // does in CraneMulti6; z is the depth from the controls camera.
        if (BarShape == 2) { BarShape = 1; }
        ThumbAxis = BarShape;
        // The limits are read after the move so they match the bar's new place, in the same world
        // coordinates that the dragged thumb uses.
        BarMin = ItsRenderer.bounds.min[BarShape];
        BarMax = ItsRenderer.bounds.max[BarShape];
        BarsCenter = ItsRenderer.bounds.center[BarShape];
        BarsCenterDist = ItsRenderer.bounds.extents[BarShape];
    }
}
