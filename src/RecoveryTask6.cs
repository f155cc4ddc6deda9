/*
 * Runs a recovery task in which holding an on-screen button drives a connected vehicle by setting
 * its velocity directly while a rope object stretches or shrinks. Loading pulls the vehicle
 * forward and shortens the rope, while Unloading pushes it back and lengthens the rope. Update
 * tracks the finger that pressed the button, and FixedUpdate moves things only while that finger
 * is held (FingerId not -1). StopOperating gates both methods; it starts true and is cleared at
 * the end of Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RecoveryTask6 : MonoBehaviour
{
    public Camera ControlsCam;

    public GameObject ThisTaskPoint;
    public AudioSource NowPlay;
    public GameObject CamScreenFade;
    public GameObject TaskCompMenu;
    public TaskCompMenu6 TaskCompMenuScript;
    public TaskOrganizer6 ObjectsSaveLoad;
    public MainCamera6 MainCamScript;
    public VariableHolder6 VariableHolderScript;
    public SettingsMenu6 SettingsMenuScript;
    public PauseButton6 PauseButtScript;
    public GameObject PullPushButton;
    public Transform PullPushButtonT;
    public Collider PullPushButtonColl;
    
    [Header("Assign Below In Every Task")]
    public int TaskID;
    public GameObject TaskStartMenu;
    public GameObject NextTaskPoint;
    public Transform RopeToVehicle;
    public Transform ConnVehicleT;
    public Rigidbody ConnVehicleRB;
    public WheelCollider[] ColliderWheels;
    public Transform[] VisualWheels;
    private Vector3 VisualWheelsPos;
    private Quaternion VisualWheelsRot;
    private int WheelsLength;
    public Transform RotationToFollow;
    
    private float RopeSpeed = 5.0f;
    private float ConnVehicleSpeed = 50.0f;
    /// <summary>
    /// -1 means no finger holds the button; otherwise it is the fingerId of the finger that pressed
    /// it.
    /// </summary>
    private int FingerId = -1;

    private bool StopOperating = true;

    public int TaskMoneyValue = 0;
    public bool Loading = false;
    public bool Unloading = false;

    void Start()
    {
        // Sets the rigidbody's local centre of mass to y = -1.07, keeping x and z.
        ConnVehicleRB.centerOfMass = new Vector3(ConnVehicleRB.centerOfMass.x, -1.07f, ConnVehicleRB.centerOfMass.z);
        WheelsLength = ColliderWheels.Length;
        foreach (WheelCollider Wheel in ColliderWheels)
        {
            // Brakes hold every wheel, so the vehicle moves only through the velocity set in
            // FixedUpdate.
            Wheel.brakeTorque = 5000;
        }
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, TaskID);
        PauseButtScript.ConnectedTask = gameObject;
        CamScreenFade.SetActive(true);
        SettingsMenuScript.UsingCarNow = false;
        MainCamScript.ChangeTarget(ConnVehicleT, 6.0f, false);
        TaskStartMenu.SetActive(true);
        PullPushButton.SetActive(true);
        StopOperating = false;
    }

    void Update()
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
            if (Physics.Raycast(ray, out hit, 10.0f))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    // A new press while another finger holds the button replaces FingerId with the
                    // newer finger.
                    if (hit.collider == PullPushButtonColl)
                    {
                        VariableHolderScript.PedalsTouched = true;
                        FingerId = touch.fingerId;
                        PullPushButtonT.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        if (!NowPlay.isPlaying)
                        {
                            NowPlay.Play();
                        }
                    }
                }
            }
            // Checked outside the raycast, so letting go anywhere on screen releases the button,
            // but only for the finger that pressed it.
            if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
            {
                if (FingerId == touch.fingerId)
                {
                    PullPushButtonT.localScale = Vector3.one;
                    NowPlay.Stop();
                    FingerId = -1;
                    VariableHolderScript.PedalsTouched = false;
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
        // Keeps the rope pointed at RotationToFollow every step, even when the button is not held.
        RopeToVehicle.LookAt(RotationToFollow);
        if (FingerId != -1)
        {
            // Indexes VisualWheels in step with ColliderWheels, so it needs at least WheelsLength
            // entries; only position is copied, and rotation is applied by hand below.
            for (int i = 0; i < WheelsLength; i++)
            {
                ColliderWheels[i].GetWorldPose(out VisualWheelsPos, out VisualWheelsRot);
                VisualWheels[i].position = VisualWheelsPos;
            }
            Vector3 CalcRope = RopeToVehicle.localScale;
            // Loading wins if both flags are set; if neither is set, the rope scale is written
            // back unchanged and nothing moves.
            if (Loading)
            {
                // At a 0.02 s step, the rope's z scale changes by 0.1 per step and the velocity is
                // forward times 1.0, about 1 unit per second.
                CalcRope.z -= RopeSpeed * Time.deltaTime;
                ConnVehicleRB.velocity = ConnVehicleT.forward * Time.deltaTime * ConnVehicleSpeed;
                foreach (Transform Wheel in VisualWheels)
                {
                    // Spins the visual wheels at 120 degrees per second.
                    Wheel.Rotate(Vector3.right * Time.deltaTime * 120.0f);
                }
            }
            else if (Unloading)
            {
                CalcRope.z += RopeSpeed * Time.deltaTime;
                ConnVehicleRB.velocity = -ConnVehicleT.forward * Time.deltaTime * ConnVehicleSpeed;
                foreach (Transform Wheel in VisualWheels)
                {
                    Wheel.Rotate(-Vector3.right * Time.deltaTime * 120.0f);
                }
            }
            RopeToVehicle.localScale = CalcRope;
        }
    }

    public void JobDone()
    {
        PauseButtScript.ConnectedTask = null;
        // Stops input handling, releases the held button state, and hides the button before saving
        // and opening the completion menu.
        StopOperating = true;
        NowPlay.Stop();
        FingerId = -1;
        VariableHolderScript.PedalsTouched = false;
        PullPushButton.SetActive(false);
        ObjectsSaveLoad.Save();
        TaskCompMenu.SetActive(true);
        TaskCompMenuScript.UpdateTaskEarnings(TaskMoneyValue, ThisTaskPoint, NextTaskPoint);
        SDKManager.GetInstance().JieDuanTaskCom();
    }

    public void PauseOperation()
    {
        // The button is let go, as its release is not seen while paused.
        StopOperating = true;
        PullPushButtonT.localScale = Vector3.one;
        NowPlay.Stop();
        FingerId = -1;
        VariableHolderScript.PedalsTouched = false;
    }

    public void ResumeOperation()
    {
        // FingerId stays -1 after a pause, so motion resumes only after a new press.
        StopOperating = false;
    }
}
