/*
 * Tracks fuel from the distance the vehicle moves each physics step and shows it as five bars,
 * with bar 0 the last one. The distance persists in PlayerPrefs under the first five characters of
 * the object name plus "TD". CheckFuelLevel loads that value and starts consumption, and
 * SaveFuelLevel pauses it and stores it. When fuel reaches zero, FuelTankEmpty stops the car,
 * saves, and opens the buy-fuel menu; RefuelNow resets the distance to zero.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class PlayerCarFuel6 : MonoBehaviour
{
  public Camera ControlsCam;
  Transform ThisVehicle;
  public PlayerCar6 PlayerCarScript;
  public PlayerCarFuel6 PlayerCarFuelScript;
  public GameObject FuelConsumptionSymbol;
  public GameObject[] FuelConsumptionBars;
  public GameObject BuyFuelMenuCar;
  public BuyFuelMenuCar6 BuyFuelMenuCarScript;
  private Vector3 LastPosition;
  private float TravelledDistance;
  [HideInInspector]
  public float RemainingFuel;
  private bool LastBarBlinking = false;
  private string NameToSave;
  /// <summary>
  /// Distance units are world units of transform position, so 50 - distance / 65 reaches zero after
  /// 3250 units.
  /// </summary>
  private int FuelConsumptionRate = 65;// km a car may ride with one tank of fuel(approximately).
  private float FuelTankCapacity = 50f;// liters. So this number and the "FuelConsumptionRate" will determine the traveled distance with one tank of fuel(approximately).
  /// <summary>
  /// Starts true, so FixedUpdate does nothing until CheckFuelLevel or SetFuelBars clears it.
  /// </summary>
  private bool StopOperating = true;

  void Awake()
  {
    ThisVehicle = transform;
    LastPosition = ThisVehicle.position;//to do this in Start() would not work efficiently.
    // The object name must have at least five characters, or Substring throws.
    NameToSave = gameObject.name.Substring(0, 5);
  }

  void FixedUpdate()
  {
    if (!FuelConsumptionSymbol.activeSelf || StopOperating)
    {
      return;
    }

    if (RemainingFuel > 0)
    {
      FuelConsumption();
    }
  }


  public void RefuelNow()
  {
    foreach (GameObject FuelBar in FuelConsumptionBars)
    {
      FuelBar.SetActive(true);
    }

    PlayerPrefs.SetFloat(NameToSave + "TD", 0);
    TravelledDistance = 0f;
    // Resetting LastPosition keeps movement made while empty from counting. Consumption stays
    // paused until CheckFuelLevel is called and reads the saved zero, which gives a full 50.
    LastPosition = ThisVehicle.position;
    PlayerCarScript.StartTheVehicle(false);
  }


  void FuelConsumption()
  {
    TravelledDistance += (ThisVehicle.position - LastPosition).magnitude;
    // For example, 650 units travelled gives 50 - 650 / 65 = 40.
    RemainingFuel = FuelTankCapacity - TravelledDistance / FuelConsumptionRate;
    LastPosition = ThisVehicle.position;

    // Only the highest active bar is tested each step, so bars turn off one at a time from index 4
    // down as fuel crosses each band of 10.
    if (FuelConsumptionBars[4].activeSelf)
    {
      if (RemainingFuel < 40f && RemainingFuel > 30f)
      {
        FuelConsumptionBars[4].SetActive(false);
      }
    }
    else if (FuelConsumptionBars[3].activeSelf)
    {
      if (RemainingFuel < 30f && RemainingFuel > 20f)
      {
        FuelConsumptionBars[3].SetActive(false);
      }
    }
    else if (FuelConsumptionBars[2].activeSelf)
    {
      if (RemainingFuel < 20f && RemainingFuel > 10f)
      {
        FuelConsumptionBars[2].SetActive(false);
      }
    }
    else if (FuelConsumptionBars[1].activeSelf)
    {
      if (RemainingFuel < 10f && RemainingFuel > 0f)
      {
        FuelConsumptionBars[1].SetActive(false);
      }
    }
    else if (FuelConsumptionBars[0].activeSelf) // This and the next statements decide if the last fuel bar must start blinking and if the fuel has to be shut off respectively.
    {
      if (!LastBarBlinking)
      {
        // LastBarBlinking keeps a second blink coroutine from starting while one is running.
        StartCoroutine(LastBarActive());// must be a coroutine to spin on its own path and not directly through FixedUpdate() because this starts spinning through Update().
      }
      if (RemainingFuel <= 0)
      {
        FuelTankEmpty();
      }
    }
  }


  IEnumerator LastBarActive()
  {
    LastBarBlinking = true;
    // The Animator is disabled so it does not overwrite the scale set below.
    FuelConsumptionBars[0].GetComponent<Animator>().enabled = false;
    Transform BarGfx = FuelConsumptionBars[0].transform;


    while (FuelConsumptionBars[0].activeSelf)
    {
      // PingPong makes the scale rise from 0 to 1 and back over two seconds.
      float loopValue = Mathf.PingPong(Time.time, 1);
      BarGfx.localScale = new Vector3(loopValue, loopValue, loopValue);
      yield return null;
    }

    // Reached once bar 0 is deactivated, which restores its normal animation and full scale.
    FuelConsumptionBars[0].GetComponent<Animator>().enabled = true;
    FuelConsumptionBars[0].transform.localScale = Vector3.one;
    LastBarBlinking = false;
  }


  public void SaveFuelLevel()
  {
    StopOperating = true;
    PlayerPrefs.SetFloat(NameToSave + "TD", TravelledDistance);
    // Hiding the symbol also gates FixedUpdate, together with StopOperating.
    FuelConsumptionSymbol.SetActive(false);
  }


  public void CheckFuelLevel()
  {
    if (!PlayerPrefs.HasKey(NameToSave + "TD"))
    {
      TravelledDistance = 0f;
      // With no saved key the tank counts as full (50). The bars keep whatever state they already
      // have, and consumption starts at once.
      RemainingFuel = FuelTankCapacity - TravelledDistance / FuelConsumptionRate;
      FuelConsumptionSymbol.SetActive(true);
      StopOperating = false;
    }
    else if (PlayerPrefs.HasKey(NameToSave + "TD"))
    {
      TravelledDistance = PlayerPrefs.GetFloat(NameToSave + "TD", 0f);
      RemainingFuel = FuelTankCapacity - TravelledDistance / FuelConsumptionRate;
      SetFuelBars();
    }
    // Resetting LastPosition keeps movement made while paused out of the next distance step.
    LastPosition = ThisVehicle.position;
  }


  void SetFuelBars()
  {
    // Bounds are exclusive, so values of exactly 40, 30, 20 or 10 match no band and leave the bars
    // unchanged. For example, 25 leaves bars 0 to 2 active.
    if (RemainingFuel > 40)
    {

      FuelConsumptionBars[4].SetActive(true);
      FuelConsumptionBars[3].SetActive(true);
      FuelConsumptionBars[2].SetActive(true);
      FuelConsumptionBars[1].SetActive(true);
      FuelConsumptionBars[0].SetActive(true);
    }
    if (RemainingFuel < 40f && RemainingFuel > 30f)
    {
      FuelConsumptionBars[4].SetActive(false);
      FuelConsumptionBars[3].SetActive(true);
      FuelConsumptionBars[2].SetActive(true);
      FuelConsumptionBars[1].SetActive(true);
      FuelConsumptionBars[0].SetActive(true);
    }
    else if (RemainingFuel < 30f && RemainingFuel > 20f)
    {
      FuelConsumptionBars[4].SetActive(false);
      FuelConsumptionBars[3].SetActive(false);
      FuelConsumptionBars[2].SetActive(true);
      FuelConsumptionBars[1].SetActive(true);
      FuelConsumptionBars[0].SetActive(true);
    }
    else if (RemainingFuel < 20f && RemainingFuel > 10f)
    {
      FuelConsumptionBars[4].SetActive(false);
      FuelConsumptionBars[3].SetActive(false);
      FuelConsumptionBars[2].SetActive(false);
      FuelConsumptionBars[1].SetActive(true);
      FuelConsumptionBars[0].SetActive(true);

    }
    else if (RemainingFuel < 10f && RemainingFuel > 0f)
    {
      FuelConsumptionBars[4].SetActive(false);
      FuelConsumptionBars[3].SetActive(false);
      FuelConsumptionBars[2].SetActive(false);
      FuelConsumptionBars[1].SetActive(false);
      FuelConsumptionBars[0].SetActive(true);

    }
    else if (RemainingFuel <= 0)
    {
      FuelConsumptionBars[4].SetActive(false);
      FuelConsumptionBars[3].SetActive(false);
      FuelConsumptionBars[2].SetActive(false);
      FuelConsumptionBars[1].SetActive(false);
      FuelConsumptionBars[0].SetActive(false);
      FuelTankEmpty();
    }

    // After FuelTankEmpty these lines turn the symbol back on and clear StopOperating. FixedUpdate
    // still consumes nothing, because RemainingFuel is not above zero.
    FuelConsumptionSymbol.SetActive(true);
    StopOperating = false;
  }


  void FuelTankEmpty()
  {
    StopCoroutine(LastBarActive());
    // Deactivating bar 0 ends the LastBarActive loop on its next frame.
    FuelConsumptionBars[0].SetActive(false);
    PlayerCarScript.StopTheVehicle(true);//stop and shut-off the engine permanently.
    SaveFuelLevel();
    BuyFuelMenuCar.SetActive(true);
    // The menu receives the inspector-assigned PlayerCarFuelScript reference, not this instance
    // directly.
    BuyFuelMenuCarScript.AssignValues(PlayerCarFuelScript);
    SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
  }
}//end of class PlayerCarFuel6
