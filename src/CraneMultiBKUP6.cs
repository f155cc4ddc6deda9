/*
 * Turns on-screen touch controls into crane motion, and folds a crane truck away when it is
 * switched off. Start reads each part's current angle and places every control bar at a screen
 * anchor. Update tracks fingers on the thumbs, and FixedUpdate turns the selected thumb's offset
 * into a rotation, a slide or a rope command. Only one bar, Selected, drives the crane at a time.
 * StartTheCrane and StopTheCrane toggle StopOperating, and stopping with wind-up runs a chain of
 * coroutines: rope, arm bars, base, arm holder, then supports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CraneMultiBKUP6 : MonoBehaviour
{
    public VariableHolder6 VariableHolderScript;
    public RopeController RopeScript;
    public int CraneTopPosInArray = 0;
    public Camera ControlsCam; //Main Camera Used For Joysticks
    public MainCamera6 MainCamScript;
    private bool StopOperating = true;  //For When Crane Is OFF
    public AudioSource NowPlay;
    public AudioClip[] SoundClips;
    public AudioClip HydraulicStartSound;
    public AudioClip HydraulicEndSound;
    public float CameraDistanceCrane = 0;   //The Distance Of The Camera To The Target
    public Transform[] CraneParts;
    public GameObject CraneControlsObject;
    public Transform[] Bars;
    /// <summary>
    /// Per-part action picked in JoystickWorking: 0 rotates the part, 1 slides it, 2 drives the
    /// rope.
    /// </summary>
    public int[] RotMovRop;
    /// <summary>
    /// Per-part axis index, 0 = x, 1 = y, 2 = z, used both for rotation angles and for slide
    /// positions.
    /// </summary>
    public int[] CranePartAxis;
    public float[] ItsMinLimit;
    public float[] ItsMaxLimit;
    public bool[] ChangeBarAxis; //To Change The Thumb Direction
    public Transform CameraTargetCrane; //CameraTargeting
    [HideInInspector] public DualMachTask6 ConnectedDualMachTaskScript;
    [HideInInspector] public FillMaterialLand6 ConnectedFillLandTaskScript;
    private CraneSupport6 CraneSupportScript;
    public bool IsThisCraneTruck = false;
    public bool ContainerLoader = false;
    public bool CanMoveForward = true;
    public bool CanMoveBackward = true;
    public Transform[] ArmBars;
    public float[] ArmBarsMin;
    public float[] ArmBarsMax;
    public Transform CraneBase;
    public Transform CraneArmHolder;
    private Vector3 newposbars;

    private int[] BarsShape; //0-Horizontal 1-Vertical 2-Four
    private int ArrayLength;
    /// <summary>
    /// Index of the one bar currently driving the crane; a new touch on another thumb replaces it.
    /// </summary>
    private int Selected = 0;
    private Vector3 NewPos = Vector3.zero;
    private float[] BarsMin;
    private float[] BarsMax;
    private Vector2[] BarsCenter;
    private float[] BarsRadius;
    private Transform[] Thumbs;
    private Collider[] ThumbColls;
    private int[] ThumbsAxis; //0-Y 1-X 2-X&Y
    /// <summary>
    /// Finger id holding each bar's thumb, or -1 when free; FixedUpdate acts only while the
    /// selected entry is not -1.
    /// </summary>
    private int[] FingerIds;
    /// <summary>
    /// Target Euler angles per part, with only the controlled axis non-zero; RotateIt eases the
    /// real rotation toward these.
    /// </summary>
    private Vector3[] NewRot;
    private Vector2 TouchNewPos;
    private float BarThumbDir = 0;
    /// <summary>
    /// Rope-end height at Start, which windupcrane0 treats as the rope being fully reeled in.
    /// </summary>
    private float RopeClosedPos;

    private void Awake()
    {

    }

    private void Start()
    {
        // Every per-part array (Bars, RotMovRop, CranePartAxis, limits, ChangeBarAxis, SoundClips)
        // is indexed with this same count, so they must be at least this long.
        ArrayLength = CraneParts.Length;
        NewRot = new Vector3[ArrayLength];
        GetCranePartsAngles();
        if (IsThisCraneTruck)
        {
            CraneSupportScript = transform.GetChild(0).gameObject.GetComponent<CraneSupport6>();
        }

        RopeClosedPos = CameraTargetCrane.localPosition.y;
        // OrganizeAll needs ControlsCam and the screen size, and it fills the arrays that Update
        // reads.
        OrganizeAll();
    }

    private void Update()
    {
        if (StopOperating)
        {
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit hit;

            // The hit test reaches only 10 units from the controls camera, so thumbs must lie
            // within that depth; a moving finger that hits nothing leaves its thumb where it is.
            if (Physics.Raycast(ray, out hit, 10))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    for (int j = 0; j < ArrayLength; j++)
                    {
                        // A touch that begins on no thumb is ignored and does not change Selected.
                        if (hit.collider == ThumbColls[j])
                        {
                            TouchStarted(j, touch.fingerId);
                            break;
                        }
                    }
                }

                if (touch.phase == TouchPhase.Moved)
                {
                    if (FingerIds[Selected] == touch.fingerId)
                    {
                        Vector2 touchposition = ControlsCam.ScreenToWorldPoint(touch.position);

                        // Shape 0 slides the thumb along world x within the bar's bounds, shape 1
                        // along y, and shape 2 anywhere inside a circle of BarsRadius around the
                        // bar centre.
                        if (BarsShape[Selected] == 0)
                        {
                            Vector3 pos = Thumbs[Selected].position;
                            pos.x = Mathf.Clamp(touchposition.x, BarsMin[Selected], BarsMax[Selected]);
                            Thumbs[Selected].position = pos;
                        }
                        else if (BarsShape[Selected] == 1)
                        {
                            Vector3 pos = Thumbs[Selected].position;
                            pos.y = Mathf.Clamp(touchposition.y, BarsMin[Selected], BarsMax[Selected]);
                            Thumbs[Selected].position = pos;
                        }
                        else if (BarsShape[Selected] == 2)
                        {
                            touchposition -= BarsCenter[Selected];
                            touchposition = Vector2.ClampMagnitude(touchposition, BarsRadius[Selected]);
                            touchposition += BarsCenter[Selected];
                            Thumbs[Selected].position = touchposition;
                        }
                    }
                }
            }

            // Release is checked outside the hit test, so lifting a finger off the thumb still
            // frees the bar.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                if (FingerIds[Selected] == touch.fingerId)
                {
                    TouchFinished(Selected);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (StopOperating)
        {
            return;
        }

        // Movement runs at the physics rate for as long as a finger holds the selected thumb, even
        // while the thumb sits still off-centre.
        if (FingerIds[Selected] != -1)
        {
            DoWork();   //These Actually Move The Right Bar
        }
    }

    private void DoWork()
    {
        // Offsets are centre minus thumb, divided by radius, so a thumb pushed fully right gives
        // -1 and fully left +1.
        if (BarsShape[Selected] == 2)   //In The The Joystick All Moving Parts Are Same For All Axis
        {
            Vector2 thumbdir;
            thumbdir.x = (BarsCenter[Selected].x - Thumbs[Selected].position.x) / BarsRadius[Selected];
            thumbdir.y = (BarsCenter[Selected].y - Thumbs[Selected].position.y) / BarsRadius[Selected];
            // The larger axis wins. Horizontal drives this bar's own slot and also halts the rope.
            // Vertical drives the next slot, so a "Four" bar needs its vertical settings at
            // Selected + 1. Equal offsets do nothing.
            if (Mathf.Abs(thumbdir.x) > Mathf.Abs(thumbdir.y))
            {
                JoystickWorking(Selected, thumbdir.x, true);
            }
            else if (Mathf.Abs(thumbdir.x) < Mathf.Abs(thumbdir.y))
            {
                JoystickWorking(Selected + 1, thumbdir.y, false);
            }
        }
        else if (BarsShape[Selected] != 2)
        {
            // ThumbsAxis picks x (0) or y (1) of both centre and thumb. Example: radius 0.5 and
            // thumb 0.3 below centre on a vertical bar gives 0.6.
            BarThumbDir = (BarsCenter[Selected][ThumbsAxis[Selected]] - Thumbs[Selected].position[ThumbsAxis[Selected]]) / BarsRadius[Selected];

            JoystickWorking(Selected, BarThumbDir, false);
        }
    }

    private void JoystickWorking(int SeqNumber, float thumbDirection, bool StopTheRope)
    {
        if (RopeScript)
        {
            if (StopTheRope)
            {
                RopeScript.myrope(0f);
            }
        }
        // Rounding turns the offset into -1, 0 or 1, so the thumb must go past half its travel to
        // act: 0.6 gives 1, and 0.5 rounds to even, which is 0.
        BarThumbDir = Mathf.Round(thumbDirection);

        if (ChangeBarAxis[SeqNumber])
        {
            BarThumbDir = BarThumbDir * -1;
        }

        // Each action has its own sound clip, indexed like the other per-part arrays.
        NowPlay.clip = SoundClips[SeqNumber];
        if (!NowPlay.isPlaying)
        {
            NowPlay.Play();
        }

        if (RotMovRop[SeqNumber] == 0)
        {
            RotateIt(SeqNumber);
        }
        else if (RotMovRop[SeqNumber] == 1)
        {
            MoveIt(SeqNumber);
        }
        else if (RotMovRop[SeqNumber] == 2)
        {
            // The rope gets half speed, ±0.5.
            RopeScript.myrope(BarThumbDir * 0.5f);
        }
    }

    private void RotateIt(int WhichPart)
    {
        // Called from FixedUpdate, so deltaTime is the fixed step. At 0.02 s the step is 0.2,
        // which is 10 degrees per second.
        float step = Time.deltaTime * 10f;
        // Limits are compared with angles first read from localEulerAngles, which Unity gives in
        // 0–360, so a tilt of -10 starts out as 350.
        NewRot[WhichPart][CranePartAxis[WhichPart]] += step * BarThumbDir;
        NewRot[WhichPart][CranePartAxis[WhichPart]] = Mathf.Clamp(NewRot[WhichPart][CranePartAxis[WhichPart]], ItsMinLimit[WhichPart], ItsMaxLimit[WhichPart]);
        // RotateTowards moves at most step degrees toward the clamped target. The other two axes
        // of the target are zero, so they are pulled to zero too.
        CraneParts[WhichPart].localRotation = Quaternion.RotateTowards(CraneParts[WhichPart].localRotation, Quaternion.Euler(NewRot[WhichPart]), step);
    }

    private void MoveIt(int WhichPart)
    {
        // Speed is one unit per second per thumb direction.
        float step = Time.deltaTime * BarThumbDir;

        if (IsThisCraneTruck)
        {
            // On a crane truck the selected part is ignored: every arm bar slides together along
            // local z at 0.3 units per second, each clamped to its own limits.
            for (int i = 0; i < ArmBars.Length; i++)
            {
                newposbars = ArmBars[i].localPosition;
                newposbars.z += step * 0.3f;
                newposbars.z = Mathf.Clamp(newposbars.z, ArmBarsMin[i], ArmBarsMax[i]);
                ArmBars[i].localPosition = newposbars;
            }
        }
        else
        {
            NewPos = CraneParts[WhichPart].localPosition;

            if (ContainerLoader)
            {
                // The container loader only slides in a direction whose CanMoveForward or
                // CanMoveBackward flag is set. The clamp below still runs either way.
                if ((BarThumbDir > 0 && CanMoveForward) || (BarThumbDir < 0 && CanMoveBackward))
                {
                    NewPos[CranePartAxis[WhichPart]] += step;
                }
            }
            else if (!ContainerLoader)
            {
                NewPos[CranePartAxis[WhichPart]] += step;
            }

            NewPos[CranePartAxis[WhichPart]] = Mathf.Clamp(NewPos[CranePartAxis[WhichPart]], ItsMinLimit[WhichPart], ItsMaxLimit[WhichPart]);
            CraneParts[WhichPart].localPosition = NewPos;
        }
    }

    /// <summary>
    /// Re-reads each part's current angle into NewRot, keeping only its controlled axis. An axis
    /// value outside 0–2 leaves that entry unchanged.
    /// </summary>
    private void GetCranePartsAngles()
    {
        for (int i = 0; i < ArrayLength; i++)
        {
            if (CranePartAxis[i] == 0)
            {
                NewRot[i] = new Vector3(CraneParts[i].localEulerAngles.x, 0, 0);
            }
            else if (CranePartAxis[i] == 1)
            {
                NewRot[i] = new Vector3(0, CraneParts[i].localEulerAngles.y, 0);
            }
            else if (CranePartAxis[i] == 2)
            {
                NewRot[i] = new Vector3(0, 0, CraneParts[i].localEulerAngles.z);
            }
        }
    }

    private void TouchStarted(int SeqNo, int FingerID)
    {
        // Only this bar's finger id is stored; a bar selected before keeps its id until its own
        // finger lifts.
        Selected = SeqNo;
        FingerIds[Selected] = FingerID;
        VariableHolderScript.ControlsTouched = true;

        if (Selected == CraneTopPosInArray)
        {
            NowPlay.PlayOneShot(HydraulicStartSound, 0.5f);
        }
    }

    private void TouchFinished(int SeqNo)
    {
        NowPlay.Stop();
        // The thumb is a child of its bar, so a zero local position puts it back at the bar's
        // origin, the neutral spot.
        Thumbs[Selected].localPosition = Vector3.zero;
        BarThumbDir = 0;
        FingerIds[SeqNo] = -1;

        if (RopeScript)
        {
            RopeScript.myrope(0);
        }

        VariableHolderScript.ControlsTouched = false;

        if (SeqNo == CraneTopPosInArray)
        {
            NowPlay.PlayOneShot(HydraulicEndSound, 1f);
        }
    }

    #region CraneWindUp

    /// <summary>
    /// Opens the supports on a truck, points the main camera at the crane, shows the controls and
    /// lets Update and FixedUpdate run.
    /// </summary>
    public void StartTheCrane(bool FromDualMachTask) //Called From The GameMaster Or From DualMachTask Script
    {
        if (IsThisCraneTruck)
        {
            CraneSupportScript.OpenSupportNow();
        }

        MainCamScript.ChangeTarget(CameraTargetCrane, CameraDistanceCrane, FromDualMachTask);
        CraneControlsObject.SetActive(true);
        StopOperating = false;
    }

    public void StopTheCrane(bool WindUpCrane)  //Here From The GameMaster Script For Stop In to CraneControlsOff
    {
        // Input stops at once; the wind-up coroutines below run by themselves and do not check
        // this flag.
        StopOperating = true;
        if (WindUpCrane)
        {
            if (IsThisCraneTruck)
            {
                windupcrane();
            }
        }

        CraneControlsObject.SetActive(false);
        // The controls are hidden before the wind-up finishes, so the player cannot drive the
        // crane while it folds.
        VariableHolderScript.ResetAllTouches();
    }

    private void windupcrane()
    {
        if (RopeScript)
        {
            StartCoroutine(windupcrane0());
        }
        else
        {
            // Bar 0 alone decides the direction: below zero the bars are pulled toward their max,
            // above zero toward their min, and at exactly zero the bar stage is skipped.
            if (ArmBars[0].localPosition.z < 0)
            {
                StartCoroutine(windupcraneNegativeValues());
            }
            else if (ArmBars[0].localPosition.z > 0)
            {
                StartCoroutine(windupcranePositiveValues());
            }
            else
            {
                StartCoroutine(windupcrane1());
            }
        }
    }

    IEnumerator windupcrane0()  // When There Is RopeScript
    {
        // Pulls the rope in one frame at a time until the rope end is back at or above its height
        // from Start.
        while (CameraTargetCrane.localPosition.y < RopeClosedPos)
        {
            RopeScript.myrope(-1f);
            yield return null;
        }

        if (ArmBars[0].localPosition.z < 0)
        {
            StartCoroutine(windupcraneNegativeValues());
        }
        else if (ArmBars[0].localPosition.z > 0)
        {
            StartCoroutine(windupcranePositiveValues());
        }
        else
        {
            StartCoroutine(windupcrane1());
        }
    }

    IEnumerator windupcranePositiveValues()     // When The ArmBars Move With Z Axis
    {
        // Every bar moves toward its own ArmBarsMin until all of them are in. The yield sits
        // inside the for, so each frame moves just one bar.
        bool winding = true;
        while (winding)
        {
            winding = false;
            for (int i = 0; i < ArmBars.Length; i++)
            {
                newposbars = ArmBars[i].localPosition;
                newposbars.z = Mathf.MoveTowards(newposbars.z, ArmBarsMin[i], 2f * Time.deltaTime);
                ArmBars[i].localPosition = newposbars;
                winding |= newposbars.z > ArmBarsMin[i];
                yield return null;
            }
        }

        StartCoroutine(windupcrane1());
    }

    IEnumerator windupcraneNegativeValues()     // When The ArmBars Move With Z Axis
    {
        // Mirror of windupcranePositiveValues: the bars move toward ArmBarsMax, and the loop
        // repeats while any bar is still below its max.
        bool winding = true;
        while (winding)
        {
            winding = false;
            for (int i = 0; i < ArmBars.Length; i++)
            {
                newposbars = ArmBars[i].localPosition;
                newposbars.z = Mathf.MoveTowards(newposbars.z, ArmBarsMax[i], 2f * Time.deltaTime);
                ArmBars[i].localPosition = newposbars;
                winding |= newposbars.z < ArmBarsMax[i];
                yield return null;
            }
        }

        StartCoroutine(windupcrane1());
    }

    IEnumerator windupcrane1()  // Close The Base
    {
        // The raw quaternion y component is eased to zero at 0.5 per second. MoveTowards lands
        // exactly on 0, which ends the loop.
        while (CraneBase.localRotation.y != 0f)
        {
            Quaternion crotation = CraneBase.localRotation;
            crotation.y = Mathf.MoveTowards(crotation.y, 0, 0.5f * Time.deltaTime);
            CraneBase.localRotation = crotation;
            yield return null;
        }

        StartCoroutine(windupcrane2());
    }

    IEnumerator windupcrane2()    // Close The Arms
    {
        while (CraneArmHolder.localRotation.x != 0)
        {
            Quaternion crotation = CraneArmHolder.localRotation;
            crotation.x = Mathf.MoveTowards(crotation.x, 0, 0.5f * Time.deltaTime);
            CraneArmHolder.localRotation = crotation;
            yield return null;
        }

        // Resyncs NewRot to the folded pose, so the next RotateIt does not swing parts back to
        // their old targets.
        GetCranePartsAngles();
        CraneSupportScript.CloseSupportNow();

        // Only one connected task is told the crane is closed, and the dual-machine task takes
        // precedence.
        if (ConnectedDualMachTaskScript)
        {
            ConnectedDualMachTaskScript.CraneIsClosedNow = true;
        }
        else if (ConnectedFillLandTaskScript)
        {
            ConnectedFillLandTaskScript.CraneIsClosedNow = true;
        }
    }

    #endregion


    #region CorrectJoysticks

    /// <summary>
    /// Builds the per-bar joystick data from each bar's name. Example: "HoriBR..." is a horizontal
    /// bar placed bottom-right.
    /// </summary>
    private void OrganizeAll()
    {
        BarsShape = new int[ArrayLength];
        ThumbsAxis = new int[ArrayLength];
        BarsMin = new float[ArrayLength];
        BarsMax = new float[ArrayLength];
        BarsCenter = new Vector2[ArrayLength];
        BarsRadius = new float[ArrayLength];
        Thumbs = new Transform[ArrayLength];
        ThumbColls = new Collider[ArrayLength];
        FingerIds = new int[ArrayLength];

        for (int i = 0; i < ArrayLength; i++)
        {
            // The thumb must be the bar's first child and have a Collider for the touch hit test.
            Thumbs[i] = Bars[i].GetChild(0);
            ThumbColls[i] = Thumbs[i].GetComponent<Collider>();
            FingerIds[i] = -1;
            string name = Bars[i].gameObject.name;

            // Characters 4 and 5 give the screen anchor. A name with none of these prefixes keeps
            // shape 0 with zero bounds.
            if (name.StartsWith("Hori"))
            {
                SetPosition(i, 0, name.Substring(4, 2), Bars[i].GetComponent<Renderer>());
            }
            else if (name.StartsWith("Vert"))
            {
                SetPosition(i, 1, name.Substring(4, 2), Bars[i].GetComponent<Renderer>());
            }
            else if (name.StartsWith("Four"))
            {
                SetPosition(i, 2, name.Substring(4, 2), Bars[i].GetComponent<Renderer>());
            }
        }
    }

    private void SetPosition(int BarSeq, int BarShape, string BarPosition, Renderer ItsRenderer)
    {
        // World min and max are projected to screen space; only the absolute differences below
        // are used, so order does not matter.
        Vector3 ScreenMin = ControlsCam.WorldToScreenPoint(ItsRenderer.bounds.min);
        Vector3 ScreenMax = ControlsCam.WorldToScreenPoint(ItsRenderer.bounds.max);
        float getthexwidth = Mathf.Abs(ScreenMax.x - ScreenMin.x);
        float getheightofy = Mathf.Abs(ScreenMax.y - ScreenMin.y);
        float xRes = Screen.width;
        float yRes = Screen.height;
        float xcorrectness = 0;
        float ycorrectness = 0;
        // Both margins use 6% of screen height. Example: 1080 px tall and a 200 px wide bar give x
        // = 100 + 64.8 = 164.8 px.
        xcorrectness = 0.06f * yRes;
        xcorrectness = (getthexwidth / 2) + xcorrectness;
        ycorrectness = 0.06f * yRes;
        ycorrectness = (getheightofy / 2) + ycorrectness;
        // Starting from the bar's own screen point keeps its depth, and an unknown anchor code
        // leaves it where it is.
        Vector3 newpos = ControlsCam.WorldToScreenPoint(Bars[BarSeq].position);

        if (BarPosition == "BL")
        {
            newpos.x = xcorrectness;
            newpos.y = ycorrectness;
        }
        else if (BarPosition == "BR")
        {
            newpos.x = xRes - xcorrectness;
            newpos.y = ycorrectness;
        }
        else if (BarPosition == "BM")
        {
            newpos.x = xRes / 2;
            newpos.y = ycorrectness;
        }
        else if (BarPosition == "ML")
        {
            newpos.x = xcorrectness;
            newpos.y = yRes / 2;
        }
        else if (BarPosition == "MR")
        {
            newpos.x = xRes - xcorrectness;
            newpos.y = yRes / 2;
        }

        // Bounds are read only after this move, so limits and centre match where the bar sits on
        // screen.
        Bars[BarSeq].position = ControlsCam.ScreenToWorldPoint(newpos);

        BarsShape[BarSeq] = BarShape;
        ThumbsAxis[BarSeq] = BarShape;
        // For horizontal and vertical bars the limits are world x or y. For a Four bar, index 2
        // gives z limits, which the circle clamp does not use.
        BarsMin[BarSeq] = ItsRenderer.bounds.min[BarShape];
        BarsMax[BarSeq] = ItsRenderer.bounds.max[BarShape];
        BarsCenter[BarSeq] = ItsRenderer.bounds.center;
        // Horizontal bars use their x half-width as radius; vertical and four-way bars use their y
        // half-height.
        if (BarShape == 2)
        {
            BarShape = 1;
        }
        BarsRadius[BarSeq] = ItsRenderer.bounds.extents[BarShape];
    }

    #endregion
}
