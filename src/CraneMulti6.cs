using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touch-driven crane controller: each entry in Bars is an on-screen joystick whose thumb drives
/// the CraneParts entry at the same index. Bars, CraneParts, CranePartsSound, RotMovRop,
/// CranePartAxis, ItsMinLimit, ItsMaxLimit and ChangeBarAxis are all indexed by that same number,
/// so they must stay aligned and at least CraneParts.Length long.
/// </summary>
public class CraneMulti6 : MonoBehaviour
{
    //This is a simple Crane that is using RotateTowards and TransformDirection to control the cranes parts.
    public VariableHolder6 VariableHolderScript; // the script in the scene holding the variables
    public RopeController RopeScript;
    public Camera ControlsCam; // the camera that is used to calculate joysticks position.
    public MainCamera6 MainCamScript;
    public AudioSource NowPlay;
    public AudioClip HydraulicStartSound, HydraulicEndSound;
    public AudioSource[] CranePartsSound; //crane part movement sound source
    public Transform[] CraneParts; //the parts of the crane that going to be rotated.
    public GameObject CraneControlsObject;
    public Transform[] Bars;
    public int[] RotMovRop; // 0 is rotate, 1 is move, 2 is for rope
    public int[] CranePartAxis; //Which axis going to be used for rotating
    public float[] ItsMinLimit;
    public float[] ItsMaxLimit; //rotation limit
    public bool[] ChangeBarAxis; //in case you choose something like the base rotation joystick wrong side.
    public int CraneTopPosInArray = 0; //this crane control knows itself the crane top refers to which ArrayNo
    public Transform CameraTargetCrane;

    CraneSupport6 CraneSupportScript;
    public Transform[] ArmBars;
    public float[] ArmBarsMin;
    public float[] ArmBarsMax;
    public Transform CraneBase, CraneArmHolder;
    Vector3 newposbars;
    float RopeClosedPos;

    bool StopOperating = true; //to check player is in the car now
    int[] BarsShape; //what is the orientation of this bar/joystick. 0 is horizontal, 1 is vertical and 2 is all around
    int ArrayLength;
    float[] BarsMin; //max and minimum values of each joystick
    float[] BarsMax;
    Vector2[] BarsCenter; //which position is the center of this joystick or cross joystick
    float[] BarsRadius; //what is the radius of this joystick or cross joystick
    Transform[] Thumbs; //the thumb of the joysticks
    Collider[] ThumbColls;
    int[] ThumbsAxis; //is the thumb moving vertically or horizontally
    int[] FingerIds; //what is the finger ids that are also going to control each bar
    public float CameraDistanceCrane = 0f;

    public bool IsThisCraneTruck = false;
    public bool ContainerLoader = false;
    public bool CanMoveForward = true;
    public bool CanMoveBackward = true;
    Vector3 NewPos = Vector3.zero;

