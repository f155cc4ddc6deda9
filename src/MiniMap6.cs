/*
 * Runs a minimap camera that follows the player car from above and turns with its heading. Each
 * slot pairs an arrow pivot carried on the car with a target marker. While a marker is off camera,
 * its pivot aims at it and pushes the arrow 120 units out. Once MiniMapTarget6 reports the marker
 * visible, the arrow is detached and placed on the marker's stored position. StartTheTask fills
 * the last slot and starts following; TaskFinished undoes this and hides the map.
 */
using UnityEngine;

public class MiniMap6 : MonoBehaviour {

public Camera ControlsCam;
private Transform PlayerCar;
private GameObject ThisGameObject;
public Camera MiniCam;
private Transform MiniCamT;
public Transform InCarItemsObj;
private Transform[] InCarIconParents;
private Transform[] InCarIconChilds;
public Transform TargetIconsObj;
private Transform[] TargetIconsT;
private Vector3[] TargetIconsPos;
[HideInInspector]
public bool[] CamCanSee;
private int ChangeableIconArrayIndex = 0;
private int TotalIcons = 0;
private bool VariablesAreInitialized = false;

void Awake(){
// StartTheTask runs the same setup, so whichever method runs first does it and the flag stops a
// second pass.
if (!VariablesAreInitialized){
InitializeTheVariables();
}
}
void Start () {
// This gives a square viewport in the top-right. On 1920x1080 the height is about 360 pixels, so
// the width is 360/1920 ≈ 0.187, x ≈ 0.803 and y = 0.657.
float HeightRatio = 0.333f;
float CurrHeight = Screen.height * HeightRatio;
float CurrWidth = CurrHeight / Screen.width;
float CurrX = 0.99f - CurrWidth;
float CurrY = 0.99f - HeightRatio;
MiniCam.rect = new Rect(CurrX, CurrY, CurrWidth, HeightRatio);
}
void Update () {
	if(!PlayerCar){
	return;
	}
MiniCamT.position = new Vector3(PlayerCar.position.x, MiniCamT.position.y, PlayerCar.position.z);
MiniCamT.eulerAngles = new Vector3(MiniCamT.eulerAngles.x, PlayerCar.eulerAngles.y, MiniCamT.eulerAngles.z);
	for (int x=0; x < TotalIcons; x++){
		if (!CamCanSee[x]){
		InCarIconParents[x].LookAt(TargetIconsT[x]);
		// Local z 120 along the pivot's forward axis puts the arrow on the line toward the target.
		InCarIconChilds[x].localPosition = new Vector3(0, 0, 120);
		}
	}
}
public void InCameraRange(bool CanBeSeen, int Selected){
		if (CanBeSeen){

		CamCanSee[Selected] = true;
		InCarIconChilds[Selected].parent = null;
		InCarIconChilds[Selected].position = TargetIconsPos[Selected];

		} else if (!CanBeSeen){

		CamCanSee[Selected] = false;
			// Reports only set the flag and the parent; Update restores the arrow's offset on its
			// next frame.
			if (InCarIconChilds[Selected]){
			InCarIconChilds[Selected].parent = InCarIconParents[Selected];
			}
		}
}
public void StartTheTask(Transform playercar, Transform targeticon){
	if (!VariablesAreInitialized){
	InitializeTheVariables();
	}

InCarItemsObj.parent = playercar;
InCarItemsObj.localPosition = Vector3.zero;
InCarItemsObj.localRotation = Quaternion.identity;
InCarItemsObj.gameObject.SetActive(true);

// Only the last slot (index TotalIcons - 1, e.g. 2 of 3) takes the task target; the other slots
// keep their setup targets.
TargetIconsT[ChangeableIconArrayIndex] = targeticon;
TargetIconsT[ChangeableIconArrayIndex].gameObject.SetActive(true);
TargetIconsPos[ChangeableIconArrayIndex] = TargetIconsT[ChangeableIconArrayIndex].position;
TargetIconsT[ChangeableIconArrayIndex].gameObject.GetComponent<MiniMapTarget6>().AssignIndex(ChangeableIconArrayIndex);
PlayerCar = playercar;
}
public void TaskFinished(){
PlayerCar = null;
	if (InCarItemsObj){
	InCarItemsObj.gameObject.SetActive(false);
	InCarItemsObj.parent = transform.parent;
	InCarItemsObj.position = Vector3.zero;
	}
	for (int x=0; x < TotalIcons; x++){
		if (InCarIconChilds[x] != null){
		InCarIconChilds[x].parent = InCarIconParents[x];
		InCarIconChilds[x].position = Vector3.zero;
		}
	CamCanSee[x] = false;
	}
	if (TargetIconsT[ChangeableIconArrayIndex]){
	TargetIconsT[ChangeableIconArrayIndex].gameObject.SetActive(false);
	}
ThisGameObject.SetActive(false);
}
private void InitializeTheVariables(){
ThisGameObject = gameObject;
MiniCamT = MiniCam.transform;
Transform IconParentObj = InCarItemsObj.GetChild(0);
TotalIcons = IconParentObj.childCount;
ChangeableIconArrayIndex = TotalIcons - 1;
InCarIconParents = new Transform[TotalIcons];
InCarIconChilds = new Transform[TotalIcons];
TargetIconsT = new Transform[TotalIcons];
TargetIconsPos = new Vector3[TotalIcons];
CamCanSee = new bool[TotalIcons];
	for (int x=0; x < TotalIcons; x++){
	InCarIconParents[x] = IconParentObj.GetChild(x);
	// Each child of InCarItemsObj's first child must hold its arrow as child 0, and TargetIconsObj
	// needs a matching child with MiniMapTarget6 for each slot.
	InCarIconChilds[x] = InCarIconParents[x].GetChild(0);
	TargetIconsT[x] = TargetIconsObj.GetChild(x);
	TargetIconsPos[x] = TargetIconsT[x].position;
	TargetIconsT[x].gameObject.GetComponent<MiniMapTarget6>().AssignIndex(x);
	}
VariablesAreInitialized = true;
}
}
