/*
 * Turns two on-screen buttons into a steering value for a pair of wheel colliders. Update records
 * which finger holds each button, moves the value toward the held side and clamps it, while
 * FixedUpdate writes it, times the direction sign, to both wheels. Releasing a button restores its
 * size and starts a coroutine that eases the value back to zero unless a button is pressed again.
 * Nothing steers until ChangeWheelsForSteer supplies the wheels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SteerButtons6 : MonoBehaviour
{
    #region General Variables
    #endregion

    #region Other Variables
    /// <summary>
    /// -1 means no finger holds that button; otherwise it is the Touch.fingerId that pressed it.
    /// </summary>
    private int LeftButtFingTouch = -1, RightButtFingTouch = -1;

    private WheelCollider[] WheelsToSteer = new WheelCollider[2];
    private float MaxSteerAngle = 0, SteerValue = 0;
    private int SteerOrigin = 1;
    #endregion

    #region Inspector Variables
    public Camera ControlsCam;

    public VariableHolder6 VariableHolderScript;

    public Transform LeftButton;
    public Collider LeftButtonColl;
    public Transform RightButton;
    public Collider RightButtonColl;
    #endregion

    void Start()
    {
        // Both calls leave each finger slot at -1 and scale both buttons to their idle size of
        // 1.2.
        Reset(-1, RightButtFingTouch);
        Reset(LeftButtFingTouch, -1);
    }

    void Update()
    {
        // Until wheels are assigned the first slot is null, so all input is ignored.
        if (!WheelsToSteer[0])
        { }
        else
        {
            #region Steer Original Position 
            if (LeftButtFingTouch != -1)
            {
                // Moves at twice the maximum angle per second. Example: with a maximum of 30,
                // holding left for 0.25 s moves the value 15 toward -30; holding both buttons
                // cancels out.
                SteerValue -= MaxSteerAngle * Time.deltaTime * 2;
            }
            if (RightButtFingTouch != -1)
            {
                SteerValue += MaxSteerAngle * Time.deltaTime * 2;
            }
            SteerValue = Mathf.Clamp(SteerValue, -MaxSteerAngle, MaxSteerAngle);
            #endregion

            #region Raycast
            for (var i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                Ray RayOfTouch = ControlsCam.ScreenPointToRay(touch.position);
                RaycastHit HitInformation;
                if (Physics.Raycast(RayOfTouch, out HitInformation, 10))
                {
                    if (touch.phase.Equals(TouchPhase.Began))
                    {
                        if (HitInformation.collider == LeftButtonColl)
                        {
                            LeftButtFingTouch = touch.fingerId;
                            VariableHolderScript.ControlsTouched = true;
                            LeftButton.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                        }
                        else if (HitInformation.collider == RightButtonColl)
                        {
                            RightButtFingTouch = touch.fingerId;
                            VariableHolderScript.ControlsTouched = true;
                            RightButton.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                        }
                    }
                }
                // Checked for every touch, not just ones over a button, so a finger that slid off
                // a button still releases it when lifted.
                if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
                {
                    if (LeftButtFingTouch == touch.fingerId)
                    { Reset(-1, RightButtFingTouch); }
                    else if (RightButtFingTouch == touch.fingerId)
                    { Reset(LeftButtFingTouch, -1); }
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
                WC.steerAngle = SteerValue * SteerOrigin;
            }
        }
    }

    void ChangeWheelsForSteer(WheelCollider[] wheels)
    {
        WheelsToSteer = new WheelCollider[2];

        WheelsToSteer[0] = wheels[0];
        WheelsToSteer[1] = wheels[1];

        // Both tags must hold integer text, since int.Parse throws otherwise; the first gives the
        // maximum steer angle, the second the direction sign.
        MaxSteerAngle = int.Parse(WheelsToSteer[0].tag);
        SteerOrigin = int.Parse(WheelsToSteer[1].tag);

        Reset(-1, -1);
    }

    void Reset(int leftfing, int rightfing)
    {
        // Cleared on every call, whichever button was released.
        VariableHolderScript.ControlsTouched = false;

        if (leftfing == -1)
        {
            LeftButton.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
        if (rightfing == -1)
        {
            RightButton.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }


        LeftButtFingTouch = leftfing;
        RightButtFingTouch = rightfing;
        StartCoroutine(SetSteerAngleToZero());
    }

    IEnumerator SetSteerAngleToZero() //Will keep running until steering is back to 0 and will make it zero on last run; a held button ends it
    {
        // Example: from 30 at 50 per second the value reaches 0 in 0.6 s; MoveTowards never
        // overshoots, so the loop ends exactly at 0.
        while (SteerValue != 0)
        {
            if (LeftButtFingTouch != -1 || RightButtFingTouch != -1)
            { yield break; }
            SteerValue = Mathf.MoveTowards(SteerValue, 0, Time.deltaTime * 50);
            yield return null;
        }
        SteerValue = 0;
    }
}
