/*
 * Orbits the camera around Target from touch input. Update turns a one-finger drag into yaw x and
 * pitch y, and a two-finger pinch into the offset DirVector.z. FixedUpdate then eases the camera
 * toward that orbit and follows the target's heading. Touches are ignored while VariableHolder6
 * reports that controls or a menu are in use.
 */
using UnityEngine;

public class MainCamera6 : MonoBehaviour {

public VariableHolder6 VariableHolderScript;
[HideInInspector]
public Transform Target;
public Camera ControlsCam;
private Transform MaincamT;
private float MinPinchZoomDist = 4;
private float MaxPinchZoomDist = 10;
private float x;
private float y;
private float prevDist;
private float curDist;
private float Distance;
private Quaternion WantedRot;
private Vector3 WantedPos;
private Vector3 DirVector;

void Start () {
MaincamT = transform;
}

void Update () {
	if (VariableHolderScript.SomethingTouched || !Target){
	return;
	}
	if (Input.touchCount == 1){
	Touch touch = Input.GetTouch(0);
	x += touch.deltaPosition.x * 15f * Time.deltaTime;
		// Behind the target (negative z) pitch stays in 0 to 85; in front, the drag is inverted
		// and kept in -85 to 0.
		if (DirVector.z < 0){
		y -= touch.deltaPosition.y * 15f * Time.deltaTime;
		y = Mathf.Clamp(y, 0, 85);
		} else if (DirVector.z > 0){
		y += touch.deltaPosition.y * 15f * Time.deltaTime;
		y = Mathf.Clamp(y, -85, 0);
		}
	} else if (Input.touchCount == 2){
	Touch LeftFinger = Input.GetTouch(0);
	Touch RightFinger = Input.GetTouch(1);
    curDist = Vector2.Distance(LeftFinger.position, RightFinger.position);
		if (DirVector.z < 0){
			if(curDist > prevDist){
			DirVector.z += Time.deltaTime * 15f;
			} else if(curDist < prevDist){
			DirVector.z -= Time.deltaTime * 15f;
			}
		// With a distance of 6 from ChangeTarget, z stays between -16 and -3, and spreading the
		// fingers moves it toward -3.
		DirVector.z = Mathf.Clamp(DirVector.z, -MaxPinchZoomDist, -MinPinchZoomDist);
		} else if (DirVector.z > 0){
			if(curDist > prevDist){
			DirVector.z -= Time.deltaTime * 15f;
			} else if(curDist < prevDist){
			DirVector.z += Time.deltaTime * 15f;
			}
		}
    prevDist = curDist;
	}
}
void FixedUpdate (){
	if (!Target){
	return;
	}
WantedRot = Quaternion.Euler(y, x + Target.eulerAngles.y, 0);
WantedPos = WantedRot * DirVector + Target.position;
MaincamT.rotation = Quaternion.Slerp(MaincamT.rotation, WantedRot, 5f * Time.deltaTime);
MaincamT.position = Vector3.Slerp(MaincamT.position, WantedPos, 5f * Time.deltaTime);
MaincamT.LookAt(Target);
}
public void ChangeTarget(Transform newtarget, float newdistance, bool fromdualmach){
Distance = newdistance;
MinPinchZoomDist = Distance/2f;
MaxPinchZoomDist = Distance + 10f;
DirVector = new Vector3(0, 0, -Distance);
Target = newtarget;
	// With fromdualmach the current orbit angles are kept; otherwise the view resets to behind the
	// target, 10 degrees up.
	if (!fromdualmach){
	x = 0;
	y = 10;
	}
}
}
