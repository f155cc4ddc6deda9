/*
 * Steers two wheel colliders from the device's sideways tilt, scaled by frame time and the
 * direction sign and clamped to the maximum angle, both read from the wheels' tags in
 * ChangeWheelsForSteer.
 */
using UnityEngine;

public class TiltControl6 : MonoBehaviour
{
	private WheelCollider[] WheelsToSteer = new WheelCollider[2];
	#region Other Variables
	private float MaxSteerAngle = 0, SteerOrigin = 1;
	#endregion

	void FixedUpdate()
	{
		if (!WheelsToSteer[0])
		{ }
		else
		{
			foreach (WheelCollider WC in WheelsToSteer)
			{
				var SteerValue = 2500 * SteerOrigin * Input.acceleration.x * Time.deltaTime;
				SteerValue = Mathf.Clamp(SteerValue, -MaxSteerAngle, MaxSteerAngle);
				WC.steerAngle = SteerValue;
			}
		}
	}

	public void ChangeWheelsForSteer(WheelCollider[] wheels)
	{
		WheelsToSteer = new WheelCollider[2];

		WheelsToSteer[0] = wheels [0];
		WheelsToSteer[1] = wheels [1];

		MaxSteerAngle = int.Parse(WheelsToSteer[0].tag);
		SteerOrigin = int.Parse(WheelsToSteer[1].tag);
	}
}
