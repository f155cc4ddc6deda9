/*
 * Runs a task in which the player switches between a car and a crane, which is either a single or
 * a multi crane, using a touch button that is hidden while the car is moving. OnEnable reads
 * CraneActive[ActiveVehicleSeq] to pick which machine to start. OnDisable saves the owned
 * vehicles, writes the machine in use back into that slot and stops both machines. StopOperating
 * gates Update and FixedUpdate; it is cleared on enable, on resume and when WaitForWindUpCrane
 * finishes. When leaving a multi crane, the car restarts only once CraneIsClosedNow turns true,
 * and nothing in this class sets it to true.
 */
using UnityEngine;
using System.Collections;

public class DualMachTaskFMode6 : MonoBehaviour
{
public SettingsMenu6 SettingsMenuScript;
public PauseButton6 PauseButtScript;
public GameObject ThisTaskPoint;
public Camera ControlsCam;
public GameObject SwitchMachButt;
public Collider SwitchMachButtColl;
	
public Transform HomeBaseTargetPoint;
[HideInInspector]
public PlayerCar6 PlayerCarScript;
[HideInInspector]
public CraneSingle6 SingleCraneScript;
[HideInInspector]
public CraneMulti6 MultipleCraneScript;
public TaskOrganizerFMode6 SaveLoadItems;
public bool[] CraneActive;
[HideInInspector]
public int ActiveVehicleSeq;
private int VehicleSpeed;
private bool UsingCrane = false;
[HideInInspector]
public bool CraneIsClosedNow = false;
private bool StopOperating = true;

	
void FixedUpdate()
{
	if (StopOperating)
	{ return; }
	
	// Speed is rounded first, so 1.6 becomes 2 and hides the button, while 1.4 becomes 1 and shows
	// it.
	VehicleSpeed = Mathf.RoundToInt(PlayerCarScript.CarSpeed);
	if (VehicleSpeed >= 2)
	{ SwitchMachButt.SetActive(false); }
	else if (VehicleSpeed < 2)
	{ SwitchMachButt.SetActive(true); }
}

void Update()
{
	if (StopOperating)
	{ return; }
	
		for (int i = 0; i < Input.touchCount; i++) 
		{
			Touch fingerTouch = Input.GetTouch(i);
			Ray ray = ControlsCam.ScreenPointToRay(fingerTouch.position);
			RaycastHit hit;
			// A touch counts only if it hits a collider within 10 units of the controls camera,
			// and only in its Began phase, so a finger held on the button toggles once.
			if (Physics.Raycast(ray, out hit, 10))
			{
				if (fingerTouch.phase == TouchPhase.Began)
				{
					if (hit.collider == SwitchMachButtColl)
					{ SwitchMachine(); }
				}
			}
		}
}

void OnEnable()
{	
	StopOperating = false;
	if (MultipleCraneScript)
	{ 
	// Clears the multi crane's links to the other task types, so it refers only to this task while
	// it is active.
	MultipleCraneScript.ConnectedDualMachTaskScript = null;
	MultipleCraneScript.ConnectedFillLandTaskScript = null;
	MultipleCraneScript.ConnectedDualMachTaskFModeScript = gameObject.GetComponent<DualMachTaskFMode6>(); 
	}
	// ActiveVehicleSeq must index into CraneActive, or this throws.
	if (!CraneActive[ActiveVehicleSeq])
	{ 
	UsingCrane = false;
	SettingsMenuScript.UsingCarNow = true;
	PlayerCarScript.StartTheTask(HomeBaseTargetPoint, true);
	}
	else if (CraneActive[ActiveVehicleSeq])
	{
	SettingsMenuScript.UsingCarNow = false;
	UsingCrane = true;
	if (SingleCraneScript)
	{ SingleCraneScript.StartTheCrane(true); }
	else if (MultipleCraneScript)
	{ MultipleCraneScript.StartTheCrane(true); }
	}
	
	PauseButtScript.ConnectedTask = gameObject;
	SwitchMachButt.SetActive(true);
	StopOperating = false;
}

void OnDisable()
{
	StopOperating = true;
	SaveLoadItems.SaveOwnedVehicles();
	SwitchMachButt.SetActive(false);
	// Stores the machine in use so that the next OnEnable starts with the same one.
	if (!UsingCrane)
	{ CraneActive[ActiveVehicleSeq] = false; }
	else if (UsingCrane)
	{ CraneActive[ActiveVehicleSeq] = true; }
	
	PlayerCarScript.StopTheTask();
	if (SingleCraneScript)
	{ SingleCraneScript.StopTheCrane(); }
	else if (MultipleCraneScript)
	{ CraneIsClosedNow = false; StopOperating = true; MultipleCraneScript.StopTheCrane(true); }
}

void SwitchMachine()
{
	if (UsingCrane)
	{ SwitchToCar(); }
	else if (!UsingCrane)
	{ SwitchToCrane(); }
}
void SwitchToCar()
{
	UsingCrane = false;
	if (SingleCraneScript)
	{ SingleCraneScript.StopTheCrane(); }
	else if (MultipleCraneScript)
	{ 
	CraneIsClosedNow = false;
	// The coroutine restarts the car, touch handling and the button once the crane reports it has
	// closed; until then input stays off and the button stays hidden, so no second switch can
	// start.
	StartCoroutine(WaitForWindUpCrane()); 
	StopOperating = true;
	SwitchMachButt.SetActive(false); 
	MultipleCraneScript.StopTheCrane(true); 
	}
	// The multi-crane's vehicle is started by WaitForWindUpCrane once the crane has closed.
	if (!MultipleCraneScript)
	{ PlayerCarScript.StartTheVehicle(true); }
	SettingsMenuScript.UsingCarNow = true;
}
void SwitchToCrane()
{
	UsingCrane = true;
	PlayerCarScript.StopTheVehicle(false);
	SettingsMenuScript.UsingCarNow = false;
	if (SingleCraneScript)
	{ SingleCraneScript.StartTheCrane(true); }
	else if (MultipleCraneScript)
	{ MultipleCraneScript.StartTheCrane(true); }
}

/// <summary>
/// Stops the current machine without changing UsingCrane, so ResumeOperation restarts the same one.
/// </summary>
public void PauseOperation()
{
	StopOperating = true;
	if (UsingCrane)
	{
		if (SingleCraneScript)
		{ SingleCraneScript.StopTheCrane(); }
		else if (MultipleCraneScript)
		{ MultipleCraneScript.StopTheCrane(false); }
	}
	else if (!UsingCrane)
	{ PlayerCarScript.StopTheVehicle(true); }
}
public void ResumeOperation()
{
	if (UsingCrane)
	{
		if (SingleCraneScript)
		{ SingleCraneScript.StartTheCrane(true); }
		else if (MultipleCraneScript)
		{ MultipleCraneScript.StartTheCrane(true); }
	}
	else if (!UsingCrane)
	{ PlayerCarScript.StartTheVehicle(true); }
	StopOperating = false;
}

IEnumerator WaitForWindUpCrane()
{ 
	// Checks once per frame.
	while (!CraneIsClosedNow)
	{ yield return null; }
	
	PlayerCarScript.StartTheVehicle(true); 
	StopOperating = false;
	SwitchMachButt.SetActive(true);
	// Resets the flag so that the next switch waits for a new close.
	CraneIsClosedNow = false;
}

}
