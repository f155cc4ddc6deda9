/*
 * Runs a land-filling task in which particle collisions raise a fill fraction from 0 to 1, scaling
 * an indicator bar along x and the land object along z until the task completes. The player
 * switches between the car and a single or multi crane by tapping an on-screen button, which is
 * shown only while the car is nearly stopped. UsingCrane picks which machine PauseOperation,
 * ResumeOperation and JobDone act on, and StopOperating freezes touch and speed handling.
 * Switching from the multi crane back to the car waits in a coroutine until CraneIsClosedNow
 * becomes true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FillMaterialLand6 : MonoBehaviour
{
    public Transform FillIndicatorBar;

    public MainCamera6 MainCamScript;
    public SettingsMenu6 SettingsMenuScript;
    public GameObject ThisTaskPoint;
    public GameObject TaskCompMenu;

    public TaskCompMenu6 TaskCompMenuScript;
    public GameObject SwitchMachButt;
    public Collider SwitchMachButtColl;
    public Camera ControlsCam;
    public PauseButton6 PauseButtScript;
    public TaskOrganizer6 ObjectsSaveLoad;
    public GameObject CamScreenFade;

    [Header("Assign Below In Every Task")]
    public int TaskID;
    public GameObject NextTaskPoint;
    public GameObject TaskStartMenu;
    public Transform MiniMapTargetIcon;
    public PlayerCar6 PlayerCarScript;
    public Transform CameraTargetT;
    public Transform LandToFill;
    public GameObject EndProduct;
    public GameObject AreaTrigger;
    public GameObject BucketTrigger;
    /// <summary>
    /// Fraction filled, from 0 (empty) to 1 (done); it drives both the bar and the land scale.
    /// </summary>
    private float FillRate = 0.0f;
    /// <summary>
    /// Fill added per second of particle contact, set once in Awake.
    /// </summary>
    private float PourSpeed;
    public CraneSingle6 SingleCraneScript;
    public CraneMulti6 MultipleCraneScript;
    private bool ItsCompleted = false;
    public GameObject[] XtraObjsToEnable;
    public GameObject[] XtraObjsToDisable;

    public int TaskMoneyValue = 0;

    private bool UsingCrane = false;
    [HideInInspector]
    public bool CraneIsClosedNow = false;
    private int VehicleSpeed;
    public bool NeedWindUpCrane = false;

    /// <summary>
    /// While true, Update and FixedUpdate return at once, so the switch button neither reacts to
    /// taps nor follows car speed.
    /// </summary>
    private bool StopOperating = false;

    private void Awake()
    {
        // Zero scale makes the bar and the land start empty.
        FillIndicatorBar.localScale = new Vector3(FillRate, 1.0f, 1.0f);
        LandToFill.localScale = new Vector3(1.0f, 1.0f, FillRate);

        // With a bucket trigger the rate is halved, so filling takes twice as long.
        if (BucketTrigger)
        {
            PourSpeed = 0.05f;
        }
        else
        {
            PourSpeed = 0.1f;
        }

        if (XtraObjsToEnable.Length > 0)
        {
            foreach (GameObject XtraObj in XtraObjsToEnable)
            {
                XtraObj.SetActive(true);
            }
        }

        if (XtraObjsToDisable.Length > 0)
        {
            foreach (GameObject XtraObj in XtraObjsToDisable)
            {
                XtraObj.SetActive(false);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Stores TaskID under the scene name, one entry per scene.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, TaskID);
        PauseButtScript.ConnectedTask = gameObject;
        CamScreenFade.SetActive(true);
        TaskStartMenu.SetActive(true);
        SwitchMachButt.SetActive(true);
        if (AreaTrigger)
        {
            AreaTrigger.SetActive(true);
        }
        if (BucketTrigger)
        {
            BucketTrigger.SetActive(true);
        }
        MainCamScript.ChangeTarget(CameraTargetT, 8.0f, false);
        SettingsMenuScript.UsingCarNow = true;
        // Links the multi crane to this task and clears its two other task links, so only this
        // task is connected.
        if (MultipleCraneScript)
        {
            MultipleCraneScript.ConnectedFillLandTaskScript = gameObject.GetComponent<FillMaterialLand6>();
            MultipleCraneScript.ConnectedDualMachTaskScript = null;
            MultipleCraneScript.ConnectedDualMachTaskFModeScript = null;
        }

        PlayerCarScript.gameObject.SetActive(true);
        PlayerCarScript.StartTheTask(MiniMapTargetIcon, true);
    }

    private void FixedUpdate()
    {
        if (StopOperating)
        {

            return;
        }

        // Rounding sets the threshold: a speed of 1.4 gives 1 and shows the button, while 1.6
        // gives 2 and hides it.
        VehicleSpeed = Mathf.RoundToInt(PlayerCarScript.CarSpeed);
        if (VehicleSpeed >= 2)
        {
            SwitchMachButt.SetActive(false);
        }
        else if (VehicleSpeed < 2)
        {
            SwitchMachButt.SetActive(true);
        }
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
            // Only colliders within 10 units of ControlsCam along the ray count.
            if (Physics.Raycast(ray, out hit, 10.0f))   //send ray from where touching
            {
                // Acting only on Began makes a held finger toggle the machine once, not every
                // frame.
                if (touch.phase == TouchPhase.Began)
                {
                    if (hit.collider == SwitchMachButtColl)
                    {
                        SwitchMachine();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each callback adds PourSpeed times deltaTime: at 0.1 and 0.02 s that is 0.002, so about 500
    /// calls fill the land, and the last step can carry FillRate a little past 1.
    /// </summary>
    private void OnParticleCollision(GameObject Other)
    {
        if (Other)
        {
            if (FillRate < 1.0f)
            {
                FillRate += PourSpeed * Time.deltaTime;
                FillIndicatorBar.localScale = new Vector3(FillRate, 1.0f, 1.0f);
                LandToFill.localScale = new Vector3(1.0f, 1.0f, FillRate);
            }
        }
        // ItsCompleted keeps later collisions from running JobDone again.
        if (FillRate >= 1.0f && !ItsCompleted)   //Land is complete
        {
            JobDone();
        }
    }

    public void JobDone()
    {
        PauseButtScript.ConnectedTask = null;
        ItsCompleted = true;
        if (AreaTrigger)
        {
            AreaTrigger.SetActive(false);
        }
        if (BucketTrigger)
        {
            BucketTrigger.SetActive(false);
        }
        MainCamScript.Target = null;
        // Sets StopOperating and stops whichever machine is in use before the completion menu
        // opens.
        PauseOperation();
        LandToFill.gameObject.SetActive(false);
        EndProduct.SetActive(true);
        ObjectsSaveLoad.Save();
        SwitchMachButt.SetActive(false);
        // The car path ends the car task; a crane is stopped through its own script.
        if (!UsingCrane)
        {
            PlayerCarScript.StopTheTask();
        }
        else if (UsingCrane)
        {
            if (SingleCraneScript)
            {
                SingleCraneScript.StopTheCrane();
            }
            else if (MultipleCraneScript)
            {
                // For the multi crane, StopTheCrane(true) follows the StopTheCrane(false) already
                // made in PauseOperation.
                CraneIsClosedNow = false;
                StopOperating = true;
                MultipleCraneScript.StopTheCrane(true);
            }
        }
        TaskCompMenu.SetActive(true);
        TaskCompMenuScript.UpdateTaskEarnings(TaskMoneyValue, ThisTaskPoint, NextTaskPoint);
        SDKManager.GetInstance().JieDuanTaskCom();
    }

    private void SwitchMachine()
    {
        if (UsingCrane)
        {
            SwitchToCar();
        }
        else if (!UsingCrane)
        {
            SwitchToCrane();
        }
    }

    private void SwitchToCar()
    {
        UsingCrane = false;
        if (SingleCraneScript)
        {
            SingleCraneScript.StopTheCrane();
            PlayerCarScript.StartTheVehicle(true);
        }
        else if (MultipleCraneScript)
        {
            // Cleared before the coroutine starts, because its first check runs at once and a
            // stale true would skip the wait.
            CraneIsClosedNow = false;
            StartCoroutine(WaitForWindUpCrane());
            // Freezes input and hides the button until the crane reports it is closed.
            StopOperating = true;
            SwitchMachButt.SetActive(false);
            MultipleCraneScript.StopTheCrane(true);
        }
        else
        {
            PlayerCarScript.StartTheVehicle(true);
        }
        SettingsMenuScript.UsingCarNow = true;
    }

    private void SwitchToCrane()
    {
        UsingCrane = true;
        // Stops the car before the crane starts, so only one machine is driven at a time.
        PlayerCarScript.StopTheVehicle(false);
        SettingsMenuScript.UsingCarNow = false;
        if (SingleCraneScript)
        {
            SingleCraneScript.StartTheCrane(true);
        }
        else if (MultipleCraneScript)
        {
            MultipleCraneScript.StartTheCrane(true);
        }
    }

    /// <summary>
    /// Checks once per frame; the car restarts and the button returns only after CraneIsClosedNow
    /// turns true.
    /// </summary>
    private IEnumerator WaitForWindUpCrane()
    {
        while (!CraneIsClosedNow)
        {
            yield return null;
        }
        PlayerCarScript.StartTheVehicle(true);
        StopOperating = false;
        SwitchMachButt.SetActive(true);
        CraneIsClosedNow = false;
    }

    /// <summary>
    /// Public, and Start registers this object as ConnectedTask on the pause button; it stops only
    /// the machine UsingCrane selects.
    /// </summary>
    public void PauseOperation()
    {
        StopOperating = true;
        if (UsingCrane)
        {
            if (SingleCraneScript)
            {
                SingleCraneScript.StopTheCrane();
            }
            else if (MultipleCraneScript)
            {
                MultipleCraneScript.StopTheCrane(false);
            }
        }
        else if (!UsingCrane)
        {
            PlayerCarScript.StopTheVehicle(true);
        }
    }

    /// <summary>
    /// Restarts the machine UsingCrane selects, then clears StopOperating so input works again.
    /// </summary>
    public void ResumeOperation()
    {
        if (UsingCrane)
        {
            if (SingleCraneScript)
            {
                SingleCraneScript.StartTheCrane(true);
            }
            else if (MultipleCraneScript)
            {
                MultipleCraneScript.StartTheCrane(true);
            }
        }
        else if (!UsingCrane)
        {
            PlayerCarScript.StartTheVehicle(true);
        }
        StopOperating = false;
    }
}
