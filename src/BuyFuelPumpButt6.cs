/*
 * A fuel station button. A tap plays its animation and sends an ad request. After the clip length
 * it calls StopTheVehicle(false) on the car, opens the pump menu and hides itself. AssignValues
 * passes the cost and the car scripts on to the pump menu.
 */
using UnityEngine;
using TMPro;

public class BuyFuelPumpButt6:MonoBehaviour {

	public Camera ControlsCam;

	public GameObject BuyFuelMenuPump;
	public BuyFuelMenuPump6 BuyFuelMenuPumpScript;

	public Collider ThisButtColl;
	PlayerCar6 PlayerCarScript;

	public Animation ThisButtAnimation;

	public static BuyFuelPumpButt6 instance;

    void Awake()
    {
        instance = this;
    }

	void Start() {
		


	}

	void Update () {
		
		//---Raycast to check user touhces---

		for (int Count = 0; Count < Input.touchCount; Count++) {
			Touch TheTouch = Input.GetTouch (Count);

			Ray ray = ControlsCam.ScreenPointToRay (TheTouch.position);
			RaycastHit HitTouch;

			if (Physics.Raycast (ray, out HitTouch, 10)) {
				
				if (TheTouch.phase == TouchPhase.Began) {

					// The IsInvoking check stops repeated taps from queuing more openings during
					// the animation.
					if (HitTouch.collider == ThisButtColl && !IsInvoking ("WaitAndDoWork")) {
						
                       

						ThisButtAnimation.Play ();

						Invoke ("WaitAndDoWork", ThisButtAnimation.clip.length);

                            SDKManager.GetInstance().AdShowRequest_Unity(7, -1);

					}

				}
				
			}
			
		}
		
	}

	void WaitAndDoWork() {
		
		PlayerCarScript.StopTheVehicle (false);
		BuyFuelMenuPump.SetActive (true);
		gameObject.SetActive (false);

	}

	public void AssignValues(int refilcost, PlayerCar6 carscript, PlayerCarFuel6 carfuelscript) {
		
		PlayerCarScript = carscript;
		// Forwarded here so the pump menu has its cost and scripts before WaitAndDoWork shows it.
		BuyFuelMenuPumpScript.AssignValues (refilcost, PlayerCarScript, carfuelscript);

	}

}
