using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one crane task. Loads must be placed in child order; each placement calls
/// EnableNextGuideMark, and the final placement calls JobDone.
/// </summary>
public class CraneTask6 : MonoBehaviour
{
    [Header("Assign Below In Every Task")]
    public int TaskMoneyValue = 0;

    public int TaskID;
    public bool LastTask;
    public GameObject TaskStartMenu;
    public GameObject NextTaskPoint;
    public SettingsMenu6 SettingsMenuScript;
    public GameObject ThisTaskPoint;
    public GameObject LevelCompMenu;
    public LevelCompMenu6 LevelCompMenuScript;
    public GameObject TaskCompMenu;
    public TaskCompMenu6 TaskCompMenuScript;
    public Camera ControlsCam;
    public TaskOrganizer6 ObjectsSaveLoad;
    public PauseButton6 PauseButtScript;
    public GameObject CamScreenFade;
    GameObject[] LiftObjGuideMark;
    GameObject[] PlacementPoints;
    public CraneSingle6 SingleCraneScript;
    public CraneMulti6 MultipleCraneScript;

    public GameObject CraneHookBottom;
    public Transform PlacementPointHolder;
    public Transform LiftObjectsHolder;
    public GameObject OpenCloseRampsTrigger;

    public GameObject[] XtraObjsToEnable; //Xtra Object to be enabled on this task
    public GameObject[] XtraObjsToDisable; //Xtra Objects to be disabled on this task

    int PlacedObjectCount = 0;
    int TotalObjectsToPlace = 0;

    /// <summary>
    /// The enable list runs before the disable list, so an object listed in both ends up disabled.
    /// </summary>
    void Awake () {
        if (XtraObjsToEnable.Length > 0)
        {
            foreach (GameObject XtraObjs in XtraObjsToEnable) //Loop to Go through every assigned object via links
            {
                XtraObjs.SetActive(true); //Enable individual assigned object
            }
        } //Check if developer wants to enable any object, if not assigned - skip this part

        if (XtraObjsToDisable.Length > 0)
        {
            foreach (GameObject XtraObjs in XtraObjsToDisable) //Loop to Go through every assigned object via links
            {
                XtraObjs.SetActive(false); //Disable individual assigned object
            }
        } //Check if developer wants to Disable any object, if not assigned - skip this part
    }
	void Start () {
        // The key is the scene name, so the saved value is the ID of the task most recently
        // started in this level.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, TaskID);
        TaskStartMenu.SetActive (true); //Start with task start menu
		if (CraneHookBottom) { //if assigned
			CraneHookBottom.SetActive (true); //hook problem solved
		}
		// If both crane scripts are assigned, only the single crane is used, here and in every
		// method below.
		if (SingleCraneScript) { //if it was single crane task-
			SingleCraneScript.StartTheCrane (false); //prepare the crane
		} else if(MultipleCraneScript) { //if it was multiple crane task
			MultipleCraneScript.StartTheCrane (false); //prepare the crane
		}
		CamScreenFade.SetActive (true); //enable the cam screen fade
		SettingsMenuScript.UsingCarNow = false; //NOT ON CAR. ON CRANE.
		PauseButtScript.ConnectedTask = gameObject; //if user decides to peause in middle of the task
		// Requires at least one child under PlacementPointHolder. LiftObjectsHolder needs at least
		// as many children, each with its own child at index 0 as the guide mark.
		if (PlacementPointHolder && LiftObjectsHolder) { //if both assigned
			TotalObjectsToPlace = PlacementPointHolder.childCount; //taking the placement point count
			LiftObjGuideMark = new GameObject[TotalObjectsToPlace]; //storage for runtime
			PlacementPoints = new	GameObject[TotalObjectsToPlace]; //storage for runtime
			for (int i = 0; i < TotalObjectsToPlace; i ++) { //loop for every placement point
				PlacementPoints [i] = PlacementPointHolder.GetChild (i).gameObject; //storing 1 placement point
				// Every placement point needs a PlaceLiftObject6 component, which gets this task
				// object so it can report placements back.
				PlacementPoints [i].GetComponent <PlaceLiftObject6> ().ConnectedTaskObject = gameObject; //tell the lift object able this task script. (this script)
				// Placement point i is paired with lift object i by child index, so both holders
				// must list them in the same order.
				LiftObjGuideMark [i] = LiftObjectsHolder.GetChild (i).GetChild (0).gameObject; //storing 1 guidemark
			}
			// Only index 0 is switched on here. Later pairs are switched on one at a time by
			// EnableNextGuideMark.
			PlacementPoints [0].SetActive (true); //at first let it lit up the first most placement point
			LiftObjGuideMark [0].SetActive (true); //at first let it lit up the first guide mark
		}
		if (OpenCloseRampsTrigger) { //if this task has lifting pad ramps controller
			OpenCloseRampsTrigger.SetActive (true); //turn on it to control the ramps
		}
	}

