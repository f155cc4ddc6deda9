/*
 * Holds touch flags that other code sets. Each Update, SomethingTouched becomes true while
 * controls, pedals or a menu are flagged, which makes MainCamera6 ignore touches.
 */
using UnityEngine;

public class VariableHolder6 : MonoBehaviour {

[HideInInspector]
public bool SomethingTouched = false;
[HideInInspector]
public bool ControlsTouched = false;
[HideInInspector]
public bool PedalsTouched = false;
[HideInInspector]
public bool MenuOpen = false;
void Update () {
ManageCameraTouches();
}
void ManageCameraTouches (){
	if (ControlsTouched || PedalsTouched || MenuOpen){
	SomethingTouched = true;
	} else {
	SomethingTouched = false;
	}
}
public void ResetAllTouches (){
ControlsTouched = false;
PedalsTouched = false;
MenuOpen = false;
}
}
