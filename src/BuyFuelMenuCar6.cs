/*
 * Handles the refill menu reached while driving. Touches are raycast through ControlsCam, up to 10
 * units. The buy button plays its animation, and after the clip length it refuels the car, takes
 * the fixed cost of 500 from PauseMenu6 and hides the menu. The free button only sends an ad
 * request through SDKManager; Free2 refuels without charging.
 */
using UnityEngine;
using TMPro;

public class BuyFuelMenuCar6:MonoBehaviour {

	public Camera ControlsCam;
	int RefillCost = 500;
	public TextMeshPro RefillCostTxt;
	PlayerCarFuel6 PlayerCarFuelScript;

	public Collider BuyButtonColl;
	public Animation BuyButtAnimation;

	PauseMenu6 MoneyScript;

	public Collider FreeFull;

    public static BuyFuelMenuCar6 instance;



	void Start() {

		// Needs a sibling named "PauseMenu" with a PauseMenu6 component.
		MoneyScript = transform.parent.Find ("PauseMenu").gameObject.GetComponent<PauseMenu6> ();

	}

    private void Awake()
    {
        instance = this;
    }

    void Update () {
		
		//---Raycast to check user touhces---

		for (int Count = 0; Count < Input.touchCount; Count++) {
			Touch TheTouch = Input.GetTouch (Count);

			Ray ray = ControlsCam.ScreenPointToRay (TheTouch.position);
			RaycastHit HitTouch;

			if (Physics.Raycast (ray, out HitTouch, 10)) {
				
				if (TheTouch.phase == TouchPhase.Began) {

					// The IsInvoking check stops a second purchase from being queued while the
					// button animation plays.
					if (HitTouch.collider == BuyButtonColl && !IsInvoking ("WaitAndDoWork")) {
						


						BuyButtAnimation.Play ();

                            Invoke("WaitAndDoWork", BuyButtAnimation.clip.length);

                            SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);

                    }

                    //free play full fuel
                        //广告视频切换全量加油
                    else if( HitTouch.collider == FreeFull){

                        // The state label is set before the ad request is sent.
                        SDKManager.GetInstance().videoState = "FreeFull2";
                        SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
                    }

                }
				
			}
			
		}
		
	}

	/// <summary>
	/// Must run before a purchase or free refill completes, because WaitAndDoWork and Free2 both
	/// use the fuel script.
	/// </summary>
	public void AssignValues(PlayerCarFuel6 carfuelscript) {

		PlayerCarFuelScript = carfuelscript;

	}

	void WaitAndDoWork() {
		PlayerCarFuelScript.RefuelNow ();
		MoneyScript.SubtractMoney (RefillCost);
		// Hiding the menu also stops its Update from reading touches.
		gameObject.SetActive (false);

	}
    /// <summary>
    /// 免费加油
    /// </summary>
	public void Free2() {
		PlayerCarFuelScript.RefuelNow ();
		gameObject.SetActive (false);


        Debug.LogError("WD_LOG  应急加油激励成功");
	}


	void OnEnable() {
		
		// Refreshes the shown cost every time the menu is shown.
		RefillCostTxt.text = RefillCost.ToString ();

	}

    #region  激励加油
    /// <summary>
    /// 激励失败
    /// </summary>
    public void JiLiFailed()
    {
        // Shows the buy button's object again.
        BuyButtonColl.gameObject.SetActive(true);

        Debug.LogError("WD_LOG  应急加油激励失败");

    }

    /// <summary>
    /// 激励成功
    /// </summary>
    public void JiLiSuccess()
    {
    }
    #endregion
}