    void Awake()
    {

    }
    /// <summary>
    /// NewRot must be allocated before GetCranePartsAngles fills it. A truck crane expects
    /// CraneSupport6 on its first child.
    /// </summary>
    void Start()
    {
        ArrayLength = CraneParts.Length;
        NewRot = new Vector3[ArrayLength];
        GetCranePartsAngles();
        if (IsThisCraneTruck) //if this crane is something like a truck mounted crane
        {
            CraneSupportScript = transform.GetChild(0).gameObject.GetComponent<CraneSupport6>();
        }
        // This is the camera target's closed height, which the rope wind-up returns to.
        RopeClosedPos = CameraTargetCrane.localPosition.y;
        OrganizeAll();
    }
    void Update()
    {
        if (StopOperating)
        {
            return;
        }
        // A touch that starts off a thumb collider is ignored. Ended and Canceled are checked even
        // when the ray misses, so a finger that slides off the controls still releases its
        // joystick.
        for (int i = 0; i < Input.touchCount; i++)
        { //for each touch
            Touch MyTouch = Input.GetTouch(i); // the touch i
            Ray ControlRay = ControlsCam.ScreenPointToRay(MyTouch.position); // the ray of the touch that will touch the control thumb
            RaycastHit hit;
            // The raycast is limited to 10 units from ControlsCam.
            if (Physics.Raycast(ControlRay, out hit, 10))
            { // if what touched it
                if (MyTouch.phase == TouchPhase.Began)
                { //and the touch is just began
                    for (int j = 0; j < ArrayLength; j++)
                    {
                        if (hit.collider == ThumbColls[j])
                        { //and it touched a joystick thumb
                            TouchStarted(j, MyTouch.fingerId); //start to go to the TouchStarted function
                            break;
                        }
                    }
                }
                if (MyTouch.phase == TouchPhase.Moved)
                { //if the touch .fingerId which was saved exists on one of the joystick thumbs
                    for (int u = 0; u < ArrayLength; u++)
                    {
                        if (FingerIds[u] == MyTouch.fingerId)
                        {
                            TouchMoving(u, ControlsCam.ScreenToWorldPoint(MyTouch.position));
                        }
                    }
                }
            }
            if (MyTouch.phase == TouchPhase.Ended || MyTouch.phase == TouchPhase.Canceled)
            { //and if the touch is ended or canceled
                for (int s = 0; s < ArrayLength; s++)
                {
                    if (FingerIds[s] == MyTouch.fingerId)
                    {
                        TouchFinished(s); //stop acting it like its on the same finger as before
                    }
                }
            }
        }
    }
    /// <summary>
    /// TouchPos is a world point from ControlsCam. The thumb is clamped either to the bar's edges
    /// along one axis or to a circle of BarsRadius around the bar's centre.
    /// </summary>
    void TouchMoving(int Selected, Vector2 TouchPos)
    {
        if (BarsShape[Selected] == 0)
        { //for horizontal joystick
            Vector3 newpos = Thumbs[Selected].position;
            newpos.x = Mathf.Clamp(TouchPos.x, BarsMin[Selected], BarsMax[Selected]); //clamps its x value between the min and max on its shape
            Thumbs[Selected].position = newpos;
        }
        else if (BarsShape[Selected] == 1)
        { //for vertical joystick;
            Vector3 newpos = Thumbs[Selected].position;
            newpos.y = Mathf.Clamp(TouchPos.y, BarsMin[Selected], BarsMax[Selected]); //line like above but for y shaped joystick
            Thumbs[Selected].position = newpos;
        }
        else if (BarsShape[Selected] == 2)
        { //for cross shaped joystick
            TouchPos -= BarsCenter[Selected]; //set the positions according to this joystick's center, instead of world center
            TouchPos = Vector2.ClampMagnitude(TouchPos, BarsRadius[Selected]); //clamp it to the radius of the joystick.
            TouchPos += BarsCenter[Selected]; //re-set the positions
            // Assigning a Vector2 to position sets z to 0.
            Thumbs[Selected].position = TouchPos; // and set the position of the thumb to defined position
        }
    }
    /// <summary>
    /// Movement runs in FixedUpdate for every joystick bound to a finger. Touch input only moves
    /// thumbs in Update.
    /// </summary>
    void FixedUpdate()
    {
        if (StopOperating)
        {
            return;
        }
        for (int i = 0; i < ArrayLength; i++)
        {
            if (FingerIds[i] != -1)
            { //if the fingerid that we all saved for this cannon is not -1, which means somebody pushing its trigger
                DoWork(i); //go do the actual job
            }
        }

    }
    /// <summary>
    /// Turns the thumb's offset into a value of about -1..1 by dividing by the radius. The sign is
    /// inverted, so a thumb left of or below the centre gives a positive value. When both axes are
    /// equal, including at rest, nothing runs.
    /// </summary>
    void DoWork(int Selected)
    {
        if (BarsShape[Selected] == 2)
        { //if this is a cross shapedjoystick
            Vector2 JoyScale;
            JoyScale.x = (BarsCenter[Selected].x - Thumbs[Selected].position.x) / BarsRadius[Selected]; //set the joystick values with each radius
            JoyScale.y = (BarsCenter[Selected].y - Thumbs[Selected].position.y) / BarsRadius[Selected];
            // A cross joystick drives two parts: Selected for x and Selected + 1 for y. The other
            // part's sound is stopped so that only the dominant axis plays. The entry after a
            // "Four" bar must therefore exist in every per-part array.
            if (Mathf.Abs(JoyScale.x) > Mathf.Abs(JoyScale.y))
            { //if its x value is higher
                CranePartsSound[Selected + 1].Stop();
                JoystickWorking(Selected, JoyScale.x, true);
            }
            else if (Mathf.Abs(JoyScale.x) < Mathf.Abs(JoyScale.y))
            { //if its y value is higher
                CranePartsSound[Selected].Stop();
                JoystickWorking(Selected + 1, JoyScale.y, false);
            }

        }
        else if (BarsShape[Selected] != 2)
        {
            // For a horizontal bar, ThumbsAxis is 0 and the x offset is used. For a vertical bar
            // it is 1 and the y offset is used.
            BarThumbDir = (BarsCenter[Selected][ThumbsAxis[Selected]] - Thumbs[Selected].position[ThumbsAxis[Selected]]) / BarsRadius[Selected];
            //set the controllers joystick value
            JoystickWorking(Selected, BarThumbDir, false); //start to process with the value
        }
    }
    float BarThumbDir;
    /// <summary>
    /// BarThumbDir is shared state that RotateIt and MoveIt read, so it must be set before they are
    /// called.
    /// </summary>
    void JoystickWorking(int SeqNumber, float thumbDirection, bool StopTheRope)
    {
        if (!CranePartsSound[SeqNumber].isPlaying)
        {
            CranePartsSound[SeqNumber].Play();
        }
        if (RopeScript)
        {
            if (StopTheRope)
            {
                RopeScript.myrope(0);
            }
        }
        // Rounding turns any deflection into -1, 0 or 1, so speed does not depend on how far the
        // thumb is pushed. Deflections under half the radius round to 0 and do nothing, which acts
        // as a dead zone. For example, 0.49 gives 0 and 0.51 gives 1.
        BarThumbDir = Mathf.Round(thumbDirection);
        if (ChangeBarAxis[SeqNumber])
        {//For the machines viewed from the back instead of front (like oversized rollers), the controls reversed since the axis changed.
            BarThumbDir = BarThumbDir * -1f;
        }
        if (RotMovRop[SeqNumber] == 0) { RotateIt(SeqNumber); } // 0 is rotate
        else if (RotMovRop[SeqNumber] == 1)
        { //1 is move
            MoveIt(SeqNumber);

        }
        else if (RotMovRop[SeqNumber] == 2)
        { //2 is rope
            // Rope speed is half of the rounded value, so it is always -0.5, 0 or 0.5.
            RopeScript.myrope(BarThumbDir * 0.5f);
        }
    }
    Vector3[] NewRot; //a temporary value that we use when we assigning new rotation
    /// <summary>
    /// NewRot holds target Euler angles with only the chosen axis non-zero. Limits are in the same
    /// degrees as localEulerAngles, which reports 0..360, so a limit range that crosses 0 cannot be
    /// expressed.
    /// </summary>
    void RotateIt( int WhichPart)
    { //for rotating
        float MultipliedTime = Time.deltaTime * 10f; //how fast is this crane part going to rotate
        // The target angle advances by 10 degrees per second and is clamped to its limits.
        // RotateTowards then moves the actual rotation by the same step, so it follows the target
        // without overshooting.
        NewRot[WhichPart][CranePartAxis[WhichPart]] += MultipliedTime * BarThumbDir; //add the value "Vector3.up * Time.deltaTime * 10f * BarThumbDir" to its y
        NewRot[WhichPart][CranePartAxis[WhichPart]] = Mathf.Clamp(NewRot[WhichPart][CranePartAxis[WhichPart]], ItsMinLimit[WhichPart], ItsMaxLimit[WhichPart]); //clamp that y value between its limit
        CraneParts[WhichPart].localRotation = Quaternion.RotateTowards(CraneParts[WhichPart].localRotation, Quaternion.Euler(NewRot[WhichPart]), MultipliedTime); // start to rotate to the values that we assigned

    }
    void MoveIt(int WhichPart)
    { //for moving

        // Parts move at 1 unit per second. On a truck crane, every arm bar slides at 0.3 units per
        // second along local z, whichever part was selected, and each bar is clamped to its own
        // limits.
        float MultipliedTime = Time.deltaTime * BarThumbDir;

        if (IsThisCraneTruck)
        {
            for (int s = 0; s < ArmBars.Length; s++)
            {
                    newposbars = ArmBars[s].localPosition;
                    newposbars.z += MultipliedTime * 0.3f;
                    newposbars.z = Mathf.Clamp(newposbars.z, ArmBarsMin[s], ArmBarsMax[s]);
                    ArmBars[s].localPosition = newposbars;
            }
        }
        else
        {
            NewPos = CraneParts[WhichPart].localPosition;
            if (ContainerLoader)
            {
                // A container loader only moves in a direction whose CanMove flag is set. The &&
                // binds before the ||, so each direction is paired with its own flag.
                if (BarThumbDir > 0 && CanMoveForward || BarThumbDir < 0 && CanMoveBackward)
                {
                    NewPos[CranePartAxis[WhichPart]] += MultipliedTime;
                }
            }
            else if (!ContainerLoader)
            {
                NewPos[CranePartAxis[WhichPart]] += MultipliedTime;
            }

            NewPos[CranePartAxis[WhichPart]] = Mathf.Clamp(NewPos[CranePartAxis[WhichPart]], ItsMinLimit[WhichPart], ItsMaxLimit[WhichPart]);
            CraneParts[WhichPart].localPosition = NewPos;
        }
    }
    /// <summary>
    /// Seeds the rotation targets from the current pose, so the first joystick input does not snap
    /// a part. After wind-up this is called again so targets match the folded pose.
    /// </summary>
    void GetCranePartsAngles()
    { //set the all parts current values in the newposses array
        for (int i = 0; i < ArrayLength; i++)
        {
            if (CranePartAxis[i] == 0) { NewRot[i] = new Vector3(CraneParts[i].localEulerAngles.x, 0f, 0f); } //for x axis
            else if (CranePartAxis[i] == 1) { NewRot[i] = new Vector3(0f, CraneParts[i].localEulerAngles.y, 0f); } //for y axis
            else if (CranePartAxis[i] == 2) { NewRot[i] = new Vector3(0f, 0f, CraneParts[i].localEulerAngles.z);} //for z axis
        }
    }

