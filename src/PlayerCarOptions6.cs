/*
 * Handles in-car touch buttons while StopOperating is false. Each touch is raycast from
 * ControlsCam up to 10 units, and a newly began touch that hits one of four button colliders
 * toggles the options menu, the headlights or the beacon lights, or switches cameras. The cabin
 * view disables the main camera, parents it to this vehicle and swaps in the detailed interior.
 * The main view detaches it and restores the simple interior.
 */
using UnityEngine;

public class PlayerCarOptions6 : MonoBehaviour
{
  public GameObject MainCam;
  public Camera ControlsCam;
  Transform ThisTransform;
  public GameObject OptionsMenu;

  public GameObject OptionsMenuButt;
  public Collider OptionsMenuButtColl;
  AudioSource OptionsMenuButtSound;

  public Collider HeadLightsButtColl;
  public Collider BeconLightButtColl;
  public Collider SwitchCamButtColl;
  [HideInInspector]
  public bool StopOperating = true;

  GameObject HeadLights;
  GameObject BeconLights;
  GameObject RealCarInterior;
  GameObject SteeringLights;
  GameObject DashboardLights;
  GameObject FakeCarInterior;
  public GameObject InteriorCamButtons;


  void Awake()
  {
    ThisTransform = transform;
    OptionsMenuButtSound = OptionsMenuButt.GetComponent<AudioSource>();
    // Depends on a fixed child order: child 2 holds the graphics, with headlights at 0 and beacon
    // lights at 3. Child 3 is the detailed interior, and child 4 is the simple one. Reordering the
    // hierarchy makes these lookups fail or grab the wrong objects.
    Transform PlayerCarGFX = ThisTransform.GetChild(2);
    HeadLights = PlayerCarGFX.GetChild(0).gameObject;
    BeconLights = PlayerCarGFX.GetChild(3).gameObject;
    RealCarInterior = ThisTransform.GetChild(3).gameObject;
    SteeringLights = RealCarInterior.transform.GetChild(1).GetChild(0).gameObject;
    DashboardLights = RealCarInterior.transform.GetChild(4).gameObject;
    FakeCarInterior = ThisTransform.GetChild(4).gameObject;
  } // End of Awake()


  void Update()
  {
    if (StopOperating)
    {
      return;
    }

    for (int i = 0; i < Input.touchCount; i++)
    {
      var MyTouch = Input.GetTouch(i);
      var ray = ControlsCam.ScreenPointToRay(MyTouch.position);
      RaycastHit hit;

      if (Physics.Raycast(ray, out hit, 10f))
      {

        // The raycast runs for every touch, but only touches in their first frame act, so holding
        // a finger down does not toggle repeatedly.
        if (MyTouch.phase == TouchPhase.Began)
        {
          if (hit.collider == OptionsMenuButtColl)
          {
            OneOfTheButtTouched(OptionsMenu);

            // Opening or closing the options menu also requests an ad from SDKManager.
            SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
          }
          else if (hit.collider == HeadLightsButtColl)
          {
            OneOfTheButtTouched(HeadLights);
          }
          else if (hit.collider == BeconLightButtColl)
          {
            OneOfTheButtTouched(BeconLights);
          }
          else if (hit.collider == SwitchCamButtColl)
          {
            SwitchCameras();
          }
        }

      }
    }

  } // End of Update()


  void OneOfTheButtTouched(GameObject ThisButton)
  {
    OptionsMenuButtSound.Play();

    if (ThisButton.activeSelf)
    {
      ThisButton.SetActive(false);

      // Headlights also drive the steering and dashboard lights, so the cabin lighting always
      // matches the headlight state.
      if (ThisButton == HeadLights)
      {
        SteeringLights.SetActive(false);
        DashboardLights.SetActive(false);
      }
    }
    else if (!ThisButton.activeSelf)
    {
      ThisButton.SetActive(true);

      if (ThisButton == HeadLights)
      {
        SteeringLights.SetActive(true);
        DashboardLights.SetActive(true);
      }
    }
  } // End of OneOfTheButtTouched()


  void SwitchCameras()
  {
    OptionsMenuButtSound.Play();

    // The main camera's active state decides the direction of the switch.
    if (MainCam.activeSelf)
    {
      ActivateCabinCamera();
    }
    else if (!MainCam.activeSelf)
    {
      ActivateMainCamera();
    }
  } // End of SwitchCameras()


  public void ActivateMainCamera()
  {
    // A vehicle without InteriorCamButtons leaves its interior objects untouched.
    if (InteriorCamButtons != null)
    {
      InteriorCamButtons.SetActive(false);
      RealCarInterior.SetActive(false);
      FakeCarInterior.SetActive(true);
    }
    // Detaching lets the main camera move independently of the car again.
    MainCam.transform.parent = null;
    MainCam.SetActive(true);
  }


  void ActivateCabinCamera()
  {
    // Like ActivateMainCamera, a vehicle without InteriorCamButtons has no cabin view, so the main
    // camera stays.
    if (InteriorCamButtons == null)
    {
      return;
    }
    MainCam.SetActive(false);
    // The camera is parented while disabled, so it travels with the vehicle until
    // ActivateMainCamera detaches it.
    MainCam.transform.parent = this.transform;
    FakeCarInterior.SetActive(false);
    RealCarInterior.SetActive(true);
    InteriorCamButtons.SetActive(true);
  }

} // End of class PlayerCarOptions6
