/*
 * Runs one task where the player drives a vehicle and switches to a crane (single or multi-part)
 * to carry objects onto placement points in a fixed order. Start wires this script into the pause
 * button, the crane, and every placement point. It builds the parallel placement and guide-mark
 * arrays and starts the car. A tap on the swap button moves control between car and crane, and the
 * button shows only while the car is nearly stopped. Each finished placement calls
 * EnableNextGuideMark, which reveals the next pair or ends the task through JobDone. StopOperating
 * is the shared flag that freezes input and the speed check while paused, waiting or done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DualMachTask6: MonoBehaviour
{
    [Header("Assign Below In Every Task")]
    public int TaskID,TaskMoneyValue = 0;
    public bool LastTask;
    public GameObject TaskStartMenu, NextTaskPoint,ThisTaskPoint;
    public SettingsMenu6 SettingsMenuScript;
    private VariableHolder6 VariableHolderScript;
    public GameObject LevelCompMenu;
    public LevelCompMenu6 LevelCompMenuScript;
    public GameObject TaskCompMenu;
    public TaskCompMenu6 TaskCompMenuScript;
    public Camera ControlsCam;
    public GameObject SwitchMachButt;
    public Collider SwitchMachButtColl;
    public TaskOrganizer6 ObjectsSaveLoad;
    public GameObject CamScreenFade;
    //pause button stuff
    public PauseButton6 PauseButtScript;
    //lifting/placing objects
    GameObject[] LiftObjGuideMark, PlacementPoints;
    // items stuff
    public Transform MiniMapTargetIcon;
    public PlayerCar6 PlayerCarScript;
    public GameObject FakeVehicle;
    public CraneSingle6 SingleCraneScript;
    public CraneMulti6 MultipleCraneScript;
    public GameObject CraneHookBottom;
    private CraneHookBottom6 CraneHookScript;
    public Transform PlacementPointHolder,LiftObjectsHolder;
    public GameObject[] XtraObjsToEnable, XtraObjsToDisable;
    /// <summary>
    /// PlacedObjectCount indexes the current placement pair and only increases; TotalObjectsToPlace
    /// is fixed in Start from the placement holder's child count.
    /// </summary>
    private int VehicleSpeed, PlacedObjectCount = 0, TotalObjectsToPlace = 0;
    private bool UsingCrane = false;
    /// <summary>
    /// Nothing in this class sets this to true, so the wait in WaitForWindUpCrane depends on
    /// another script raising it once the crane has folded.
    /// </summary>
    [HideInInspector] public bool CraneIsClosedNow = false;       //this is different from using crane, crane can be open without using it.  
    public bool NeedWindUpCrane = false;
    /// <summary>
    /// While true, Update ignores touches and FixedUpdate stops toggling the swap button, so the
    /// button keeps whatever state it was last given.
    /// </summary>
    private bool StopOperating = false;
    
    private void Awake()
    {
        if (XtraObjsToEnable.Length > 0)
        {
            foreach (GameObject item in XtraObjsToEnable)
            {
                item.SetActive(true);
            }
        }
        if (XtraObjsToDisable.Length > 0)
        {
            foreach (GameObject item in XtraObjsToDisable)
            {
                item.SetActive(false);
            }
        }
    }
    private void FixedUpdate()
    {
        if (StopOperating)
            return;

        // Speed is rounded before the check, so 1.6 becomes 2 and hides the button while 1.4
        // becomes 1 and shows it.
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
    private void Update()
    {
        if (StopOperating)
            return;

        // Each touch is cast from the controls camera and counts only in its Began phase and only
        // when the first collider within 10 units is the swap button's, so a held finger toggles
        // once.
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch TouchObj = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(TouchObj.position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 10f))
            {
                if (TouchObj.phase == TouchPhase.Began)
                {
                    if (hit.collider==SwitchMachButtColl)
                    {
                        SwitchMachine();
                    }
                }
            }
        }
    }
    private void Start()
    {
        StopOperating = false;

        PauseButtScript.ConnectedTask = this.gameObject;
		// The task ID is stored under the scene name and then read back, so TaskId here always
		// equals TaskID.
		PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, TaskID);

		string currentlevel = SceneManager.GetActiveScene().name;
		int TaskId = PlayerPrefs.GetInt(currentlevel, 0);
        if (currentlevel == "Level3" && TaskId == 10)
        {
            // In that one scene and task, the second crane part starts rotated to -80 degrees
            // about X.
            MultipleCraneScript.CraneParts[1].localRotation = Quaternion.Euler(new Vector3(-80,0,0));
        }

        TaskStartMenu.SetActive(true);
        SwitchMachButt.SetActive(true);

        // Placement points and lift objects are paired by child index, and each lift object's
        // guide mark is its first child, so the lift holder needs at least as many children as the
        // placement holder.
        if (PlacementPointHolder && LiftObjectsHolder)
        {
            TotalObjectsToPlace = PlacementPointHolder.childCount;
            LiftObjGuideMark = new GameObject[TotalObjectsToPlace];
            PlacementPoints = new GameObject[TotalObjectsToPlace];

            for (int i = 0; i < TotalObjectsToPlace; i++)
            {
                PlacementPoints[i] = PlacementPointHolder.GetChild(i).gameObject;
                PlacementPoints[i].GetComponent<PlaceLiftObject6>().ConnectedTaskObject = this.gameObject;
                LiftObjGuideMark[i] = LiftObjectsHolder.GetChild(i).GetChild(0).gameObject;
            }

            // Only the first pair is shown here; EnableNextGuideMark turns each pair off and the
            // next one on.
            PlacementPoints[0].SetActive(true);
            LiftObjGuideMark[0].SetActive(true);
            CraneHookScript = CraneHookBottom.GetComponent<CraneHookBottom6>();
        }

        CamScreenFade.SetActive(true);
        SettingsMenuScript.UsingCarNow = true;

        // The multi-part crane is pointed back at this script and its links to the other task
        // types are cleared, so its callbacks reach only this task.
        if (MultipleCraneScript) { MultipleCraneScript.ConnectedDualMachTaskScript = this.gameObject.GetComponent<DualMachTask6>(); MultipleCraneScript.ConnectedFillLandTaskScript = null; MultipleCraneScript.ConnectedDualMachTaskFModeScript = null; }
        if (FakeVehicle) { FakeVehicle.SetActive(false); }
        PlayerCarScript.gameObject.SetActive(true);
        PlayerCarScript.StartTheTask(MiniMapTargetIcon, true);
    }
    public void JobDone()
    {
        // Block input and the speed check before menus appear, and end a wait for the crane's
        // wind-up, so neither the swap button nor the truck can return after completion.
        StopOperating = true;
        StopAllCoroutines();
        PauseButtScript.ConnectedTask = null;
        ObjectsSaveLoad.Save();
        PlayerCarScript.StopTheTask();

        if (SingleCraneScript)
        {
            SingleCraneScript.StopTheCrane();
        }
        else if (MultipleCraneScript)
        {
            CraneIsClosedNow = false;
            // StopTheCrane(true) is the same call SwitchToCar uses before waiting for the wind-up,
            // but here no wait is started, because StopAllCoroutines above has already ended it.
            StopOperating = true;
            MultipleCraneScript.StopTheCrane(true);
        }
        if (CraneHookBottom)
        {
            CraneHookBottom.SetActive(false);
        }

        // A non-final task opens the task-complete menu with the current and next task points; the
        // final task opens the level-complete menu instead.
        if (LastTask==false)
        {
            TaskCompMenu.SetActive(true);
            TaskCompMenuScript.UpdateTaskEarnings(TaskMoneyValue,ThisTaskPoint,NextTaskPoint);
            SDKManager.GetInstance().JieDuanTaskCom();
        }
        else if (LastTask==true)
        {
            LevelCompMenu.SetActive(true);
            LevelCompMenuScript.UpdateTaskEarnings(TaskMoneyValue);
            SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
        }

        // Hidden last, after StopOperating was set, so FixedUpdate cannot show it again.
        SwitchMachButt.SetActive(false);
    }
    /// <summary>
    /// Polls once per frame until the crane reports it has closed. It then gives control back to
    /// the car, re-enables input and the button, and clears the flag for the next switch.
    /// </summary>
    IEnumerator WaitForWindUpCrane()
    {
        while (CraneIsClosedNow == false)
        {
            yield return null;
        }

        PlayerCarScript.StartTheVehicle(true);
        StopOperating= false;
        SwitchMachButt.SetActive(true);
        CraneIsClosedNow = false;
    }
    //Touch  button function and switching machines
    void SwitchMachine()
    {
        if (UsingCrane==true)
        {
            SwitchToCar();
        }
        else if (UsingCrane==false)
        {
            SwitchToCrane();
        }
    }
    /// <summary>
    /// With a single crane the car restarts at once. With a multi-part crane the car restarts only
    /// after the wind-up signal, and input stays frozen until then.
    /// </summary>
    void SwitchToCar()
    {
        UsingCrane = false;

        if (SingleCraneScript)
        {
            SingleCraneScript.StopTheCrane();
            PlayerCarScript.StartTheVehicle(true);
        }
        else if (MultipleCraneScript)
        {
            // The flag is cleared and the wait started before StopTheCrane runs, so a true value
            // set during or after that call stays in place for the coroutine to see.
            CraneIsClosedNow = false;
            StartCoroutine(WaitForWindUpCrane());
            // Without this, FixedUpdate would show the swap button again on the next step, because
            // the car is standing still.
            StopOperating = true;
            SwitchMachButt.SetActive(false);
            MultipleCraneScript.StopTheCrane(true);
        }

        if (CraneHookBottom)
        {
            // A hook still holding an object drops it instead of being hidden.
            if (CraneHookBottom.transform.childCount>0)
            {
                CraneHookScript.DropTheObject();
            }
            else
            {
                CraneHookBottom.SetActive(false);
            }
        }
        else if (!SingleCraneScript && !MultipleCraneScript)
        {
            PlayerCarScript.StartTheVehicle(true);
        }

        SettingsMenuScript.UsingCarNow = true;
    }
    void SwitchToCrane()
    {
        UsingCrane = true;
        // The car is stopped with false here, while pausing passes true; the crane is started only
        // after the car's controls are released.
        PlayerCarScript.StopTheVehicle(false);
        SettingsMenuScript.UsingCarNow = false;

        if (SingleCraneScript) { SingleCraneScript.StartTheCrane(true);}
        else if (MultipleCraneScript) {MultipleCraneScript.StartTheCrane(true);}
        if (CraneHookBottom) {CraneHookBottom.SetActive(true);}
    }
    //Placing Objs and Mission related functions
    public void EnableNextGuideMark()
    {
        // Example with three points: calls one and two reveal pairs 1 and 2, and the third call
        // raises the count to 3 and finishes the task.
        PlacementPoints[PlacedObjectCount].SetActive(false);
        LiftObjGuideMark[PlacedObjectCount].SetActive(false);
        PlacedObjectCount++;

        if (PlacedObjectCount >= TotalObjectsToPlace)
        {
            JobDone();
        }
        else
        {
            PlacementPoints[PlacedObjectCount].SetActive(true);
            LiftObjGuideMark[PlacedObjectCount].SetActive(true);
        }
    }
    //pausing/resuming tasks
    public void PauseOperation()
    {
        // Setting the flag first stops FixedUpdate and Update from toggling the button or
        // switching machines while paused.
        StopOperating = true;

        if (UsingCrane)
        {
            if (SingleCraneScript)
            {
                SingleCraneScript.StopTheCrane();
            }
            else if (MultipleCraneScript)
            {
                // Pausing passes false to the multi-part crane, unlike SwitchToCar, and does not
                // start a wind-up wait.
                MultipleCraneScript.StopTheCrane(false);
            }
        }
        else if (UsingCrane==false)
        {
            PlayerCarScript.StopTheVehicle (true);
        }
    }
    /// <summary>
    /// Restarts whichever machine UsingCrane says was active and then clears the flag, after which
    /// FixedUpdate sets the swap button from the car's speed again.
    /// </summary>
    public void ResumeOperation()
    {
        if (UsingCrane==true)
        {
            if (SingleCraneScript)
            {
                SingleCraneScript.StartTheCrane (true);
            }
            else if (MultipleCraneScript)
            {
                MultipleCraneScript.StartTheCrane(true);
            }
        }
        else if (UsingCrane==false)
        {
            PlayerCarScript.StartTheVehicle(true);
        }

        StopOperating = false;
    }
}