    void TouchStarted(int SeqNo, int FingerID)
    { //for setting the property of the joystick when player touches and started the control
        // Binding the finger id is what makes FixedUpdate drive this part. Moved and Ended touches
        // are matched by id, not by collider.
        FingerIds[SeqNo] = FingerID;
        VariableHolderScript.ControlsTouched = true;
        if (SeqNo == CraneTopPosInArray)
        {
            NowPlay.PlayOneShot(HydraulicStartSound, 0.5f);
        }
    }
    /// <summary>
    /// Resets one joystick: the thumb returns to centre, the rope stops and the finger id is set
    /// back to -1. Reset calls this for every index, including idle ones, so the end sound plays
    /// whenever the crane stops.
    /// </summary>
    void TouchFinished(int SeqNo)
    { //when player stopped touching the joystick
        CranePartsSound[SeqNo].Stop();
        if (Bars[SeqNo].name.StartsWith("Four"))
        { //when stopped two sounds must be stopped
            // A cross joystick also owns the sound at SeqNo + 1.
            CranePartsSound[SeqNo + 1].Stop();
        }
        Thumbs[SeqNo].localPosition = Vector3.zero; //set the joystick top visual back to center
        BarThumbDir = 0; //set the value back to 0
        if (RopeScript)
        {
            RopeScript.myrope(0); //stop the rope always
        }
        VariableHolderScript.ControlsTouched = false;
        if (SeqNo == CraneTopPosInArray)
        {
            NowPlay.PlayOneShot(HydraulicEndSound, 1);
        }
        FingerIds[SeqNo] = -1; //set the fingerid back to -1
    }
    /// <summary>
    /// A truck crane opens its supports before control begins. StopOperating is cleared last, which
    /// enables Update and FixedUpdate.
    /// </summary>
    public void StartTheCrane(bool FromDualMachTask)
    {
        if (IsThisCraneTruck)
        {
            CraneSupportScript.OpenSupportNow();
        }
        MainCamScript.ChangeTarget(CameraTargetCrane, CameraDistanceCrane, FromDualMachTask);
        CraneControlsObject.SetActive(true);
        StopOperating = false;
    }

