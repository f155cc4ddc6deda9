/*
 * Runs the vehicle garage for one level, keeping a per-vehicle record of ownership, type, price
 * and poses in OwnedVehiclesIdentity. The record is written with BinaryFormatter to
 * VehiclesDetails.dat under Application.persistentDataPath, and the scene is rebuilt from it on
 * load. Start picks one path from PlayerPrefs flags: on first run it builds the record from the
 * scene; if "VehiclesAddVer" is lower it grows the arrays for added vehicles; if "StartPosVer" is
 * lower it rewrites start positions; otherwise it just loads the file. Touches on the controls
 * camera drive buying (CheckIfEnoughMoney, then a confirm or reject menu) and switching vehicles.
 * Only one vehicle is live at a time, and StartTheVehicle and StopTheVehicle hand it to CarTask or
 * DualMachTask according to its CarOrDualMach code.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class TaskOrganizerFMode6 : MonoBehaviour
{
    public GameObject PauseMenu;
    public SettingsMenu6 SettingsMenuScript;
    private DayNightController6 DayNightControllerScript;
    public GameObject ConfirmMenu;
    public Collider ConfirmMenuBuyButtColl;
    public Animation ConfirmMenuBuyButtAnim;
    public Collider ConfirmMenuCloseButtColl;
    public Animation ConfirmMenuCloseButtAnim;
    public GameObject RejectMenu;
    public Collider RejectMenuCloseButtColl;
    public Animation RejectMenuCloseButtAnim;
    private GameObject MenuToOpen;
    private GameObject MenuToClose;
    /// <summary>
    /// Index of the vehicle whose purchase is in progress. It is set by a Buy button touch or by
    /// BuyingFromLevelsMenu, and read later when the confirm menu's buy button is pressed.
    /// </summary>
    private int VehicleToBuySeq;
    public GameObject TutorialMenu;
    private string LevelName;
    public GameObject CarTask;
    public CarTaskFMode6 CarTaskScript;
    public GameObject DualMachTask;
    public DualMachTaskFMode6 DualMachTaskScript;
    public Camera ControlsCam;
    public PauseMenu6 MoneyScript;
    public GameObject VehiclesMenu;
    /// <summary>
    /// The button, collider, price-text and vehicle arrays are parallel: entry i of each belongs to
    /// vehicle i, and ArrayLength (taken from AllVehiclesGO) bounds every loop over them.
    /// </summary>
    public GameObject[] BuyButtons;
    public Collider[] BuyButtonsColl;
    public GameObject[] DriveButtons;
    public Collider[] DriveButtonsColl;
    public GameObject[] ActiveVehicleButtons;
    public GameObject[] VehiclesPriceDisplayText;
    public Collider ResetVehiclePosButtColl;
    public Animation ResetVehiclePosButtAnimation;
    public GameObject[] AllVehiclesGO;
    public Transform[] AllVehiclesT;
    /// <summary>
    /// AllFakeVehiclesGO[i] is shown in place of AllVehiclesGO[i] whenever vehicle i is owned but
    /// not being driven.
    /// </summary>
    public GameObject[] AllFakeVehiclesGO;
    public PlayerCarOptions6[] VehicleOptionsScript;
    private int ArrayLength;
    private string VehicleListFile;
    [HideInInspector]
    public OwnedVehiclesIdentity DataToFromDisk;
    [HideInInspector]
    public BinaryFormatter BF;
    /// <summary>
    /// Set only while a purchase started through BuyingFromLevelsMenu is pending. It is told the
    /// outcome and then cleared, so a later purchase from the vehicles menu reports nothing to it.
    /// </summary>
    private RequiredVehiclesMenu6 ReqdVehiclesMenuScript;
    public GameObject CompanyNameDisplayBoard;
    public Vector3[] AllVehiclesStartPos;
    /// <summary>
    /// Gates the vehicle menu's Buy and Drive buttons in Update. Every method that clears it sets
    /// it back before returning.
    /// </summary>
    private bool CanUseTouch = true;
    /// <summary>
    /// Compared in Start against the "VehiclesAddVer" and "StartPosVer" PlayerPrefs keys. Raising
    /// either value makes existing saves run the matching migration once.
    /// </summary>
    private int VehiclesAdditionVersion = 1;
    private int StartPosFixVersion = 1;


    /// <summary>
    /// Everything written to disk, with every array indexed by vehicle position in AllVehiclesGO.
    /// VehiclesIdentitySeq is 0 for not bought and 1 for bought. CarOrDualMach is 0 for a car, 1
    /// for a name ending in "SDM" and 2 for "MDM". Pos/Rot hold where a vehicle was last left,
    /// StartPos/StartRot the local pose that ResetCurrentVehiclePos restores, and
    /// CurrentVehicleIdentity is the index being driven.
    /// </summary>
    [System.Serializable]
    public class OwnedVehiclesIdentity
    {
        public int[] VehiclesIdentitySeq;
        public int[] CarOrDualMach;
        public float[] AllVehiclesPosX;
        public float[] AllVehiclesPosY;
        public float[] AllVehiclesPosZ;
        public float[] AllVehiclesRotX;
        public float[] AllVehiclesRotY;
        public float[] AllVehiclesRotZ;
        public float[] AllVehiclesStartPosX;
        public float[] AllVehiclesStartPosY;
        public float[] AllVehiclesStartPosZ;
        public float[] AllVehiclesStartRotX;
        public float[] AllVehiclesStartRotY;
        public float[] AllVehiclesStartRotZ;
        public int CurrentVehicleIdentity;
        public int[] VehiclePrices;
    }

    private void Awake()
    {
        // Every per-vehicle loop uses this count, so the other per-vehicle inspector arrays must
        // be at least as long as AllVehiclesGO.
        ArrayLength = AllVehiclesGO.Length;
        LevelName = SceneManager.GetActiveScene().name;
        VehicleListFile = "/VehiclesDetails.dat";
        DataToFromDisk = new OwnedVehiclesIdentity();
        BF = new BinaryFormatter();

        DayNightControllerScript = gameObject.GetComponent<DayNightController6>();
        SettingsMenuScript.DayNightControllerScript = DayNightControllerScript;

        // A stored 0 disables shadows and 1 allows hard shadows only. Any other value leaves the
        // quality settings untouched.
        int ShadowOnOff = PlayerPrefs.GetInt("ShadowSettings", 1);
        if (ShadowOnOff == 0)
        {
            QualitySettings.shadows = ShadowQuality.Disable;
        }
        else if (ShadowOnOff == 1)
        {
            QualitySettings.shadows = ShadowQuality.HardOnly;
        }

        // The setting is an int, so the volume is either 0 (muted) or 1 (full) for the default.
        AudioListener.volume = PlayerPrefs.GetInt("VolumeSettings", 1);
    }

    private void Start()
    {
        PlayerPrefs.SetInt("SavedLevel", SceneManager.GetActiveScene().buildIndex);

        // A PlayerPrefs key named after the scene marks that the record was already created for
        // this level.
        if (!PlayerPrefs.HasKey(LevelName))
        {           
            OneTimeSettingsOnly();
        }
        else if (PlayerPrefs.HasKey(LevelName))
        {
            // Trace: a save with "VehiclesAddVer" 0 (less than 1) runs AddNewVehicles, which
            // stores 1 but leaves "StartPosVer" at 0. The next launch takes the equal branch and
            // runs VehiclesStartPosFix, and only the launch after that just loads.
            if (PlayerPrefs.GetInt("VehiclesAddVer", 0) < VehiclesAdditionVersion)
            {
                AddNewVehicles();
            }
            else if (PlayerPrefs.GetInt("VehiclesAddVer", 0) == VehiclesAdditionVersion)
            {
                if (PlayerPrefs.GetInt("StartPosVer", 0) < StartPosFixVersion)
                {
                    VehiclesStartPosFix();
                }
                else
                {
                    LoadOwnedVehicles();
                }
            }
            else
            {
                // A stored version above the current one is loaded without any migration.
                LoadOwnedVehicles();
            }
        }

        int ShadowOnOff = PlayerPrefs.GetInt("ShadowSettings", 1);
        if(ShadowOnOff == 0)
        {
            QualitySettings.shadows = ShadowQuality.Disable;
        }
        else if (ShadowOnOff == 1)
        {
            QualitySettings.shadows = ShadowQuality.HardOnly;
        }

        AudioListener.volume = PlayerPrefs.GetInt("VolumeSettings", 1);

        // The board appears only once a company name has been stored, which
        // TutorialMenu6.CompanyNameEntered does.
        if(PlayerPrefs.HasKey("CompanyName"))
        {
            CompanyNameDisplayBoard.SetActive(true);
        }

        // Runs on every path, so the current vehicle begins at its stored start pose with its task
        // object active.
        ResetCurrentVehiclePos();
    }

    /// <summary>
    /// Each touch is raycast from ControlsCam up to 10 units, and only touches in their Began phase
    /// count. Checks run in a fixed order (reject close, confirm buy, confirm close, reset, then
    /// the vehicle menu buttons), so the first matching collider wins.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch thisTouch = Input.GetTouch(i);
            Ray LocalRay = ControlsCam.ScreenPointToRay(thisTouch.position);
            RaycastHit Hit;
            if (Physics.Raycast(LocalRay, out Hit, 10.0f))
            {
                if (thisTouch.phase == TouchPhase.Began)
                {
                    if (Hit.collider == RejectMenuCloseButtColl)
                    {
                        RejectMenuCloseButtAnim.Play();
                        RejectMenu.SetActive(false);

                        // Reports a declined purchase to the menu that requested it, then drops
                        // the reference so later results are not sent there.
                        if(ReqdVehiclesMenuScript)
                        {
                            ReqdVehiclesMenuScript.VehiclePurchaseDone(false);
                            ReqdVehiclesMenuScript = null;
                        }
                    }
                    else
                    if (Hit.collider == ConfirmMenuBuyButtColl)
                    {
                        ConfirmMenuBuyButtAnim.Play();
                        BuyThisVehicle();
                    }
                    else
                    if (Hit.collider == ConfirmMenuCloseButtColl)
                    {
                        ConfirmMenuCloseButtAnim.Play();
                        ConfirmMenu.SetActive(false);

                        // Same cancellation report as the reject menu's close button.
                        if (ReqdVehiclesMenuScript)
                        {
                            ReqdVehiclesMenuScript.VehiclePurchaseDone(false);
                            ReqdVehiclesMenuScript = null;
                        }
                    }
                    else
                    if(Hit.collider == ResetVehiclePosButtColl)
                    {
                        ResetVehiclePosButtAnimation.Play();
                        ResetCurrentVehiclePos();


                        SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                    }
                    else
                    if (VehiclesMenu.activeSelf)
                    {
                        // Buy and Drive buttons are checked only while the vehicles menu is open,
                        // and the loop stops at the first vehicle whose button was hit.
                        if (CanUseTouch)
                        {
                            for (int j = 0; j < ArrayLength; j++)
                            {
                                if (Hit.collider == BuyButtonsColl[j])
                                {
                                    // Only records the choice; the purchase itself waits for the
                                    // confirm menu's buy button.
                                    VehicleToBuySeq = j;
                                    CheckIfEnoughMoney();

                                    SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                                    break;
                                }
                                else
                                if (Hit.collider == DriveButtonsColl[j])
                                {
                                    DriveThisVehicle(j);
                                    ResetCurrentVehiclePos();

                                    SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lets another menu buy vehicle VehicleSeq. Script is remembered so BuyThisVehicle or a close
    /// button can call its VehiclePurchaseDone with true or false.
    /// </summary>
    public void BuyingFromLevelsMenu(int VehicleSeq, RequiredVehiclesMenu6 Script)
    {
        ReqdVehiclesMenuScript = Script;
        VehicleToBuySeq = VehicleSeq;
        CheckIfEnoughMoney();
    }

    /// <summary>
    /// Compares the "Money" PlayerPrefs value (0 if unset) with the recorded price, and only a
    /// strictly smaller balance is rejected. Example: a balance of 1500 against a price of 1500
    /// opens the confirm menu, while 1499 opens the reject menu. No money moves here.
    /// </summary>
    private void CheckIfEnoughMoney()
    {
        int MoneyPresent = PlayerPrefs.GetInt("Money", 0);

        if (MoneyPresent < DataToFromDisk.VehiclePrices[VehicleToBuySeq])
        {
            RejectMenu.SetActive(true);
        }
        else
        {
            ConfirmMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Completes the purchase in VehicleToBuySeq: the Buy button and price text give way to a Drive
    /// button, MoneyScript is charged the price, the record marks the vehicle bought, and its
    /// parked model is shown. Nothing reaches disk until SaveOwnedVehicles next runs.
    /// </summary>
    private void BuyThisVehicle()
    {
        CanUseTouch = false;
        DriveButtons[VehicleToBuySeq].SetActive(true);
        BuyButtons[VehicleToBuySeq].SetActive(false);
        VehiclesPriceDisplayText[VehicleToBuySeq].SetActive(false);

        MoneyScript.SubtractMoney(DataToFromDisk.VehiclePrices[VehicleToBuySeq]);

        DataToFromDisk.VehiclesIdentitySeq[VehicleToBuySeq] = 1;

        AllFakeVehiclesGO[VehicleToBuySeq].SetActive(true);

        ConfirmMenu.SetActive(false);

        CanUseTouch = true;

        if (ReqdVehiclesMenuScript)
        {
            ReqdVehiclesMenuScript.VehiclePurchaseDone(true);
            ReqdVehiclesMenuScript = null;
        }
    }

    /// <summary>
    /// Switches control from CurrentVehicleIdentity to NewVehicle. The old vehicle has
    /// SaveFuelLevel called and its task stopped while still active, then it is replaced by its
    /// parked model. Its world pose goes into the Pos/Rot arrays so LoadOwnedVehicles can put it
    /// back there. The new vehicle is shown and started only after CurrentVehicleIdentity is
    /// updated.
    /// </summary>
    private void DriveThisVehicle(int NewVehicle)
    {
        CanUseTouch = false;

        int PreviousVehicle = DataToFromDisk.CurrentVehicleIdentity;

        AllVehiclesGO[PreviousVehicle].gameObject.GetComponent<PlayerCarFuel6>().SaveFuelLevel();

        StopTheVehicle(PreviousVehicle);

        VehicleOptionsScript[PreviousVehicle].ActivateMainCamera();

        AllVehiclesGO[PreviousVehicle].SetActive(false);
        AllFakeVehiclesGO[PreviousVehicle].SetActive(true);
        DriveButtons[PreviousVehicle].SetActive(true);
        ActiveVehicleButtons[PreviousVehicle].SetActive(false);

        // Stores the world-space pose, unlike the local start pose that ResetCurrentVehiclePos
        // uses.
        SaveVehiclePosAndRot(false, PreviousVehicle, AllVehiclesT[PreviousVehicle].position, AllVehiclesT[PreviousVehicle].eulerAngles);

        DataToFromDisk.CurrentVehicleIdentity = NewVehicle;

        AllFakeVehiclesGO[NewVehicle].SetActive(false);
        AllVehiclesGO[NewVehicle].SetActive(true);

        StartTheVehicle(NewVehicle);

        DriveButtons[NewVehicle].SetActive(false);
        ActiveVehicleButtons[NewVehicle].SetActive(true);

        CanUseTouch = true;
        PauseMenu.SetActive(false);
    }

    /// <summary>
    /// Puts the current vehicle back at its recorded start pose: its task is stopped, the local
    /// position and rotation are set from StartPos/StartRot, and the task is started again. It also
    /// closes the pause menu.
    /// </summary>
    public void ResetCurrentVehiclePos()
    {
        CanUseTouch = false;
       
        int ActiveVehicle = DataToFromDisk.CurrentVehicleIdentity;

        StopTheVehicle(ActiveVehicle);
        
        AllVehiclesT[ActiveVehicle].localPosition = new Vector3(DataToFromDisk.AllVehiclesStartPosX[ActiveVehicle], DataToFromDisk.AllVehiclesStartPosY[ActiveVehicle], 
                                                                DataToFromDisk.AllVehiclesStartPosZ[ActiveVehicle]);
        AllVehiclesT[ActiveVehicle].localEulerAngles = new Vector3(DataToFromDisk.AllVehiclesStartRotX[ActiveVehicle], DataToFromDisk.AllVehiclesStartRotY[ActiveVehicle],
                                                                DataToFromDisk.AllVehiclesStartRotZ[ActiveVehicle]);

        StartTheVehicle(ActiveVehicle);

        CanUseTouch = true;
        PauseMenu.SetActive(false);
    }

    /// <summary>
    /// File.Create replaces any existing file with the whole record. When "TimeSettings" is 2,
    /// which is also its default, the day-night controller's time settings are saved as well.
    /// </summary>
    public void SaveOwnedVehicles()
    {
        FileStream SaveFile = File.Create(Application.persistentDataPath + VehicleListFile);
        BF.Serialize(SaveFile, DataToFromDisk);
        SaveFile.Close();

        if(PlayerPrefs.GetInt("TimeSettings", 2) == 2)
        {
            DayNightControllerScript.SaveAllTimeSettings();
        }
    }

    /// <summary>
    /// Does nothing if the file is missing. Otherwise it replaces the in-memory record with the
    /// file's contents and rebuilds the menu: unbought vehicles show Buy, and bought ones show
    /// Drive plus their parked model at the saved world pose. Finally the current vehicle's parked
    /// model is swapped for the drivable one and its task is started.
    /// </summary>
    private void LoadOwnedVehicles()
    {
        if (File.Exists(Application.persistentDataPath + VehicleListFile))
        {
            FileStream SaveFile = File.Open(Application.persistentDataPath + VehicleListFile, FileMode.Open);
            DataToFromDisk = (OwnedVehiclesIdentity)BF.Deserialize(SaveFile);
            SaveFile.Close();

            for (int i = 0; i < ArrayLength; i++)
            {
                if (DataToFromDisk.VehiclesIdentitySeq[i] == 0)
                {                   
                    DriveButtons[i].SetActive(false);
                    BuyButtons[i].SetActive(true);
                }
                else if (DataToFromDisk.VehiclesIdentitySeq[i] == 1)
                {
                    DriveButtons[i].SetActive(true);
                    BuyButtons[i].SetActive(false);                  
                    VehiclesPriceDisplayText[i].SetActive(false);
                    
                    AllFakeVehiclesGO[i].SetActive(true);

                    AllVehiclesT[i].position = new Vector3(DataToFromDisk.AllVehiclesPosX[i], DataToFromDisk.AllVehiclesPosY[i], DataToFromDisk.AllVehiclesPosZ[i]);
                    AllVehiclesT[i].eulerAngles = new Vector3(DataToFromDisk.AllVehiclesRotX[i], DataToFromDisk.AllVehiclesRotY[i], DataToFromDisk.AllVehiclesRotZ[i]);

                }
            }

            int ActiveVehicle = DataToFromDisk.CurrentVehicleIdentity;

            DriveButtons[ActiveVehicle].SetActive(false);
            ActiveVehicleButtons[ActiveVehicle].SetActive(true);

            AllFakeVehiclesGO[ActiveVehicle].SetActive(false);
            AllVehiclesGO[ActiveVehicle].SetActive(true);
            StartTheVehicle(ActiveVehicle);
        }
    }


    /// <summary>
    /// Starts the current vehicle's task; TutorialMenu6 calls this after its last slide.
    /// </summary>
    public void StartTheGame()
    {
        StartTheVehicle(DataToFromDisk.CurrentVehicleIdentity);      
    }

    /// <summary>
    /// Hands vehicle ThisVehicle to the task matching its CarOrDualMach code. Code 0 gives its
    /// PlayerCar6 to CarTask. Codes 1 and 2 give it to DualMachTask along with the CraneSingle6 or
    /// CraneMulti6 on child index 5, clearing the other crane reference. Each task object is
    /// activated only after its references are set, and any other code starts nothing.
    /// </summary>
    private void StartTheVehicle(int ThisVehicle)
    {
        if (DataToFromDisk.CarOrDualMach[ThisVehicle] == 0)
        {
            CarTaskScript.PlayerCarScript = AllVehiclesGO[ThisVehicle].GetComponent<PlayerCar6>();
            CarTask.SetActive(true);
        }
        else if (DataToFromDisk.CarOrDualMach[ThisVehicle] == 1)
        {
            DualMachTaskScript.PlayerCarScript = AllVehiclesGO[ThisVehicle].GetComponent<PlayerCar6>();
            DualMachTaskScript.SingleCraneScript = AllVehiclesT[ThisVehicle].GetChild(5).gameObject.GetComponent<CraneSingle6>();
            DualMachTaskScript.MultipleCraneScript = null;
            DualMachTaskScript.ActiveVehicleSeq = ThisVehicle;
            DualMachTask.SetActive(true);
        }
        else if(DataToFromDisk.CarOrDualMach[ThisVehicle] == 2)
        {
            DualMachTaskScript.PlayerCarScript = AllVehiclesGO[ThisVehicle].GetComponent<PlayerCar6>();
            DualMachTaskScript.MultipleCraneScript = AllVehiclesT[ThisVehicle].GetChild(5).gameObject.GetComponent<CraneMulti6>();
            DualMachTaskScript.SingleCraneScript = null;
            DualMachTaskScript.ActiveVehicleSeq = ThisVehicle;
            DualMachTask.SetActive(true);
        }
    }

    /// <summary>
    /// Reverses StartTheVehicle for the same codes. The task object is deactivated before its
    /// vehicle and crane references are cleared, and DualMachTask's ActiveVehicleSeq is set to the
    /// stopped vehicle first.
    /// </summary>
    private void StopTheVehicle(int ThisVehicle)
    {
        if (DataToFromDisk.CarOrDualMach[ThisVehicle] == 0)
        {
            CarTask.SetActive(false);
            CarTaskScript.PlayerCarScript = null;
        }
        else if (DataToFromDisk.CarOrDualMach[ThisVehicle] == 1)
        {
            DualMachTaskScript.ActiveVehicleSeq = ThisVehicle;
            DualMachTask.SetActive(false);
            DualMachTaskScript.PlayerCarScript = null;
            DualMachTaskScript.SingleCraneScript = null;
        }
        else if (DataToFromDisk.CarOrDualMach[ThisVehicle] == 2)
        {
            DualMachTaskScript.ActiveVehicleSeq = ThisVehicle;
            DualMachTask.SetActive(false);
            DualMachTaskScript.PlayerCarScript = null;
            DualMachTaskScript.MultipleCraneScript = null;
        }
    }

    
    /// <summary>
    /// Writes one vehicle's pose into the record: true targets the StartPos/StartRot arrays used by
    /// resets, and false the Pos/Rot arrays used on load. The caller decides whether the vectors
    /// are local or world.
    /// </summary>
    private void SaveVehiclePosAndRot(bool SavingStartPosRot, int VehicleToSave, Vector3 VehiclePos, Vector3 VehicleRot)
    {
        if (SavingStartPosRot)
        {
            DataToFromDisk.AllVehiclesStartPosX[VehicleToSave] = VehiclePos.x;
            DataToFromDisk.AllVehiclesStartPosY[VehicleToSave] = VehiclePos.y;
            DataToFromDisk.AllVehiclesStartPosZ[VehicleToSave] = VehiclePos.z;

            DataToFromDisk.AllVehiclesStartRotX[VehicleToSave] = VehicleRot.x;
            DataToFromDisk.AllVehiclesStartRotY[VehicleToSave] = VehicleRot.y;
            DataToFromDisk.AllVehiclesStartRotZ[VehicleToSave] = VehicleRot.z;
        }
        else if (!SavingStartPosRot)
        {
            DataToFromDisk.AllVehiclesPosX[VehicleToSave] = VehiclePos.x;
            DataToFromDisk.AllVehiclesPosY[VehicleToSave] = VehiclePos.y;
            DataToFromDisk.AllVehiclesPosZ[VehicleToSave] = VehiclePos.z;

            DataToFromDisk.AllVehiclesRotX[VehicleToSave] = VehicleRot.x;
            DataToFromDisk.AllVehiclesRotY[VehicleToSave] = VehicleRot.y;
            DataToFromDisk.AllVehiclesRotZ[VehicleToSave] = VehicleRot.z;
        }
    }

    /// <summary>
    /// First run for this level. It stores the level key and the addition version, so Start never
    /// repeats this, then builds every array at ArrayLength from the scene. "StartPosVer" is not
    /// set, so the next launch runs VehiclesStartPosFix once. Vehicle 0 starts owned and current,
    /// and the record is written immediately.
    /// </summary>
    private void OneTimeSettingsOnly()
    {       
        PlayerPrefs.SetInt(LevelName, 0);
        PlayerPrefs.SetInt("VehiclesAddVer", VehiclesAdditionVersion);

        DataToFromDisk.VehiclesIdentitySeq = new int[ArrayLength];//0 denotes vehicle not bought, 1 denotes bought

        for (int i = 0; i < ArrayLength; i++)
        {
            DataToFromDisk.VehiclesIdentitySeq[i] = 0;
        }

        DataToFromDisk.AllVehiclesPosX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesPosY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesPosZ = new float[ArrayLength];

        DataToFromDisk.AllVehiclesRotX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesRotY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesRotZ = new float[ArrayLength];

        DataToFromDisk.CarOrDualMach = new int[ArrayLength];
        DataToFromDisk.VehiclePrices = new int[ArrayLength];

        DataToFromDisk.AllVehiclesStartPosX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartPosY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartPosZ = new float[ArrayLength];

        DataToFromDisk.AllVehiclesStartRotX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartRotY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartRotZ = new float[ArrayLength];

        for (int i = 0; i < ArrayLength; i++)
        {
            // Any name not ending in "SDM" or "MDM" counts as a car.
            if (AllVehiclesGO[i].name.EndsWith("SDM"))
            {
                DataToFromDisk.CarOrDualMach[i] = 1;
            }
            else if (AllVehiclesGO[i].name.EndsWith("MDM"))
            {
                DataToFromDisk.CarOrDualMach[i] = 2;
            }
            else
            {
                DataToFromDisk.CarOrDualMach[i] = 0;
            }

            // Both the start pose and the saved pose begin as the vehicle's current local pose.
            SaveVehiclePosAndRot(true, i, AllVehiclesT[i].localPosition, AllVehiclesT[i].localEulerAngles);
            SaveVehiclePosAndRot(false, i, AllVehiclesT[i].localPosition, AllVehiclesT[i].localEulerAngles);

            // The price comes from the first five characters of the vehicles menu child at the
            // same index, e.g. "01500Truck" gives 1500. int.Parse throws if those characters are
            // not a number, and Substring throws on a name shorter than five.
            DataToFromDisk.VehiclePrices[i] = int.Parse(VehiclesMenu.transform.GetChild(i).name.Substring(0, 5));
        }

        DataToFromDisk.VehiclesIdentitySeq[0] = 1;
        DataToFromDisk.CurrentVehicleIdentity = 0;

        AllVehiclesGO[0].SetActive(true);

        SaveOwnedVehicles();
    }

    /// <summary>
    /// Grows a save to the current vehicle count. Entries below PreviousLength are copied out to
    /// temporary arrays and back into arrays of length ArrayLength, and the remaining indices are
    /// filled from the scene as unbought vehicles. Example: a save holding 8 vehicles in a scene
    /// with 10 keeps entries 0–7 and fills 8 and 9.
    /// </summary>
    private void AddNewVehicles()
    {
        PlayerPrefs.SetInt("VehiclesAddVer", VehiclesAdditionVersion);

        if (File.Exists(Application.persistentDataPath + VehicleListFile))
        {
            FileStream SaveFile = File.Open(Application.persistentDataPath + VehicleListFile, FileMode.Open);
            DataToFromDisk = (OwnedVehiclesIdentity)BF.Deserialize(SaveFile);
            SaveFile.Close();
        }

        // The old count is taken from the loaded record, not from the scene.
        int PreviousLength = DataToFromDisk.VehiclesIdentitySeq.Length;

        int[] TempIdentitySeq = new int[PreviousLength];
        float[] TempPosX = new float[PreviousLength];
        float[] TempPosY = new float[PreviousLength];
        float[] TempPosZ = new float[PreviousLength];
        float[] TempRotX = new float[PreviousLength];
        float[] TempRotY = new float[PreviousLength];
        float[] TempRotZ = new float[PreviousLength];
        int[] TempCarOrDualMach = new int[PreviousLength];
        int[] TempPrice = new int[PreviousLength];

        float[] TempStartPosX = new float[PreviousLength];
        float[] TempStartPosY = new float[PreviousLength];
        float[] TempStartPosZ = new float[PreviousLength];
        float[] TempStartRotX = new float[PreviousLength];
        float[] TempStartRotY = new float[PreviousLength];
        float[] TempStartRotZ = new float[PreviousLength];

        for (int i = 0; i < PreviousLength; i++)
        {
            TempIdentitySeq[i] = DataToFromDisk.VehiclesIdentitySeq[i];
            TempPosX[i] = DataToFromDisk.AllVehiclesPosX[i];
            TempPosY[i] = DataToFromDisk.AllVehiclesPosY[i];
            TempPosZ[i] = DataToFromDisk.AllVehiclesPosZ[i];
            TempRotX[i] = DataToFromDisk.AllVehiclesRotX[i];
            TempRotY[i] = DataToFromDisk.AllVehiclesRotY[i];
            TempRotZ[i] = DataToFromDisk.AllVehiclesRotZ[i];
            TempCarOrDualMach[i] = DataToFromDisk.CarOrDualMach[i];
            TempPrice[i] = DataToFromDisk.VehiclePrices[i];

            TempStartPosX[i] = DataToFromDisk.AllVehiclesStartPosX[i];
            TempStartPosY[i] = DataToFromDisk.AllVehiclesStartPosY[i];
            TempStartPosZ[i] = DataToFromDisk.AllVehiclesStartPosZ[i];

            TempStartRotX[i] = DataToFromDisk.AllVehiclesStartRotX[i];
            TempStartRotY[i] = DataToFromDisk.AllVehiclesStartRotY[i];
            TempStartRotZ[i] = DataToFromDisk.AllVehiclesStartRotZ[i];
        }

        DataToFromDisk.VehiclesIdentitySeq = new int[ArrayLength];//0 denotes vehicle not bought, 1 denotes bought
        DataToFromDisk.AllVehiclesPosX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesPosY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesPosZ = new float[ArrayLength];
        DataToFromDisk.AllVehiclesRotX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesRotY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesRotZ = new float[ArrayLength];
        DataToFromDisk.CarOrDualMach = new int[ArrayLength];
        DataToFromDisk.VehiclePrices = new int[ArrayLength];

        DataToFromDisk.AllVehiclesStartPosX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartPosY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartPosZ = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartRotX = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartRotY = new float[ArrayLength];
        DataToFromDisk.AllVehiclesStartRotZ = new float[ArrayLength];

        for (int i = 0; i < PreviousLength; i++)
        {
            DataToFromDisk.VehiclesIdentitySeq[i] = TempIdentitySeq[i];
            DataToFromDisk.AllVehiclesPosX[i] = TempPosX[i];
            DataToFromDisk.AllVehiclesPosY[i] = TempPosY[i];
            DataToFromDisk.AllVehiclesPosZ[i] = TempPosZ[i];
            DataToFromDisk.AllVehiclesRotX[i] = TempRotX[i];
            DataToFromDisk.AllVehiclesRotY[i] = TempRotY[i];
            DataToFromDisk.AllVehiclesRotZ[i] = TempRotZ[i];
            DataToFromDisk.CarOrDualMach[i] = TempCarOrDualMach[i];
            DataToFromDisk.VehiclePrices[i] = TempPrice[i];

            DataToFromDisk.AllVehiclesStartPosX[i] = TempStartPosX[i];
            DataToFromDisk.AllVehiclesStartPosY[i] = TempStartPosY[i];
            DataToFromDisk.AllVehiclesStartPosZ[i] = TempStartPosZ[i];
            DataToFromDisk.AllVehiclesStartRotX[i] = TempStartRotX[i];
            DataToFromDisk.AllVehiclesStartRotY[i] = TempStartRotY[i];
            DataToFromDisk.AllVehiclesStartRotZ[i] = TempStartRotZ[i];
        }

        for (int i = PreviousLength; i < ArrayLength; i++)
        {
            if (AllVehiclesGO[i].name.EndsWith("SDM"))
            {
                DataToFromDisk.CarOrDualMach[i] = 1;
            }
            else if (AllVehiclesGO[i].name.EndsWith("MDM"))
            {
                DataToFromDisk.CarOrDualMach[i] = 2;
            }
            else
            {
                DataToFromDisk.CarOrDualMach[i] = 0;
            }

            DataToFromDisk.VehiclesIdentitySeq[i] = 0;

            SaveVehiclePosAndRot(true, i, AllVehiclesT[i].localPosition, AllVehiclesT[i].localEulerAngles);
            SaveVehiclePosAndRot(false, i, AllVehiclesT[i].localPosition, AllVehiclesT[i].localEulerAngles);

            DataToFromDisk.VehiclePrices[i] = int.Parse(VehiclesMenu.transform.GetChild(i).name.Substring(0, 5));
        }

        // The grown record is written back only if the file already exists, and LoadOwnedVehicles
        // then applies it to the scene.
        if (File.Exists(Application.persistentDataPath + VehicleListFile))
        {
            FileStream SaveFile = File.OpenWrite(Application.persistentDataPath + VehicleListFile);
            BF.Serialize(SaveFile, DataToFromDisk);
            SaveFile.Close();
        }

        LoadOwnedVehicles();
    }

    /// <summary>
    /// Overwrites every vehicle's stored start position with AllVehiclesStartPos from the
    /// inspector, leaving start rotations and all other fields as saved. The version key is stored
    /// first so this runs once, and the result is written back and then loaded.
    /// </summary>
    private void VehiclesStartPosFix()
    {
        PlayerPrefs.SetInt("StartPosVer", StartPosFixVersion);

        if (File.Exists(Application.persistentDataPath + VehicleListFile))
        {
            FileStream SaveFile = File.Open(Application.persistentDataPath + VehicleListFile, FileMode.Open);
            DataToFromDisk = (OwnedVehiclesIdentity)BF.Deserialize(SaveFile);
            SaveFile.Close();
        }

        for (int i = 0; i < ArrayLength; i++)
        {
            DataToFromDisk.AllVehiclesStartPosX[i] = AllVehiclesStartPos[i].x;
            DataToFromDisk.AllVehiclesStartPosY[i] = AllVehiclesStartPos[i].y;
            DataToFromDisk.AllVehiclesStartPosZ[i] = AllVehiclesStartPos[i].z;
        }

        if (File.Exists(Application.persistentDataPath + VehicleListFile))
        {
            FileStream SaveFile = File.OpenWrite(Application.persistentDataPath + VehicleListFile);
            BF.Serialize(SaveFile, DataToFromDisk);
            SaveFile.Close();
        }

        LoadOwnedVehicles();
    }
}
