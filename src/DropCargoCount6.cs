using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Counts cargo leaving the trigger and fails the level once none is left.
/// </summary>
public class DropCargoCount6 : MonoBehaviour{

public PlayerCar6 ConnVehicleScript;
public Transform CargoHolderObj;
private int TotalCargoCount;
private int CurrCargoCount;
public TextMeshPro CargoCountText;
public GameObject LevelFailedMenu;

void Awake(){
TotalCargoCount = CargoHolderObj.childCount;
CurrCargoCount = TotalCargoCount;
CargoCountText.text = CurrCargoCount + "/" + TotalCargoCount;
}
/// <summary>
/// Cargo that comes back in counts again. The count never passes the total, so the enters of the
/// cargo that starts inside add nothing.
/// </summary>
void OnTriggerEnter (Collider CollObj){
	if (CollObj.gameObject.tag == "Cargo" && CurrCargoCount < TotalCargoCount){
	CurrCargoCount += 1;
	CargoCountText.text = CurrCargoCount + "/" + TotalCargoCount;
	}
}
void OnTriggerExit (Collider CollObj){
	if (CollObj.gameObject.tag == "Cargo"){
	CurrCargoCount -= 1;
	CargoCountText.text = CurrCargoCount + "/" + TotalCargoCount;
		// The counter can go below zero, which would start another reload.
		if (CurrCargoCount <= 0){
		ConnVehicleScript.StopTheVehicle(true);
		LevelFailedMenu.SetActive(true);
		StartCoroutine( WaitAndLoadLevel() );
		}
	}
}
IEnumerator WaitAndLoadLevel(){
// Gives the fail menu three seconds before reloading the current scene.
yield return new WaitForSeconds(3);
SceneManager.LoadScene(SceneManager.GetActiveScene().name);
}
}