    [HideInInspector]
    public DualMachTask6 ConnectedDualMachTaskScript;
    [HideInInspector]
    public FillMaterialLand6 ConnectedFillLandTaskScript;
    [HideInInspector]
    public DualMachTaskFMode6 ConnectedDualMachTaskFModeScript;
    /// <summary>
    /// Stopping unbinds all fingers first. Then either the truck winds itself up, and the task is
    /// notified only when wind-up ends, or the connected task is notified at once. Only the first
    /// connected task found is notified.
    /// </summary>
    public void StopTheCrane(bool WindUpCrane)
    {
        StopOperating = true;
        Reset();
        if (WindUpCrane && IsThisCraneTruck)
        {
            windupcrane();
        }
        else
        {
            if (ConnectedDualMachTaskScript)
            {
                ConnectedDualMachTaskScript.CraneIsClosedNow = true;
            }
            else if (ConnectedFillLandTaskScript)
            {
                ConnectedFillLandTaskScript.CraneIsClosedNow = true;
            }
            else if (ConnectedDualMachTaskFModeScript)
            {
                ConnectedDualMachTaskFModeScript.CraneIsClosedNow = true;
            }
        }

        CraneControlsObject.SetActive(false);
        VariableHolderScript.ResetAllTouches();
    }
    /// <summary>
    /// Wind-up order: rope in, then arm bars, then base yaw, then arm-holder pitch, then supports.
    /// </summary>
    void windupcrane()
    {
        if (RopeScript)
        {
            StartCoroutine(windupcrane0());
        }
        else
        {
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
    IEnumerator windupcrane0()
    {
        // The rope winds until the camera target rises back to the height recorded in Start.
        while (CameraTargetCrane.localPosition.y < RopeClosedPos)
        {
            RopeScript.myrope(-1);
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
    /// <summary>
    /// Every bar moves toward its own ArmBarsMin, and the loop goes on until all of them are in.
    /// The yield sits inside the for, so the bars advance one per frame.
    /// </summary>
    IEnumerator windupcranePositiveValues()
    {//if crane Arms z value is positive value this part will work
        bool Winding = true;
        while (Winding)
        {
            Winding = false;
            for (int i = 0; i < ArmBars.Length; i++)
            {
                Vector3 barpos = ArmBars[i].localPosition;
                barpos.z = Mathf.MoveTowards(barpos.z, ArmBarsMin[i], 2f * Time.deltaTime);
                ArmBars[i].localPosition = barpos;
                Winding |= barpos.z > ArmBarsMin[i];
                yield return null;
            }
        }
        StartCoroutine(windupcrane1());
    }
    IEnumerator windupcraneNegativeValues()
    {//if crane Arms z value is negative value this part will work
        bool Winding = true;
        while (Winding)
        {
            Winding = false;
            for (int i = 0; i < ArmBars.Length; i++)
            {
                Vector3 barpos = ArmBars[i].localPosition;
                barpos.z = Mathf.MoveTowards(barpos.z, ArmBarsMax[i], 2f * Time.deltaTime);
                ArmBars[i].localPosition = barpos;
                Winding |= barpos.z < ArmBarsMax[i];
                yield return null;
            }
        }
        StartCoroutine(windupcrane1());
    }
    /// <summary>
    /// This works on raw quaternion components, not angles. MoveTowards reaches exactly 0, which
    /// ends the != 0 loop.
    /// </summary>
    IEnumerator windupcrane1()
    { //crane's part that is connected to the car is first rotateing to its 0 on y axis.
        while (CraneBase.localRotation.y != 0)
        {
            Quaternion newrot = CraneBase.localRotation;
            newrot.y = Mathf.MoveTowards(newrot.y, 0f, 0.5f * Time.deltaTime);
            CraneBase.localRotation = newrot;
            yield return null;
        }
        StartCoroutine(windupcrane2());
    }
    IEnumerator windupcrane2()
    {
        //after that other part starts to open on x axis on crane top part.
        while (CraneArmHolder.localRotation.x != 0)
        {
            Quaternion newrot = CraneArmHolder.localRotation;
            newrot.x = Mathf.MoveTowards(newrot.x, 0f, 0.5f * Time.deltaTime);
            CraneArmHolder.localRotation = newrot;
            yield return null;
        }
        GetCranePartsAngles();
        // CraneSupportScript exists only when IsThisCraneTruck is set, and wind-up only runs for
        // truck cranes.
        CraneSupportScript.CloseSupportNow();
        if (ConnectedDualMachTaskScript)
        {
            ConnectedDualMachTaskScript.CraneIsClosedNow = true;
        }
        else if (ConnectedFillLandTaskScript)
        {
            ConnectedFillLandTaskScript.CraneIsClosedNow = true;
        }
        else if (ConnectedDualMachTaskFModeScript)
        {
            ConnectedDualMachTaskFModeScript.CraneIsClosedNow = true;
        }
    }
    /// <summary>
    /// Builds the per-joystick tables from the Bars array. Each bar's first child is its thumb and
    /// must carry a Collider, because touches are matched against that collider. The bar name
    /// selects the shape: "Hori", "Vert" or "Four", followed by two letters of screen placement. A
    /// bar whose name has none of these prefixes is left with default zeros, so its radius is 0.
    /// </summary>
    void OrganizeAll()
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
        { //prepare the thumbs to be used like they should be
            Thumbs[i] = Bars[i].GetChild(0);
            ThumbColls[i] = Thumbs[i].GetComponent<Collider>();
            FingerIds[i] = -1;
            string BarName = Bars[i].gameObject.name;
            if (BarName.StartsWith("Hori"))
            {
                // Substring(4, 2) needs at least six characters in the name. For example, "HoriBL"
                // yields "BL".
                SetPosition(i, 0, BarName.Substring(4, 2), Bars[i].GetComponent<Renderer>());
            }
            else if (BarName.StartsWith("Vert"))
            {
                SetPosition(i, 1, BarName.Substring(4, 2), Bars[i].GetComponent<Renderer>());
            }
            else if (BarName.StartsWith("Four"))
            {
                SetPosition(i, 2, BarName.Substring(4, 2), Bars[i].GetComponent<Renderer>());
            }
        }

    }
    /// <summary>
    /// Moves a joystick to a screen anchor and records its limits in world space. The anchor is
    /// inset by half the bar's on-screen size plus 6% of the screen height. For example, a
    /// 1080-pixel-high screen and a 200-pixel-wide bar give Right = 100 + 64.8 = 164.8 pixels.
    /// </summary>
    void SetPosition(int BarSeq, int BarShape, string BarPosition, Renderer ItsRenderer)
    {
        //Define the joystick positions to be used/showed on correct areas of screen. For games that use multiple screen sizes
        // thats why we need to define values. Vertical refer to top and bottom, horizontal refer to left and right
        Vector3 ScreenMin = ControlsCam.WorldToScreenPoint(ItsRenderer.bounds.min);
        Vector3 ScreenMax = ControlsCam.WorldToScreenPoint(ItsRenderer.bounds.max);
        float ScreenMinMaxX = Mathf.Abs(ScreenMax.x - ScreenMin.x);
        float ScreenMinMaxY = Mathf.Abs(ScreenMax.y - ScreenMin.y);

        float Width = Screen.width;
        float Height = Screen.height;
        float Right = 0;
        Right = 0.06f * Height; // 6 means % 6, can be changed for some other gaps.
        Right = ScreenMinMaxX / 2 + Right;

        float Top = 0;
        Top = 0.06f * Height;
        Top = ScreenMinMaxY / 2 + Top;

        // Starting from the bar's current screen point keeps its z depth, so ScreenToWorldPoint
        // returns it to the same distance from the camera. An unknown placement code also leaves x
        // and y unchanged.
        Vector3 BarPositionsOnScreen = ControlsCam.WorldToScreenPoint(Bars[BarSeq].position);


        if (BarPosition == "BL")
        { //bottom left
            BarPositionsOnScreen.x = Right;
            BarPositionsOnScreen.y = Top;
        }
        else if (BarPosition == "BR")
        { //bottom right
            BarPositionsOnScreen.x = Width - Right;
            BarPositionsOnScreen.y = Top;
        }
        else if (BarPosition == "BM")
        { //bottom middle
            BarPositionsOnScreen.x = Width / 2;
            BarPositionsOnScreen.y = Top;
        }
        else if (BarPosition == "ML")
        { //middle left
            BarPositionsOnScreen.x = Right;
            BarPositionsOnScreen.y = Height / 2;
        }
        else if (BarPosition == "MR")
        { //middle right
            BarPositionsOnScreen.x = Width - Right;
            BarPositionsOnScreen.y = Height / 2;
        }
        Bars[BarSeq].position = ControlsCam.ScreenToWorldPoint(BarPositionsOnScreen);
        BarsShape[BarSeq] = BarShape;
        ThumbsAxis[BarSeq] = BarShape; //for cross joystick, set it to 1, so it can go both directions starting from 0 center.
        // The bounds are read after the bar is moved, so the limits are in the new world position.
        // For a cross joystick, BarShape 2 indexes z here. BarsMin and BarsMax are only used for
        // shapes 0 and 1.
        BarsMin[BarSeq] = ItsRenderer.bounds.min[BarShape]; //min and max values vary to shapes
        BarsMax[BarSeq] = ItsRenderer.bounds.max[BarShape];
        BarsCenter[BarSeq] = ItsRenderer.bounds.center;
        // A cross joystick's radius comes from its y extent, so its circular travel assumes a
        // roughly square bar.
        if (BarShape == 2) { BarShape = 1; } //setting its value for 2, setting it 1, since we will getting its radius with extents by using y value.
        BarsRadius[BarSeq] = ItsRenderer.bounds.extents[BarShape]; //it is using the second one, because we controlling it from its center.
    }
    void Reset()
    {
        for (int i = 0; i < ArrayLength; i++)
        {
            TouchFinished(i);
        }
    }
}
