using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs one driving task. It saves progress, opens the start menu and hands the player car its
/// minimap target. JobDone ends the task and opens either the next-task screen or the
/// level-complete screen.
/// </summary>
public class CarTask6 : MonoBehaviour
{
    [Header ("Assign Below In Every Task")]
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
	public PauseButton6 PauseButtScript;
	public TaskOrganizer6 ObjectsSaveLoad;
	public GameObject CamScreenFade;
	public PlayerCar6 PlayerCarScript;
	public GameObject FakeVehicle;
	public Transform MiniMapTargetIcon;

	public GameObject RollerRoadMaker; //--To activate on this task (optional)--
	RollerRoadTrigger6 RollerRoadMakerScript; //To access connected task script

    public GameObject[] XtraObjsToEnable; //Xtra Object to be enabled on this task
    public GameObject[] XtraObjsToDisable; //Xtra Objects to be disabled on this task

    /// <summary>
    /// The enable list runs before the disable list, so an object listed in both ends up disabled.
    /// </summary>
    void Awake ()
    {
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

        if (RollerRoadMaker) //if there is a roller road maker trigger assigned in this task
        {
            RollerRoadMaker.SetActive(true); //Activate it
            RollerRoadMakerScript = RollerRoadMaker.GetComponent <RollerRoadTrigger6> (); //Getting the connected task script to send connected task accessicble data
            // The roller road trigger gets a link back to this task so it can reach it.
            RollerRoadMakerScript.ConnTaskScript = gameObject.GetComponent <CarTask6>();
        } //complete
    }

	void Start ()
    {
        // The key is the scene name, so the saved value is the ID of the task most recently
        // started in this level.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, TaskID);
        PauseButtScript.ConnectedTask = gameObject; //This task will have to be paused from pause menu if user tries to exit this level.
		CamScreenFade.SetActive (true); //Turn on Camera Screen Fade
		SettingsMenuScript.UsingCarNow = true; //We are using a car. So, its not crane. Tell Settings Menu.
		TaskStartMenu.SetActive (true); //Start with task start menu
		if(FakeVehicle) {
			FakeVehicle.SetActive(false);
		} //Turn off fake vehicle if there is any, (this happens if player is using the vehicle from previous task
		PlayerCarScript.gameObject.SetActive(true); //Turn on the playercar object to be sure
		PlayerCarScript.StartTheTask (MiniMapTargetIcon, false); //need to tell few things to player car.

		if (RollerRoadMaker) //if roller road maker was assigned in this task
        {
			RollerRoadMaker.SetActive (true); //Activate it
			RollerRoadMakerScript = RollerRoadMaker.GetComponent <RollerRoadTrigger6> (); //Getting the connected task script to send connected task accessicble data
			RollerRoadMakerScript.ConnTaskScript = gameObject.GetComponent <CarTask6>();
		} //complete
	}

	public void JobDone ()
    {
		// Cleared first, so the pause menu no longer drives a finished task.
		PauseButtScript.ConnectedTask = null; //This task is finished. No need to pause from pause menu
		PlayerCarScript.StopTheTask (); //Deactivate the player scripts
		ObjectsSaveLoad.Save (); //Save whatever was assigned in the keeper.
		if (RollerRoadMaker) { //if roller road maker was assigned in this task
			RollerRoadMaker.SetActive (false); //turn it off
		}

		// LastTask picks the screen. Only the level-complete branch sends the ad request.
		if (!LastTask) { //if this is not the last task of the level
			TaskCompMenu.SetActive (true); //Activate task complete menu
			TaskCompMenuScript.UpdateTaskEarnings (TaskMoneyValue, ThisTaskPoint, NextTaskPoint); //update earnings and relocate guide markers
		} else if (LastTask) { //if this is last task to complete the level
			LevelCompMenu.SetActive (true); //Activate level complete menu
			LevelCompMenuScript.UpdateTaskEarnings (TaskMoneyValue); //update earnings
            SDKManager.GetInstance().AdShowRequest_Unity(3, 4001);
        }
	}

	//Below functions can be called from other scripts
	public void PauseOperation () //this will prevent the car from moving. Such as pause menu operations
    {
		// Pause menu calls pair PauseOperation with ResumeOperation to freeze and free the car.
		PlayerCarScript.StopTheVehicle (true); //Turn off player vehicle controls movements
	}

	public void ResumeOperation () {
		PlayerCarScript.StartTheVehicle (false); //Turn on player vehicle controls movements
	}
}