	public void JobDone () {
		PauseButtScript.ConnectedTask = null; //This task is finished. No need to pause from pause menu
		// Progress is saved before the crane is stopped and the menus open.
		ObjectsSaveLoad.Save (); //Save whatever was assigned in the keeper.
        if (SingleCraneScript) { //if it was single crane task-
			SingleCraneScript.StopTheCrane (); //stop the crane's controls
		} else if(MultipleCraneScript) { //if it was multiple crane task
			MultipleCraneScript.StopTheCrane (false); //stop the crane's controls
		}
		if (CraneHookBottom) { //if assigned
			CraneHookBottom.SetActive (false); //disappear the hook stuffs
		}

		// The next-task branch reports a stage completion, while the last-task branch sends the ad
		// request instead.
		if (!LastTask) { //if this is not the last task of the level
			TaskCompMenu.SetActive (true); //Activate task complete menu
			TaskCompMenuScript.UpdateTaskEarnings (TaskMoneyValue, ThisTaskPoint, NextTaskPoint); //update earnings and relocate guide markers
            SDKManager.GetInstance().JieDuanTaskCom();
		} else if (LastTask) { //if this is last task to complete the level
			LevelCompMenu.SetActive (true); //Activate level complete menu
			LevelCompMenuScript.UpdateTaskEarnings (TaskMoneyValue); //update earnings
            SDKManager.GetInstance().AdShowRequest_Unity(3, 4001);
        }
    }

    /// <summary>
    /// Advances to the next load pair. With 3 points, the first two calls light pairs 1 and 2, and
    /// the third reaches 3 and calls JobDone. It must not be called again after that, because index
    /// 3 is past the arrays.
    /// </summary>
    public void EnableNextGuideMark () {
		PlacementPoints [PlacedObjectCount].SetActive (false); //disables the placement point just enclosed with lifting object
		LiftObjGuideMark [PlacedObjectCount].SetActive (false);//Disable the guidemark just closed
		PlacedObjectCount ++; //let it move next to over the next object
		// The >= check also ends the task if the count ever passes the total.
		if (PlacedObjectCount >= TotalObjectsToPlace) { //check if count crossed the total object count
			JobDone(); //task is done
		} else {
			PlacementPoints [PlacedObjectCount].SetActive (true); //enable the next placement point and
			LiftObjGuideMark [PlacedObjectCount].SetActive (true);//next guide mark for player to put upon it
		}
	}

	public void PauseOperation () {
		if (SingleCraneScript) { //if it was single crane task-
			SingleCraneScript.StopTheCrane (); //stop the crane's controls
		} else if(MultipleCraneScript) { //if it was multiple crane task
			MultipleCraneScript.StopTheCrane (false); //stop the crane's controls
		}
	}

	public void ResumeOperation () {
		if (SingleCraneScript) { //if it was single crane task-
			SingleCraneScript.StartTheCrane (false); //prepare the crane
		} else if(MultipleCraneScript) { //if it was multiple crane task
			MultipleCraneScript.StartTheCrane (false); //prepare the crane
		}
	}
}
