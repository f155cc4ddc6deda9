/*
 * A one-axis steering slider. A touch that begins on the thumb claims a finger ID. Moving that
 * finger drags the thumb along x, clamped to the bar's bounds, and lifting it recenters the thumb.
 * Update turns the thumb's offset into SteerValue, and FixedUpdate applies it to two wheel
 * colliders. Nothing runs until ChangeWheelsForSteer supplies the wheels.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoWayJoystick6 : MonoBehaviour
{
	public Transform Thumb;
	public Collider ThumbColl;
	public Camera ControlsCam;
	public VariableHolder6 VariableHolderScript;
	public Transform Bar;
	public Renderer BarRenderer;
	WheelCollider[] WheelsToSteer = new WheelCollider[2];
	float MaxLeft = 0;
	float MaxRight = 0;
	float Center = 0;
	float CentDist = 0;
	float SteerValue = 0;
	int FingerID = -1;
	float MaxSteerAngle = 0;
	int SteerOrigin = 1;
	
	void Start()
	{
		// The bar's world-space bounds are read once, so the clamp limits and Center do not change
		// later.
		MaxLeft = BarRenderer.bounds.min.x;
		MaxRight = BarRenderer.bounds.max.x;
		Center = BarRenderer.bounds.center.x;
		
		CentDist = BarRenderer.bounds.extents.x;
		
		Reset();
	}
	
	void Update()
	{
		if(!WheelsToSteer[0])
		{
			return;
		}
		
		int i = 0;
		
		while(i < Input.touchCount)
		{
			Touch t = Input.GetTouch(i);
			
			Ray r = ControlsCam.ScreenPointToRay(t.position);
			
			RaycastHit h;
			
			if(Physics.Raycast(r, out h, 10))
			{
				if(h.collider==ThumbColl)
				{
					if(t.phase == TouchPhase.Began)
					{
						VariableHolderScript.ControlsTouched = true;
						FingerID = t.fingerId;
					}
					
					// A move counts only while the ray still hits the thumb, so dragging off it
					// stops updating the thumb.
					if(t.phase == TouchPhase.Moved)
					{
						if(FingerID == t.fingerId)
						{
							Vector2 TouchPos = ControlsCam.ScreenToWorldPoint(t.position);
							Vector2 ThumbPos = Thumb.position;
							ThumbPos.x = Mathf.Clamp(TouchPos.x,MaxLeft,MaxRight);
							Thumb.position = ThumbPos;
						}
					}
					
				}
			}
			
			// Release is checked even without a hit, so lifting the finger anywhere recenters the
			// thumb.
			if(t.phase == TouchPhase.Ended
			   || t.phase == TouchPhase.Canceled)
			{
				if(FingerID == t.fingerId)
				{
					Reset();
					VariableHolderScript.ControlsTouched = false;
				}
			}
			
			++i;
		}

		// The result is in -1..1, and a thumb left of center gives a positive value. Example:
		// Center 0, CentDist 2, thumb at x 1 gives -0.5.
		SteerValue = (Center - Thumb.position.x)/CentDist;
	}
	
	void FixedUpdate()
	{
		if(!WheelsToSteer[0])
		{
			return;
		}
		
		foreach(WheelCollider WC in WheelsToSteer)
		{
			WC.steerAngle = SteerValue*MaxSteerAngle*SteerOrigin;
		}
	}
	
	public void ChangeWheelsForSteer(WheelCollider[] wheels)
	{
		WheelsToSteer = new WheelCollider[2];
		WheelsToSteer[0] = wheels[0];
		WheelsToSteer[1] = wheels[1];
		// Both wheels' tags must parse as integers, or int.Parse throws. Example: tags "30" and
		// "-1" give steerAngle = SteerValue × 30 × -1.
		MaxSteerAngle = int.Parse(WheelsToSteer[0].tag);
		
		SteerOrigin = int.Parse(WheelsToSteer[1].tag);
		
		Reset();
	}
	
	void Reset()
	{
		FingerID = -1;
		
		// Returns the thumb to its parent's origin and drops the finger claim.
		Thumb.localPosition = Vector3.zero;
		
		SteerValue = 0;
	}
}
