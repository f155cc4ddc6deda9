using UnityEngine;

/// <summary>
/// Trailer wheels take torque from the assigned truck and copy a wheel pose onto the visual wheels.
/// </summary>
public class Trailer6 : MonoBehaviour
{
  public WheelCollider[] ColliderWheels; //Used to calculate the wheel positions.
  public Transform[] VisualWheels; //The wheel objects that represents the visual wheels. Array has to be sorted from 0=LF, 1=RF, 2=LB and 3=RB etc.
  Vector3 VisualWheelsPos; //Variable to store the position of the wheels.
  Quaternion VisualWheelsRot; //Variable to store the rotation of the wheels.
  int ArrayLength;
  public PlayerCar6 MainTruckScript;

  void Awake()
  {
    if (MainTruckScript)
    {
      // Done in Awake so the truck holds the trailer's Rigidbody before any Start runs.
      MainTruckScript.ConnTrailerRB = gameObject.GetComponent<Rigidbody>();
    }
  }


  void Start()
  {
    ArrayLength = VisualWheels.Length;
  }


  void FixedUpdate()
  {
    if (MainTruckScript)
    {
      // Only the first two collider wheels are driven, with the truck's current EnginePower.
      var TrailerPowerAssistance = MainTruckScript.EnginePower;
      ColliderWheels[0].motorTorque = TrailerPowerAssistance;
      ColliderWheels[1].motorTorque = TrailerPowerAssistance;
    }

    for (int i = 0; i < ArrayLength; i++)
    {
      //Update visual wheel transforms.
      ColliderWheels[0].GetWorldPose(out VisualWheelsPos, out VisualWheelsRot); // Get world position and rotation.
      VisualWheels[i].rotation = VisualWheelsRot;
    }
  } // End of FixedUpdate()
} // End of class Trailer6
