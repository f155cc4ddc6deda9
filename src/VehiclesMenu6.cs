/*
 * Lets one finger drag the vehicle photo strip sideways, and on release springs it back inside x 0
 * to 36. OnEnable and OnDisable swap the audio source between its menu clip and ButtonSoundClip.
 */
using UnityEngine;

public class VehiclesMenu6 : MonoBehaviour {

private Transform MenuSlider;
private AudioSource AudioSound;
public AudioClip ButtonSoundClip;
private AudioClip MenuSoundClip;
public Camera ControlsCam;
private Collider[] VehiclesPhotosColl;
private int ArrayLength = 0;
private int FingerID = -1;
private float SliderMin = 0;
private float SliderMax = 36;
void Awake(){
	MenuSlider = transform;
	ArrayLength = MenuSlider.childCount;
	VehiclesPhotosColl = new Collider[ArrayLength];
	for (int x=0; x < ArrayLength; x++){
	VehiclesPhotosColl[x] = MenuSlider.GetChild(x).GetComponent<Collider>();
	}
AudioSound = gameObject.GetComponent<AudioSource>();
MenuSoundClip = AudioSound.clip;
}
void Update () {
	for (int x=0; x < Input.touchCount; x++){
	Touch touch = Input.GetTouch(x);
	Ray ray = ControlsCam.ScreenPointToRay(touch.position);
	RaycastHit hit;
		// A finger must hit a collider within 10 units to start or continue a drag, and starting a
		// drag cancels any spring-back.
		if (Physics.Raycast(ray, out hit, 10)){
			if (touch.phase == TouchPhase.Began){
			StopAllCoroutines();
			FingerID = touch.fingerId;
			}
			if (touch.phase == TouchPhase.Moved){
				if (FingerID == touch.fingerId){
				Vector2 Position = MenuSlider.localPosition;
				// The delta is doubled, so a 10 pixel move at 0.02 seconds shifts the strip 0.12
				// units, opposite to the finger.
				Position.x -= (touch.deltaPosition.x + touch.deltaPosition.x) * (Time.deltaTime * 0.3f);
				MenuSlider.localPosition = Position;
				}
			}
		}
		if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
			// Release is checked without a raycast, so lifting the dragging finger anywhere can
			// start the spring-back.
			if (FingerID == touch.fingerId){
				if (MenuSlider.position.x < SliderMin){
				StartCoroutine ( MovePosition(SliderMin) );
				} else if (MenuSlider.position.x > SliderMax){
				StartCoroutine ( MovePosition(SliderMax) );
				}
			}
		}
	}
}
System.Collections.IEnumerator MovePosition(float TargetXPos){
Vector3 pos;
// Exact float equality ends the loop only because the snap below forces x onto the bound once
// within 0.03 of it.
while (MenuSlider.position.x != TargetXPos){
pos = MenuSlider.position;
pos.x = Mathf.Lerp(pos.x, TargetXPos, Time.deltaTime * 3f);
	if (TargetXPos == SliderMin){
		// The -0.03 and 36.03 snap limits are literals matching SliderMin 0 and SliderMax 36.
		if (pos.x > -0.03f){
		pos.x = SliderMin;
		}
	} else if (TargetXPos == SliderMax){
		if (pos.x < 36.03f){
		pos.x = SliderMax;
		}
	}
MenuSlider.position = pos;
yield return null;
}
}
void OnEnable(){
AudioSound.Play();
AudioSound.clip = ButtonSoundClip;
}
void OnDisable(){
AudioSound.clip = MenuSoundClip;
}
}
