/*
 * Controls one AI car's speed from its trigger collider and reports every change to the route
 * script under the car's index. Coroutines raise or lower the speed in steps of 0.3 s. Entering a
 * car or vehicle cancels them and stops the car. CollisionCount counts overlapping vehicles, so
 * the car speeds up again only after all of them have left. AssignValues must run before Start's
 * first SpeedUp step; the route's Awake does this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AICarTrigger6:MonoBehaviour {

	AICarRoute6 MainRouteScript;

	Transform[] AllWheels;

	GameObject BrakeLights;
	public float MaxSpeed = 10f;

	int ThisCarsSeqNumber;

	float SpeedIncreament = 0.5f;
	float CurrrentSpeed = 0f;
	bool FacingVehicle = false;
	int CollisionCount = 0;
	AudioSource HornSound;

	void Awake() {

		HornSound = transform.root.GetComponent<AudioSource> ();

	}

	void Start () {

		// The parent's child 0 holds the wheels and child 1 the brake lights.
		Transform WhlParent = transform.parent.GetChild (0);
		int TotalWheel = WhlParent.childCount;

		AllWheels = new Transform[TotalWheel];

		for (int Count = 0; Count < TotalWheel; Count++) {

			AllWheels [Count] = WhlParent.GetChild (Count);

		}

		BrakeLights = transform.parent.GetChild (1).gameObject;

		StartCoroutine (SpeedUp ());

	}

	void OnTriggerEnter (Collider collision) {

		string CollisionTag = collision.gameObject.tag;

		if (CollisionTag == "SpeedUp") {

			// While the car is stopped behind a vehicle, speed zones are ignored.
			if (!FacingVehicle) {

				StartCoroutine (SpeedUp ());

			}

		} else if (CollisionTag == "SpeedDown") {
			if (!FacingVehicle) {
				StartCoroutine (SpeedDown (5));
			}
		} else if (CollisionTag == "AICAR" || CollisionTag == "Vehicle") {
				
			CollisionCount++;
			// Stops any running ramp so it cannot raise the speed again after this stop.
			StopAllCoroutines ();
			FacingVehicle = true;
			BrakeLights.SetActive (true);
			CurrrentSpeed = 0;
			MainRouteScript.SetCarSpeed (ThisCarsSeqNumber, 0);
			if (CollisionTag == "Vehicle") {
				HornSound.Play ();	
			}
		}

	}

	void OnTriggerExit (Collider collision) {
		if (collision.gameObject.tag == "Vehicle" || collision.gameObject.tag == "AICAR") {

			CollisionCount--;

			if (CollisionCount == 0) {

				StopAllCoroutines ();
				FacingVehicle = false;

				StartCoroutine (SpeedUp ());
			
			}

		}
	}

	void FixedUpdate () {

		foreach (Transform Wheels in AllWheels) {

			// Wheel spin follows speed: at speed 10 and a 0.02 s step a wheel turns 10 degrees.
			Wheels.Rotate (Vector3.right * CurrrentSpeed * 50f * Time.deltaTime);
		}

	}

	IEnumerator SpeedUp () {
		if (!FacingVehicle) {

			BrakeLights.SetActive (false);

		}

		// At the default 0.5 per 0.3 s, climbing from 0 to 10 takes 20 steps, about 6 s; the clamp
		// after the loop stops at exactly MaxSpeed.
		while (CurrrentSpeed < MaxSpeed) {

			CurrrentSpeed += SpeedIncreament;
			MainRouteScript.SetCarSpeed (ThisCarsSeqNumber, CurrrentSpeed);
			yield return new WaitForSeconds (0.3f);

		}

		CurrrentSpeed = MaxSpeed;
		MainRouteScript.SetCarSpeed (ThisCarsSeqNumber, CurrrentSpeed);

	}

	IEnumerator SpeedDown(float MinSpeed) {
		
		BrakeLights.SetActive (true);
		// Example with a minimum of 5 from speed 10: 8, 6, 4, then the clamp sets 5. If the speed
		// is already at or below 5, the loop is skipped and the speed is set to 5.
		while (CurrrentSpeed > MinSpeed) {

			CurrrentSpeed -= 2;
			MainRouteScript.SetCarSpeed (ThisCarsSeqNumber, CurrrentSpeed);
			yield return new WaitForSeconds (0.3f);

		}

		CurrrentSpeed = MinSpeed;
		MainRouteScript.SetCarSpeed (ThisCarsSeqNumber, CurrrentSpeed);

	}

	public void AssignValues(AICarRoute6 Script, int SeqNumber) {

		MainRouteScript = Script;
		ThisCarsSeqNumber = SeqNumber;

	}

}
