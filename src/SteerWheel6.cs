/*
 * Turns a drag around an on-screen wheel into a steering angle for two wheel colliders. A touch
 * that begins on the wheel collider claims it, each move adds the signed change in the finger's
 * angle around the wheel's screen centre, and release lets the angle spring back to zero. Update
 * rotates the wheel graphic to that angle, and FixedUpdate scales it into both wheels' steer angle
 * once ChangeWheelsForSteer has supplied them.
 */
using UnityEngine;

public class SteerWheel6 : MonoBehaviour
{
    #region General Variables
    private Vector2 PivotPoint, TouchPos, Dir;
    private float Angle = 0, Angle1 = 0, Angle2 = 0, FinalAngle = 0;

    private bool Returning = false;
    private int FingerID = -1;

    private float MaxSteerAngle = 0, SteerOrigin = 1;
    #endregion

    #region Inspector Variables
    public Transform SteerWheel;
    public Collider SteerWheelColl;
    public Camera ControlsCam;

    public VariableHolder6 VariableHolderScript;

    public WheelCollider[] WheelsToSteer;
    #endregion

    void Start()
    {
        // The pivot is captured once, so it matches only while the wheel and camera keep their
        // on-screen place.
        PivotPoint = ControlsCam.WorldToScreenPoint(SteerWheelColl.bounds.center);
    }

    void Update()
    {
        if (!WheelsToSteer[0])
        { }
        else
        {
            #region Rotation
            SteerWheel.eulerAngles = new Vector3(0, 0, FinalAngle);

            if (Returning)
            {
                // Returns at 250 degrees per second, so a full 360 turn takes about 1.44 s to
                // unwind.
                FinalAngle = Mathf.MoveTowards(FinalAngle, 0, Time.deltaTime * 250);
            }
            #endregion

            #region Raycast
            for (var i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                Ray RayOfTouch = ControlsCam.ScreenPointToRay(touch.position);
                RaycastHit HitInformation;
                if (Physics.Raycast(RayOfTouch, out HitInformation, 10))
                {
                    // Moves count only while the finger is over the wheel collider; a finger that
                    // slides off stops turning it but keeps its claim until it lifts.
                    if (HitInformation.collider == SteerWheelColl)
                    {
                        TouchPos = touch.position;
                        if (touch.phase.Equals(TouchPhase.Began))
                        {
                            TouchStarted(touch.fingerId);
                        }
                        if (touch.phase == TouchPhase.Moved)
                        {
                            if (FingerID == touch.fingerId)
                            {
                                TouchMoved();
                            }
                        }
                    }
                }

                if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                {
                    if (FingerID == touch.fingerId)
                    {
                        Reset();
                    }
                }

            }
            #endregion
        }

    }

    void FixedUpdate()
    {
        if (!WheelsToSteer[0])
        { }
        else
        {
            foreach (WheelCollider WC in WheelsToSteer)
            {
                WC.steerAngle = FinalAngle * MaxSteerAngle * SteerOrigin;
            }
        }
    }

    public void ChangeWheelsForSteer(WheelCollider[] wheels)
    {
        WheelsToSteer = new WheelCollider[2];

        WheelsToSteer[0] = wheels[0];
        WheelsToSteer[1] = wheels[1];

        MaxSteerAngle = int.Parse(WheelsToSteer[0].tag);
        SteerOrigin = int.Parse(WheelsToSteer[1].tag);

        // Turns the maximum into a per-degree factor rounded to three places, so a full 360 wheel
        // turn gives about the whole maximum: a tag of 30 gives 0.083, and 360 * 0.083 is about
        // 29.9.
        MaxSteerAngle = Mathf.Round(MaxSteerAngle / 360 * 1000) / 1000;

        Reset();
    }

    void TouchStarted(int TouchID)
    {
        Returning = false;
        VariableHolderScript.ControlsTouched = true;

        FingerID = TouchID;
        Dir = TouchPos - PivotPoint;
        // Atan2(x, y) measures clockwise from straight up, so a touch directly right of the pivot
        // gives 90; negatives are shifted into 0 to 360.
        Angle = Mathf.Atan2(Dir.x, Dir.y) * Mathf.Rad2Deg;
        if (Angle < 0)
        {
            Angle += 360;
        }
        Angle1 = Angle;
    }

    void TouchMoved()
    {
        Dir = TouchPos - PivotPoint;

        Angle = Mathf.Atan2(Dir.x, Dir.y) * Mathf.Rad2Deg;
        if (Angle < 0)
        {
            Angle += 360;
        }

        Angle2 = Angle - Angle1;
        // Wraps the step into -180 to 180 so crossing the top does not jump: moving from 350 to 10
        // gives -340, which becomes 20.
        if (Angle2 > 180)
        {
            Angle2 -= 360;
        }
        if (Angle2 < -180)
        {
            Angle2 += 360;
        }

        FinalAngle += Angle2;
        Angle1 = Angle;

        // Limits the wheel to one full turn either way.
        FinalAngle = Mathf.Clamp(FinalAngle, -360, 360);
    }

    void Reset()
    {
        Returning = true;

        FingerID = -1;

        VariableHolderScript.ControlsTouched = false;
    }
}
