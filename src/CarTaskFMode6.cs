/*
 * Ties a car task to its object's enable state. Enabling registers the object with the pause
 * button, marks the car as in use and starts the player car toward the home base point. Disabling
 * saves owned vehicles and then stops the task.
 */
using UnityEngine;

public class CarTaskFMode6 : MonoBehaviour
{
    // Livemenu functions
    public SettingsMenu6 SettingsMenuScript;
    public PauseButton6 PauseButtScript;
    public GameObject ThisTaskPoint;

    public Camera ControlsCam;

    public Transform HomeBaseTargetPoint;
    /// <summary>
    /// This field is hidden from the inspector, so code must assign it before the object is
    /// enabled, because OnEnable uses it.
    /// </summary>
    [HideInInspector] public PlayerCar6 PlayerCarScript;
    public TaskOrganizerFMode6 SaveLoadItems;

    private void OnEnable()
    {
        PauseButtScript.ConnectedTask = gameObject;
        SettingsMenuScript.UsingCarNow = true;
        PlayerCarScript.StartTheTask(HomeBaseTargetPoint, false);
    }

    private void OnDisable()
    {
        SaveLoadItems.SaveOwnedVehicles();
        PlayerCarScript.StopTheTask();
    }



    public void PauseOperation()
    {
        PlayerCarScript.StopTheVehicle(true);
    }


    public void ResumeOperation()
    {
        PlayerCarScript.StartTheVehicle(false);
    }
}
