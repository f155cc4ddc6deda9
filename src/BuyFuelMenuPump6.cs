/*
 * Handles the fuel station menu, with buy, close and free-refill buttons found by raycasting
 * touches. Buy and close share one delayed WaitAndDoWork, and CloseThis chooses its branch. The
 * cost comes from AssignValues, four times the given value. The free button sends an ad request;
 * FreeADD refuels without charging.
 */
using UnityEngine;
using TMPro;

public class BuyFuelMenuPump6:MonoBehaviour {

	public TextMeshPro RefillCostTxt;
	public Camera ControlsCam;

	int RefillCost = 0;
	PlayerCar6 PlayerCarScript;
	PlayerCarFuel6 PlayerCarFuelScript;

	public Collider BuyButtonColl;
	public Animation BuyButtAnimation;

	public Collider CloseButtonColl;
	public Animation CloseButtAnimation;
	public Collider FreeFullColl;

	/// <summary>
	/// True when the pending WaitAndDoWork should close the menu instead of buying.
	/// </summary>
	bool CloseThis;

	PauseMenu6 MoneyScript;

    public static BuyFuelMenuPump6 instance;

    void Awake()
    {
        instance = this;
    }

	void Start() {

		MoneyScript = transform.parent.Find ("PauseMenu").gameObject.GetComponent<PauseMenu6> ();

	}

	void Update () {
		
		//---Raycast to check user touhces---

		for (int Count = 0; Count < Input.touchCount; Count++) {
			Touch TheTouch = Input.GetTouch (Count);

			Ray ray = ControlsCam.ScreenPointToRay (TheTouch.position);
			RaycastHit HitTouch;

			if (Physics.Raycast (ray, out HitTouch, 10)) {
				
				if (TheTouch.phase == TouchPhase.Began) {

					if (HitTouch.collider == BuyButtonColl && !IsInvoking ("WaitAndDoWork")) {
                      
						BuyButtAnimation.Play ();
						CloseThis = false;
						Invoke ("WaitAndDoWork", BuyButtAnimation.clip.length);


					} else if (HitTouch.collider == CloseButtonColl && !IsInvoking ("WaitAndDoWork")) {

						// Shares the IsInvoking guard with buy, so only one of the two actions can
						// be pending at a time.
						CloseButtAnimation.Play ();
						CloseThis = true;
						Invoke ("WaitAndDoWork", CloseButtAnimation.clip.length);

                    }else if(HitTouch.collider == FreeFullColl) {
                        SDKManager.GetInstance().videoState = "FreeFull";

                        SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
                    }



                }
				
			}
			
		}
		
	}

	public void AssignValues(int refilcost, PlayerCar6 carscript, PlayerCarFuel6 carfuelscript) {

		// Example: a refill cost of 125 gives a charge of 500.
		RefillCost = refilcost * 4;
		PlayerCarScript = carscript;
		PlayerCarFuelScript = carfuelscript;

	}

	void WaitAndDoWork() {

		if (CloseThis) {

			// Closing calls StartTheVehicle(false) on the car and neither refuels it nor charges
			// money.
			PlayerCarScript.StartTheVehicle (false);
			CloseThis = false;
			gameObject.SetActive (false);

		} else if (!CloseThis) {

			PlayerCarFuelScript.RefuelNow ();
			MoneyScript.SubtractMoney (RefillCost);
			gameObject.SetActive (false);

		}

	}
        /// <summary>
        /// 免费加油接口
        /// </summary>
	public void FreeADD()
        {

            PlayerCarFuelScript.RefuelNow();
            gameObject.SetActive(false);

            Debug.LogError("WD_LOG  加油站加油");
        }


	void OnEnable() {

		// The text shows RefillCost as it is when the menu is enabled, so AssignValues must run
		// before the menu is shown.
		RefillCostTxt.text = RefillCost.ToString ();

	}

}
