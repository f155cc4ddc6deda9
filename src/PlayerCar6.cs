/*
 * Drives a touch-controlled vehicle. PlayerCar6 raycasts each touch from ControlsCam against the
 * pedal, gear-lever and horn colliders, turns those presses into motor and brake torque, and
 * copies the wheel collider poses onto the visual wheels. InCarCamera6 pans a cabin camera from
 * two buttons and animates the steering wheel and gauge needles. PlayerCar6.Start hands its
 * rigidbody, first wheel collider and controls camera to InCarCamera6 through AssignValues, and
 * InCarCamera6.FixedUpdate reads them every physics step. StartTheVehicle clears StopOperating and
 * releases the brakes. StopTheVehicle sets it, clamps the brakes and resets the gear and pedals.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Cabin view for the vehicle it sits under, with its transform's children in a fixed order:
/// camera, steering wheel, speed needle, rev needle.
/// </summary>
public class InCarCamera6 : MonoBehaviour
{
	/// <summary>
	/// Update does nothing while this is unset, so the pan buttons stay dead until AssignValues or
	/// the inspector supplies it.
	/// </summary>
	public Camera ControlsCam;

	private Transform ThisCabin;
	private Rigidbody ThisRigidBody;
	private WheelCollider ColliderWheel;

	public Collider MoveLeftButtColl;
	public Collider MoveRightButtColl;
	private float CamLeftLimit;
	private float CamRightLimit;
	private Transform InCarCam;
	private Transform SteerWheel;
	private Transform SpeedNeedle;
	private Transform RevNeedle;
	private float Speedangle;
	private float Revangle;

	/// <summary>
	/// Holds -1 when no pan button is held; only the finger that pressed a button recenters the
	/// camera when it lifts.
	/// </summary>
	private int FingerID = -1;
	/// <summary>
	/// Multiplies the steer angle in CabinActive, so -1 spins the steering wheel model the other
	/// way.
	/// </summary>
	private int SteerOreintation = 1;
	void Start()
	{
		if (transform.parent.name.StartsWith("Roll"))
		{
			SteerOreintation = -1;
		}
		ThisCabin = transform;
		// Reordering these children in the hierarchy would animate the wrong objects.
		InCarCam = ThisCabin.GetChild(0);
		SteerWheel = ThisCabin.GetChild(1);
		SpeedNeedle = ThisCabin.GetChild(2);
		RevNeedle = ThisCabin.GetChild(3);

		// Yaw limits in degrees, handed to Quaternion.Euler as the pan targets.
		CamLeftLimit = -45f;
		CamRightLimit = 45f;
	}

	void Update()
	{
		if (!ControlsCam)
		{
			return;
		}

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch TapTouch = Input.GetTouch(i);
			Ray touchRay = ControlsCam.ScreenPointToRay(TapTouch.position);
			RaycastHit hit;
			// Only colliders within 10 units of the controls camera count as button hits.
			if (Physics.Raycast(touchRay, out hit, 10.0f))
			{
				if (TapTouch.phase == TouchPhase.Began)
				{
					if (hit.collider == MoveLeftButtColl)
					{
						FingerID = TapTouch.fingerId;
						RotateCameraNow(-1);
					}
					else if (hit.collider == MoveRightButtColl)
					{
						FingerID = TapTouch.fingerId;
						RotateCameraNow(1);
					}
				}
			}
			// The release check sits outside the raycast branch, so lifting the finger anywhere on
			// screen still recenters the camera.
			if (TapTouch.phase == TouchPhase.Ended || TapTouch.phase == TouchPhase.Canceled)
			{
				if (FingerID == TapTouch.fingerId)
				{
					RotateCameraNow(0);
					FingerID = -1;
				}
			}
		}
	}

	void RotateCameraNow(int RotateAxis)
	{
		// Stops the previous pan first, so two coroutines never drive the camera in opposite
		// directions.
		StopAllCoroutines();
		if (RotateAxis == -1)
		{
			StartCoroutine(RotateCameraLeft());
		}
		else if (RotateAxis == 1)
		{
			StartCoroutine(RotateCameraRight());
		}
		else if (RotateAxis == 0)
		{
			StartCoroutine(RotateCameraMiddle());
		}
	}

	IEnumerator RotateCameraLeft()
	{
		while (InCarCam.localRotation.y != CamLeftLimit)
		{
			// Each frame moves a fraction 10 × deltaTime of the remaining angle, so the pan eases
			// out; at 60 fps that is about 0.17 of the gap per frame.
			InCarCam.localRotation = Quaternion.Slerp(InCarCam.localRotation, Quaternion.Euler(0, CamLeftLimit, 0), 10 * Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator RotateCameraRight()
	{
		while (InCarCam.localRotation.y != CamRightLimit)
		{
			InCarCam.localRotation = Quaternion.Slerp(InCarCam.localRotation, Quaternion.Euler(0, CamRightLimit, 0), 10 * Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator RotateCameraMiddle()
	{
		while (InCarCam.localRotation.y != 0)
		{
			InCarCam.localRotation = Quaternion.Slerp(InCarCam.localRotation, Quaternion.identity, 10 * Time.deltaTime);
			yield return null;
		}
	}


	void FixedUpdate()
	{
		// Relies on AssignValues having supplied ThisRigidBody and ColliderWheel before the first
		// physics step.
		CabinActive();
	}

	void CabinActive()
	{
		float MagnitudeNow = ThisRigidBody.velocity.magnitude;

		// The steering wheel turns ten times the wheel collider's steer angle on top of a fixed
		// 40° tilt: a 20° steer gives -200° about z, or +200° when SteerOreintation is -1.
		Quaternion SteerRotation = Quaternion.Euler(40, 0, -(ColliderWheel.steerAngle * 10 * SteerOreintation));
		SteerWheel.localRotation = Quaternion.Slerp(SteerWheel.localRotation, SteerRotation, 5 * Time.deltaTime);

		// 15° of needle per m/s with no upper bound, so 10 m/s shows 150°.
		Speedangle = Mathf.Abs(MagnitudeNow * 15);
		Quaternion SpeedRotation = Quaternion.Euler(30, 0, -Speedangle);
		SpeedNeedle.localRotation = Quaternion.Slerp(SpeedNeedle.localRotation, SpeedRotation, 5 * Time.deltaTime);

		Revangle = Mathf.Abs(MagnitudeNow * 50);
		// 50° per m/s, held at 200: 3 m/s gives 150°, and 4 m/s or more pins the needle at 200°.
		Revangle = Mathf.Clamp(Revangle, 0, 200);
		Quaternion RevRotation = Quaternion.Euler(30, 0, -Revangle);
		RevNeedle.localRotation = Quaternion.Slerp(RevNeedle.localRotation, RevRotation, 5 * Time.deltaTime);
	}

	/// <summary>
	/// Called from PlayerCar6.Start; stores the references that Update and CabinActive read.
	/// </summary>
	public void AssignValues(Rigidbody thisRB, WheelCollider colliderwheel, Camera controlscam, Collider incarcamcoll)
	{
		ThisRigidBody = thisRB;
		ColliderWheel = colliderwheel;
		ControlsCam = controlscam;
	}
}

/// <summary>
/// Player-driven vehicle whose controls live on a separate controls camera. The drive flags are set
/// by touches in Update and applied to the wheels in FixedUpdate.
/// </summary>
public class PlayerCar6 : MonoBehaviour
{
	[HideInInspector]
	public float EnginePower;
	public MainCamera6 MainCamScript;
	public Camera ControlsCam;
	public Collider InCarCamColl;
	public VariableHolder6 VariableHolderScript;
	private PlayerCar6 ThisVehicleScript;
	public PlayerCarFuel6 ThisVehicleFuelScript;
	public Rigidbody ThisRigidBody;
	public Transform ThisTransform;
	/// <summary>
	/// Indices 0 and 1 feed the RPM reading, the first four receive motor torque, and each entry
	/// pairs with the VisualWheels entry at the same index.
	/// </summary>
	public WheelCollider[] ColliderWheels = null;
	public WheelCollider[] WheelsForSteer;
	public ParticleSystem Smoke;
	public AudioSource VeichleSound;
	public AudioSource CollisionSound;
	public AudioClip FwdSound;
	public AudioSource RevAlarm;
	public AudioClip EngineStartSound;
	public AudioSource CarVolumeWithPedal;
	public GameObject PedalsObject;
	public GameObject[] SteerControls;
	public Transform GasPedalT;
	public Collider GasPedalColl;
	public Transform BrakePedalT;
	public Collider BrakePedalColl;
	public Transform GearLeverT;
	public Collider GearLeverColl;
	public Transform GearLeverFwdPosObj;
	public Transform GearLeverRevPosObj;
	private GameObject HornButton;
	private Collider HornButtColl;
	private AudioSource HornSound;
	public GameObject OptionsMenuButt;
	public PlayerCarOptions6 OptionMenuScript;
	public GameObject FuelConsumptionSymbol;
	public GameObject BuyFuelMenuPumpButt;
	public BuyFuelPumpButt6 BuyFuelMenuPumpButtScript;
	public GameObject MiniMap;
	public MiniMap6 MiniMapScript;

	[Header("Assign All Below")]
	private Transform[] VisualWheels;
	private Vector3 VisualWheelsPos;
	private Quaternion VisualWheelsRot;
	private GameObject BrakeLights;
	private GameObject RevLights;
	private int SteerID = 0;
	private bool PedalsTouched = false;
	private bool UsingHorn = false;
	private bool HornPlaying = false;
	/// <summary>
	/// The finger that pressed a pedal or the gear lever; only its release cancels the pedals.
	/// </summary>
	private int FingerID = -1;
	private int WheelsLength = 0;
	public float EngineTorque = 100f;
	public float MaxEngineRPM = 500f;
	public float MinEngineRPM = 100f;

	/// <summary>
	/// Torque multiplier of -1, 0 or 1; nonzero only while the gas pedal is held.
	/// </summary>
	private int MoveTheCar = 0;
	private int GearDirection = 1;
	public float CameraDistance;
	[HideInInspector]
	public float CarSpeed = 0;
	private int CurrentGear = 0;
	/// <summary>
	/// Indexed by CurrentGear: motor torque is divided by the ratio and engine RPM is multiplied by
	/// it.
	/// </summary>
	private float[] GearRatio = new float[] { 2, 2, 3 };
	private float EngineRPM = 0;
	[HideInInspector]
	public Rigidbody ConnTrailerRB;
	/// <summary>
	/// Starts true, so Update and FixedUpdate do nothing until StartTheVehicle clears it.
	/// </summary>
	public bool StopOperating = true;

	void Awake()
	{
		GearLeverT.position = GearLeverFwdPosObj.position;

		WheelsLength = ColliderWheels.Length;
		VisualWheels = new Transform[WheelsLength];

		Transform WheelsObj = ThisTransform.GetChild(1);
		for (int i = 0; i < WheelsLength; i++)
		{
			VisualWheels[i] = WheelsObj.GetChild(i);
		}

		Transform ExtraLightsObj = ThisTransform.GetChild(2);
		BrakeLights = ExtraLightsObj.GetChild(1).gameObject;
		RevLights = ExtraLightsObj.GetChild(2).gameObject;

		// Lowers the center of mass to local y = -1.4, keeping x and z.
		ThisRigidBody.centerOfMass = new Vector3(ThisRigidBody.centerOfMass.x, -1.4f, ThisRigidBody.centerOfMass.z);

		ThisVehicleScript = gameObject.GetComponent<PlayerCar6>();
		if (FuelConsumptionSymbol)
		{
			ThisVehicleFuelScript = gameObject.GetComponent<PlayerCarFuel6>();
		}
		// Vehicles whose names start with these prefixes get no horn, and UsingHorn stays false
		// for them.
		if (!name.StartsWith("Excav") && !name.StartsWith("Load") && !name.StartsWith("Roll"))
		{
			UsingHorn = true;
			HornButton = PedalsObject.transform.GetChild(3).gameObject;
			HornButtColl = HornButton.GetComponent<Collider>();
			// These two name prefixes take the horn AudioSource from the vehicle's child 1 instead
			// of from the horn button.
			if (name.StartsWith("Chevy") || name.StartsWith("Jee"))
			{
				HornSound = transform.GetChild(1).gameObject.GetComponent<AudioSource>();
			}
			else
			{
				HornSound = HornButton.GetComponent<AudioSource>();
			}
		}
	}

	void Start()
	{
		// The cabin script on child 3 gets the rigidbody and the first wheel collider it reads
		// every physics step.
		ThisTransform.GetChild(3).gameObject.GetComponent<InCarCamera6>().AssignValues(ThisRigidBody, ColliderWheels[0], ControlsCam, InCarCamColl);

		if (name.StartsWith("Excav"))
		{
			Transform RotatingBaseT = ThisTransform.GetChild(5).GetChild(0);
			Transform ShovelArm1T = ThisTransform.GetChild(2);
			Transform ShovelArm2T = ThisTransform.GetChild(3);
			Transform ShovelArm3T = ThisTransform.GetChild(4);
			// Reparenting the three arms under the rotating base makes them turn with it.
			ShovelArm1T.parent = RotatingBaseT;
			ShovelArm2T.parent = RotatingBaseT;
			ShovelArm3T.parent = RotatingBaseT;
		}
	}

	void Update()
	{
		if (StopOperating)
		{
			return;
		}

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch TapTouch = Input.GetTouch(i);
			Ray touchRay = ControlsCam.ScreenPointToRay(TapTouch.position);
			RaycastHit hit;
			if (Physics.Raycast(touchRay, out hit, 10.0f))
			{
				if (TapTouch.phase == TouchPhase.Began)
				{
					// Horn press requests ad 7 and starts the horn.
					if (hit.collider == HornButtColl)
					{
						SDKManager.GetInstance().AdShowRequest_Unity(7);
						HornSound.Play();
						HornPlaying = true;
					}

					if (hit.collider == GasPedalColl)
					{
						// The gas and brake share this counter. Gas requests ad 8 when the count
						// reaches a multiple of 3, brake when it reaches a multiple of 5; counts
						// 1, 2, 3 from gas presses fire on the third.
						SDKManager.GetInstance().jiayouTimes++;
						if (SDKManager.GetInstance().jiayouTimes % 3 == 0)
						{
							SDKManager.GetInstance().AdShowRequest_Unity(8);
						}
						PedalsTouchBegan(GasPedalT, TapTouch.fingerId, 0, false);
					}
					else if (hit.collider == BrakePedalColl)
					{
						SDKManager.GetInstance().jiayouTimes++;
						if (SDKManager.GetInstance().jiayouTimes % 5 == 0)
						{
							SDKManager.GetInstance().AdShowRequest_Unity(8);
						}
						PedalsTouchBegan(BrakePedalT, TapTouch.fingerId, 500, true);
					}
					else if (hit.collider == GearLeverColl)
					{
						SDKManager.GetInstance().dangweiTimes++;
						if (SDKManager.GetInstance().dangweiTimes % 5 == 0)
						{
							SDKManager.GetInstance().AdShowRequest_Unity(8);
						}
						GearLeverTouched(TapTouch.fingerId);
					}
				}
			}
			if (TapTouch.phase == TouchPhase.Ended || TapTouch.phase == TouchPhase.Canceled)
			{
				// The horn stops when any touch ends, not only the one that pressed it.
				if (HornPlaying) { HornSound.Stop(); HornPlaying = false; }
				if (FingerID == TapTouch.fingerId)
				{
					VariableHolderScript.PedalsTouched = false;
					if (PedalsTouched)
					{
						PedalsTouchCancel();
					}
					FingerID = -1;
				}
			}
		}
	}

	void FixedUpdate()
	{
		if (StopOperating)
		{
			return;
		}
		// Gears are chosen from the RPM computed in this step, so a shift changes torque from the
		// next step on.
		PowerTheCar();
		ShiftGears();
		if (MoveTheCar == 1 || MoveTheCar == -1)
		{
			// Volume climbs 0.015 per step while gas is held and falls 0.008 per step otherwise;
			// at 50 steps per second, going from 0 to 1 takes about 1.3 s.
			CarVolumeWithPedal.volume += 0.015f;
		}
		else
		{
			CarVolumeWithPedal.volume -= 0.008f;
		}
	}

	/// <summary>
	/// At or above MaxEngineRPM it picks the lowest gear whose front-left wheel RPM × ratio stays
	/// under the maximum; at or below MinEngineRPM it picks the highest gear above the minimum. If
	/// no gear qualifies, the current one is kept. For example, with wheel RPM 200 and maximum 500,
	/// gear 0 gives 400, so it is chosen.
	/// </summary>
	void ShiftGears()
	{
		int AppropriateGear = CurrentGear;

		if (EngineRPM >= MaxEngineRPM)
		{
			for (int i = 0; i < 3; i++)
			{
				if (ColliderWheels[0].rpm * GearRatio[i] < MaxEngineRPM)
				{
					AppropriateGear = i;
					break;
				}
			}

			CurrentGear = AppropriateGear;
		}
		else if (EngineRPM <= MinEngineRPM)
		{
			AppropriateGear = CurrentGear;

			for (int j = 2; j >= 0; j--)
			{
				if (ColliderWheels[0].rpm * GearRatio[j] > MinEngineRPM)
				{
					AppropriateGear = j;
					break;
				}
			}

			CurrentGear = AppropriateGear;

		}
	}

	void PowerTheCar()
	{
		CarSpeed = ThisRigidBody.velocity.magnitude;
		// Drag grows with speed: 15 m/s gives 0.1.
		ThisRigidBody.drag = CarSpeed / 150f;
	   // Averages the first two wheel colliders and scales by the gear ratio: 100 and 120 rpm in
	   // gear 2 (ratio 3) give 330.
	   EngineRPM = (ColliderWheels[0].rpm + ColliderWheels[1].rpm) / 2 * GearRatio[CurrentGear];
		// Pitch is 1 at rest and 2.2 at 9.5 m/s.
		VeichleSound.pitch = 1f + (CarSpeed / 9.5f) * 1.2f;
		CarVolumeWithPedal.pitch = 1f + (CarSpeed / 9.5f) * 1.2f;
		for (int i = 0; i < 4; i++)
		{
			// With EngineTorque 100 and ratio 2, the torque is 50 forward, -50 in reverse and 0
			// with no gas.
			ColliderWheels[i].motorTorque = ((EngineTorque / GearRatio[CurrentGear]) * MoveTheCar);

			EnginePower = ColliderWheels[0].motorTorque;
		}

		for (int i = 0; i < WheelsLength; i++)
		{
			// Keeps the visual wheels matching the physics wheels' position and spin each step.
			ColliderWheels[i].GetWorldPose(out VisualWheelsPos, out VisualWheelsRot);
			VisualWheels[i].position = VisualWheelsPos;
			VisualWheels[i].rotation = VisualWheelsRot;
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		// Objects tagged Deform or Cargo hit silently.
		if (collision.gameObject.tag != "Deform" && collision.gameObject.tag != "Cargo")
		{
			CollisionSound.PlayOneShot(CollisionSound.clip);
		}
	}

	void OnTriggerEnter(Collider collision)
	{
		if (collision.gameObject.tag == "Fuel")
		{
			// Offers 50 minus the remaining fuel, truncated: with 12.7 left, 38 is offered.
			BuyFuelMenuPumpButtScript.AssignValues(50 - (int)ThisVehicleFuelScript.RemainingFuel, ThisVehicleScript, ThisVehicleFuelScript);
			BuyFuelMenuPumpButt.SetActive(true);
		}
	}

	void OnTriggerExit(Collider collision)
	{
		if (collision.gameObject.tag == "Fuel")
		{
			BuyFuelMenuPumpButt.SetActive(false);
		}
	}

	public void StartTheTask(Transform MiniMapTargetIcon, bool fromdualmachtask)
	{
		if (ThisTransform.name.StartsWith("Tow"))
		{
			if (ConnTrailerRB)
			{
				ConnTrailerRB.isKinematic = false;
			}
		}
		MiniMapScript.StartTheTask(ThisTransform, MiniMapTargetIcon);
		VeichleSound.clip = EngineStartSound;//starting veichle sound
		VeichleSound.Play();
		// After the start clip ends, WaitForSound switches to the running clip.
		Invoke("WaitForSound", EngineStartSound.length);
		if (UsingHorn) { HornButton.SetActive(true); }

		StartTheVehicle(fromdualmachtask);
	}

	public void StartTheVehicle(bool FromDualMachTask)
	{
		OptionsMenuButt.SetActive(true);
		// Brakes are released and StopOperating is cleared before the controls appear, so the
		// first touch already drives.
		OptionMenuScript.StopOperating = false;
		foreach (WheelCollider ThisWheel in ColliderWheels)
		{
			ThisWheel.brakeTorque = 0;
		}
		if (!VeichleSound.isPlaying)
		{
			VeichleSound.Play();
		}
		if (!CarVolumeWithPedal.isPlaying)
		{
			CarVolumeWithPedal.Play();
		}
		MiniMap.SetActive(true);

		MainCamScript.ChangeTarget(ThisTransform, CameraDistance, FromDualMachTask);

		StopOperating = false;
		EnableControls();
		if (FuelConsumptionSymbol)
		{
			ThisVehicleFuelScript.CheckFuelLevel();
		}
	}

	public void StopTheTask()
	{
		// Cancels any pending clip switch, so the engine sound does not restart after the task
		// ends.
		CancelInvoke("WaitForSound");
		OptionMenuScript.ActivateMainCamera();
		if (ThisTransform.name.StartsWith("Tow"))
		{
			if (ConnTrailerRB)
			{
				ConnTrailerRB.isKinematic = true;
			}
		}
		MiniMapScript.TaskFinished();
		OptionsMenuButt.SetActive(false);
		OptionMenuScript.StopOperating = true;
		if (UsingHorn) { HornButton.SetActive(false); }

		StopTheVehicle(true);
	}

	public void StopTheVehicle(bool StopVehicleSound)
	{
		if (ColliderWheels[0] != null)
		{
			foreach (WheelCollider ThisWheel in ColliderWheels)
			{
				// A brake torque of 10000 on every wheel holds the vehicle in place while it is
				// idle.
				ThisWheel.brakeTorque = 10000;
			}
		}

		StopOperating = true;

		if (StopVehicleSound && VeichleSound)
		{
			VeichleSound.Stop();
		}
		CarVolumeWithPedal.Stop();

		ResetGearAndPedals();
		// Clearing the camera target stops the main camera following this vehicle.
		MainCamScript.Target = null;
		VariableHolderScript.ResetAllTouches();

		DisableControls();

		if (MiniMap != null)
		{
			MiniMap.SetActive(false);
		}
		if (FuelConsumptionSymbol)
		{
			ThisVehicleFuelScript.SaveFuelLevel();
		}
	}

	/// <summary>
	/// Gas passes brake 0 with the lights off, and brake passes 500 with the lights on. The pressed
	/// pedal shrinks to 0.9 and is restored to 1.2 on release.
	/// </summary>
	void PedalsTouchBegan(Transform ThisPedal, int TouchID, int BrakeTorque, bool BrakeStatus)
	{
		VariableHolderScript.PedalsTouched = true;
		FingerID = TouchID;

		ThisPedal.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		foreach (WheelCollider ThisWheel in ColliderWheels)
		{
			ThisWheel.brakeTorque = BrakeTorque;
		}
		BrakeLights.SetActive(BrakeStatus);

		if (ThisPedal == GasPedalT)
		{
			// GearDirection holds the direction chosen by the gear lever; MoveTheCar is only set to
			// it while the gas pedal is held.
			MoveTheCar = GearDirection;
			// Smoke shows only when pulling away from below 2 m/s.
			if (CarSpeed < 2)
			{
				ThroughSmokeNow();
			}
		}
		PedalsTouched = true;
	}

	/// <summary>
	/// Releasing either pedal stops both drive and braking, since both pedals share one FingerID.
	/// </summary>
	void PedalsTouchCancel()
	{
		MoveTheCar = 0;
		GasPedalT.localScale = 1.2f * Vector3.one;
		BrakePedalT.localScale = 1.2f * Vector3.one;
		PedalsTouched = false;
		foreach (WheelCollider ThisWheel in ColliderWheels)
		{
			ThisWheel.brakeTorque = 0;
		}
		BrakeLights.SetActive(false);
	}

	/// <summary>
	/// Toggles the lever between its two marker positions and sets GearDirection to match; a lever
	/// resting at neither marker is left unchanged.
	/// </summary>
	void GearLeverTouched(int gearfingerid)
	{
		VariableHolderScript.PedalsTouched = true;
		// A pedal held by another finger keeps FingerID, so lifting it still stops the car.
		if (!PedalsTouched) { FingerID = gearfingerid; }

		if (GearLeverT.position == GearLeverFwdPosObj.position)
		{
			GearLeverT.position = GearLeverRevPosObj.position;
			GearDirection = -1;
			RevLights.SetActive(true);

			RevAlarm.Play();
		}
		else if (GearLeverT.position == GearLeverRevPosObj.position)
		{
			GearLeverT.position = GearLeverFwdPosObj.position;
			GearDirection = 1;

			RevLights.SetActive(false);
			RevAlarm.Stop();
		}
	}
	void ThroughSmokeNow()
	{
		Smoke.Play();
	}

	void DisableControls()
	{
		if (PedalsObject != null) { PedalsObject.SetActive(false); }

		// Reads the chosen steering control from PlayerPrefs, defaulting to index 0, so the same
		// one enabled earlier is the one hidden.
		SteerID = PlayerPrefs.GetInt("SteerID", 0);

		if (SteerControls[SteerID] != null) { SteerControls[SteerID].SetActive(false); }
	}

	void EnableControls()
	{
		PedalsObject.SetActive(true);
		SetSteerObject();
	}

	void SetSteerObject()
	{
		SteerID = PlayerPrefs.GetInt("SteerID", 0);

		SteerControls[SteerID].SetActive(true);
		// Hands the steerable wheel colliders to the chosen steering control by message.
		SteerControls[SteerID].SendMessage("ChangeWheelsForSteer", WheelsForSteer);
	}

	void WaitForSound()
	{
		// Replaces the start clip with the running-engine clip.
		VeichleSound.clip = FwdSound;
		VeichleSound.Play();
	}

	/// <summary>
	/// Returns to forward gear and releases both pedals; StopTheVehicle sets the brake torque
	/// itself.
	/// </summary>
	void ResetGearAndPedals()
	{
		GearLeverT.position = GearLeverFwdPosObj.position;
		GearDirection = 1;
		RevLights.SetActive(false);
		RevAlarm.Stop();
		MoveTheCar = 0;
		GasPedalT.localScale = 1.2f * Vector3.one;
		BrakePedalT.localScale = 1.2f * Vector3.one;
		PedalsTouched = false;
		BrakeLights.SetActive(false);
	}
}
