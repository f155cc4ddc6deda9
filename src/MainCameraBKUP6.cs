/*
 * Orbits the camera around a target set through ChangeTarget, using yaw x, pitch y and an offset
 * DirVector whose Z sign tells whether the camera sits behind (negative) or in front (positive).
 * Update turns one-finger drags into yaw and pitch and two-finger pinches into distance, unless
 * the shared holder reports that something was touched. FixedUpdate flips the side to follow the
 * target's driving direction and eases position and rotation toward the goal.
 */
using UnityEngine;

public class MainCameraBKUP6 : MonoBehaviour
{
	public VariableHolder6 VariableHolderScript;
	[HideInInspector]
	public Rigidbody TargetRB;
	[HideInInspector]
	public Transform Target;
	float MinPinchZoomDist = 4;
	float MaxPinchZoomDist = 10;

	public Camera ControlsCam;
    Transform MaincamT;
	float x = 0.0f;
	float y = 10.0f;
	float Distance = 4.0f;
	float prevDist, curDist;

	Quaternion WantedRot;
	Vector3 WantedPos;
	Vector3 DirVector;

	// Use this for initialization
	void Start()
	{
		MaincamT = transform;
		DirVector = new Vector3(0, 0, -Distance);
	}

	void OnEnable()
    {
	}

	// Update is called once per frame
	void Update()
	{
		if (VariableHolderScript.SomethingTouched)
			return;
		if (!Target)
			return;
		

		if (Input.touchCount == 1)
		{
			Touch Rtouch = Input.GetTouch(0);
			x += Rtouch.deltaPosition.x * 15 * Time.deltaTime;
			if (DirVector.z < 0)
			{
				// Pitch moves in opposite directions on the two sides, so the same drag tilts the
				// view the same way on screen.
				y -= Rtouch.deltaPosition.y * 15 * Time.deltaTime;
				y = Mathf.Clamp(y, 0, 85);
			}
			else if (DirVector.z > 0)
			{
				y += Rtouch.deltaPosition.y * 15 * Time.deltaTime;
				y = Mathf.Clamp(y, -85, 0f);
			}
		}
		else if (Input.touchCount == 2)
		{
			var touchZero = Input.GetTouch(0);
			var touchOne = Input.GetTouch(1);

			curDist = Vector2.Distance(touchZero.position, touchOne.position);
			// prevDist keeps the last distance between pinches, so the first frame of a new pinch
			// compares against the previous pinch.
			if (DirVector.z < 0)
			{
				if (curDist > prevDist)
				{ //zoom in
					DirVector.z += (Time.deltaTime * 15f);
				}
				else if (curDist < prevDist)
				{ //zoom out
					DirVector.z -= (Time.deltaTime * 15f);
				}
				// With the default 4 to 10, z stays within -10 to -4 (4 to 10 in front).
				DirVector.z = Mathf.Clamp(DirVector.z, -MaxPinchZoomDist, -MinPinchZoomDist);
			}
			else if (DirVector.z > 0)
			{
				if (curDist > prevDist)
				{ //zoom in
					DirVector.z -= (Time.deltaTime * 15f);
				}
				else if (curDist < prevDist)
				{ //zoom out
					DirVector.z += (Time.deltaTime * 15f);
				}
				DirVector.z = Mathf.Clamp(DirVector.z, MinPinchZoomDist, MaxPinchZoomDist);
			}
			prevDist = curDist;
		}
	}

	void FixedUpdate()
	{
		if (!Target)
			return;
		Vector3 TargetLocalVelocity = Target.InverseTransformDirection(TargetRB.velocity);
		// Below 3 units per second of local forward speed the camera keeps the user's orbit; above
		// it, yaw follows the target.
		if (TargetLocalVelocity.z >= 3 || TargetLocalVelocity.z <= -3f)
		{
			if (TargetLocalVelocity.z >= 3)
			{
				if (DirVector.z > 0)
				{
					DirVector.z = DirVector.z * -1;
					// Clamping to the single value -y negates pitch: 10 becomes -10, keeping the
					// same tilt on the mirrored side.
					y = Mathf.Clamp(y, -y, -y);
				}
			}
			else if (TargetLocalVelocity.z <= -3)
			{
				if (DirVector.z < 0)
				{
					DirVector.z = DirVector.z * -1;
					y = Mathf.Clamp(y, -y, -y);
				}
			}
			x = Target.eulerAngles.y;
		}

		WantedRot = Quaternion.Euler(y, x, 0);
		WantedPos = (WantedRot * DirVector) + Target.position;
		// In FixedUpdate, Time.deltaTime returns the fixed step. LookAt then overrides the slerped
		// rotation, so the camera always faces the target.
		MaincamT.rotation = Quaternion.Slerp(MaincamT.rotation, WantedRot, 5f * Time.deltaTime);
		MaincamT.position = Vector3.Slerp(MaincamT.position, WantedPos, 5f * Time.deltaTime);
		MaincamT.LookAt(Target);
	}

	public void ChangeTarget(Transform newtarget, Rigidbody newrigidbody, float newdistance, bool fromdualmach)
	{
		Distance = newdistance;
		// Zoom limits follow the new distance: 6 gives a range of 3 to 16.
		MinPinchZoomDist = Distance / 2f;
		MaxPinchZoomDist = Distance + 10f;
		DirVector = new Vector3(0, 0, -Distance);
		TargetRB = newrigidbody;
		Target = newtarget;
		if (fromdualmach == false)
        {
			x = Target.eulerAngles.y;
			y = 10f;
		}
	}
}
