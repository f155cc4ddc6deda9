/*
 * Handles touch input for a cement truck's two pumps, a boom and a tray. Each frame, every touch
 * that begins on a button is ray-cast from ControlsCam. The select button swaps between two marker
 * positions, and its current position decides which way it swaps next. It also sets ActivePump and
 * points MainCamScript at that pump's camera target. The pour button starts or stops the particle
 * system that ActivePump picks. Start must fill the colliders and positions before any touch is
 * handled.
 */
using UnityEngine;

public class CementTruckPump6 : MonoBehaviour
{
	public Camera ControlsCam;
	Transform SelectPumpButt;
	Collider SelectPumpButtColl;
	Vector3 SelectPumpButtBoomPos;
	Vector3 SelectPumpButtTrayPos;
	Collider PourCementButtColl;
	/// <summary>
	/// PourCementButtTouched reads this, and SelectPumpButtTouched changes it together with the
	/// button position. It starts at 0 to match the boom position set in Start.
	/// </summary>
	int ActivePump = 0; //0 = Boom, 1 = Tray
	public ParticleSystem CementPumpBoom;
	public ParticleSystem CementPumpTray;
	public MainCamera6 MainCamScript;
	public Transform MainCamTargetBoomT;
	public Transform MainCamTargetTrayT;
	
	void Start()
	{
		SelectPumpButt = transform.GetChild(0);
		SelectPumpButtColl = SelectPumpButt.gameObject.GetComponent<Collider>();
		// The marker positions are read once here. SelectPumpButtTouched later compares the
		// button's position against them.
		SelectPumpButtBoomPos = transform.GetChild(1).position;
		SelectPumpButtTrayPos = transform.GetChild(2).position;
		// The pour button is not a child of this object; it is the third child of this object's
		// parent.
		PourCementButtColl = transform.parent.GetChild(2).gameObject.GetComponent<Collider>();
		SelectPumpButt.position = SelectPumpButtBoomPos;
		
	}
	
	void Update()
	{
		int i = 0;
		
		while(i < Input.touchCount)
		{
			Touch t = Input.GetTouch(i);
			
			Ray r = ControlsCam.ScreenPointToRay(t.position);
			
			RaycastHit h;
			
			// Only the nearest collider within 10 units counts, so a button hidden behind another
			// collider gets no touch.
			if(Physics.Raycast(r, out h, 10))
			{
				if(t.phase == TouchPhase.Began)
				{
					if(h.collider == SelectPumpButtColl)
					{
						SDKManager instance = SDKManager.GetInstance();
                        instance.shijiaoTimes += 1;
                        // The counter goes up on every select touch, so the request runs on every
                        // second one: a count of 1 sends nothing, and 2 sends it.
                        if (instance.shijiaoTimes % 2 == 0)
                        {
							SDKManager.GetInstance().AdShowRequest_Unity(9, -1);
                        }

                        SelectPumpButtTouched();
					}
					
					else if(h.collider == PourCementButtColl)
					{
						SDKManager.GetInstance().AdShowRequest_Unity(7, -1);

                        PourCementButtTouched();
					}
				}
			}
			
			++i;
		}
	}
	
	void SelectPumpButtTouched()
	{
		// Unity's Vector3 equality is approximate. If the button sits at neither marker, the touch
		// changes nothing.
		if(SelectPumpButt.position == SelectPumpButtBoomPos)
		{
			SelectPumpButt.position = SelectPumpButtTrayPos;
			ActivePump = 1;
			MainCamScript.Target = MainCamTargetTrayT;
		}
		
		else if(SelectPumpButt.position == SelectPumpButtTrayPos)
		{
			SelectPumpButt.position = SelectPumpButtBoomPos;
			ActivePump = 0;
			MainCamScript.Target = MainCamTargetBoomT;
		}
		
	}
	
	void PourCementButtTouched()
	{
		if(ActivePump == 0)
		{
			// Each touch toggles the selected pump; the other pump keeps whatever state it had.
			if(CementPumpBoom.isPlaying)
			{
				CementPumpBoom.Stop();
			}
			else if(!CementPumpBoom.isPlaying)
			{
				CementPumpBoom.Play();
			}
		}
		else if(ActivePump == 1)
		{
			if(CementPumpTray.isPlaying)
			{
				CementPumpTray.Stop();
			}
			else if(!CementPumpTray.isPlaying)
			{
				CementPumpTray.Play();
			}
		}
	}
	
	/// <summary>
	/// Stops both systems so neither keeps emitting while this component is disabled.
	/// </summary>
	void OnDisable()
	{
		CementPumpTray.Stop();
		CementPumpBoom.Stop();
	}
}
