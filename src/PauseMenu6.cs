/*
 * Runs the in-game pause menu. While enabled, it shows the stored money balance and casts a ray
 * from a controls camera for each touch. A touch that begins on a button collider switches
 * submenus, loads a scene or sends an SDKManager ad request. OnEnable opens the Info submenu and
 * records it as the open one, and OpenNewMenu swaps submenus through that shared record. Closing
 * deactivates the whole object so that OnDisable restores the pause button. Awake picks which
 * buttons are shown by checking whether the active scene is named FreeMode, and the balance is
 * kept in PlayerPrefs under Money.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class PauseMenu6 : MonoBehaviour
{
    public GameObject newHelp2;
    public GameObject newHelp3;
    public Camera ControlsCam;
    public GameObject PauseMenuButt;

    GameObject ThisMenu;
    AudioSource AudioSound;

    int TotalMoney;
    public TextMeshPro TotalMoneyTxt;

    /// <summary>
    /// These hold the submenu currently shown and its button highlighter, so OpenNewMenu can hide
    /// the previous pair before it shows the next one.
    /// </summary>
    GameObject AlreadyOpenedMenu;
    GameObject AlreadyHighLightedButt;

    private string CurrentLevel;


    public Collider CloseButtColl;
    public Animation CloseButtAnimation;

    public GameObject SettingsMenu;
    public Collider SettingsMenuButtColl;
    public Animation SettingsMenuButtAnimation;
    public GameObject SettingMenuButtHighLighter;

    public GameObject InfoMenu;
    public Collider InfoMenuButtColl;
    public Animation InfoMenuButtAnimation;
    public GameObject InfoMenuButtHighLighter;

    public GameObject FreeModeButt;
    public Collider FreeModeButtColl;
    public Animation FreeModeAnimation;

    public GameObject RestartTaskButt;
    public Collider RestartTaskButtColl;
    public Animation RestartTaskButtAnimation;

    public GameObject VehiclesMenu;
    public GameObject VehiclesMenuButt;
    public Collider VehiclesMenuButtColl;
    public Animation VehiclesMenuButtAnimation;
    public GameObject VehiclesMenuButtHighLighter;

    public GameObject ModeMenu;
    public GameObject ModeMenuButt;
    public Collider ModeMenuButtColl;
    public Animation ModeMenuButtAnimation;
    public GameObject ModeMenuButtHighLighter;

    /// <summary>
    /// This class never assigns it, and when it is non-null it is hidden whenever a submenu is
    /// switched or the pause menu closes.
    /// </summary>
    [HideInInspector] public GameObject ActiveLevelsMenu;

    public GameObject MainMenuButt;
    public Collider MainMenuButtColl;
    public Animation MainMenuButtAnimation;

    public GameObject ResetVehiclePosButt;

    public Collider FreeMoneyColl;

    /// <summary>
    /// Set only in Awake, this decides which button set Update checks after the shared Settings,
    /// Info and Close buttons.
    /// </summary>
    bool ThisIsFreeMode = false;

    private void Awake()
    {
        // The help2 flag is set to 1 the first time the mode menu opens in free mode, so on later
        // loads both help overlays start hidden.
        if (PlayerPrefs.GetInt("help2") == 1)
        {
            if (newHelp2 != null && newHelp3 != null)
            {
                newHelp2.SetActive(false);
                newHelp3.SetActive(false);
            }
        }

        ThisMenu = gameObject;
        AudioSound = ThisMenu.GetComponent<AudioSource>();

        CurrentLevel = SceneManager.GetActiveScene().name;

        // Free mode hides the free-mode and restart buttons and shows the mode, vehicles,
        // reset-position and main-menu buttons.
        if (CurrentLevel == "FreeMode")
        {
            ThisIsFreeMode = true;

            FreeModeButt.SetActive(false);
            RestartTaskButt.SetActive(false);
            
            ModeMenuButt.SetActive(true);
            VehiclesMenuButt.SetActive(true);
            ResetVehiclePosButt.SetActive(true);
            MainMenuButt.SetActive(true);

            // This moves the second child under the first, so it then follows that child's
            // activation and transform, and the later child indices shift down by one.
            transform.GetChild(1).parent = transform.GetChild(0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The balance is read from PlayerPrefs every frame, so changes written by AddMoney,
        // SubtractMoney or other scripts appear without an explicit refresh.
        TotalMoneyTxt.text = PlayerPrefs.GetInt("Money").ToString();

        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(touch.position);    //from our camera, shooting a ray from the touch we captured
            RaycastHit hit;     //a replica of touchraycast only shooting out of the camera as we touch the screen

            if (Physics.Raycast(ray, out hit, 10))    //shoot the ray and figure out where it is comning in
            {
                // Acting only on TouchPhase.Began makes a held finger press a button once rather
                // than on every frame.
                if (touch.phase == TouchPhase.Began)
                {
                    // Settings, Info and Close are checked before the mode split, so they work in
                    // both free mode and task levels.
                    if (hit.collider == SettingsMenuButtColl)
                    {
                        OpenNewMenu(SettingsMenu, SettingsMenuButtAnimation, SettingMenuButtHighLighter);
                        SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                    }
                    else if (hit.collider == InfoMenuButtColl)
                    {
                        OpenNewMenu(InfoMenu, InfoMenuButtAnimation, InfoMenuButtHighLighter);
                        SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                    }
                    else if (hit.collider == CloseButtColl)
                    {
                        // 成功关闭
                        SDKManager.GetInstance().AdShowRequest_Unity(7, -1);
                        OpenNewMenu(null, CloseButtAnimation, null);
                    }

                    else if (ThisIsFreeMode == true)    // FREE MODE received touch input

                    {
                       
                            if (hit.collider == VehiclesMenuButtColl)
                            {
                                OpenNewMenu(VehiclesMenu, VehiclesMenuButtAnimation, VehiclesMenuButtHighLighter);
                                SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                            }
                            else if (hit.collider == ModeMenuButtColl)
                            {
                                OpenNewMenu(ModeMenu, ModeMenuButtAnimation, ModeMenuButtHighLighter);
                                // On the first opening of the mode menu, this records the help2
                                // flag and replaces the second help overlay with the third.
                                if (PlayerPrefs.GetInt("help2",0) == 0)
                                {
                                    PlayerPrefs.SetInt("help2", 1);
                                    newHelp2.SetActive(false);
                                    newHelp3.SetActive(true);
                                }
                                SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                            }
                            else if (hit.collider == MainMenuButtColl)
                            {
                                LoadingNewLevel(MainMenuButtAnimation, "MainMenu");
                                SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                            }
                            else if (hit.collider == FreeMoneyColl)
                            {
                                SDKManager.GetInstance().videoState = "addMoney";
                                SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
                            }
                        
                    }

                    else if (ThisIsFreeMode == false)
                    {
                        if (hit.collider == RestartTaskButtColl)
                        {
                            // Restart reloads the scene by the name read in Awake, so the level
                            // starts over.
                            LoadingNewLevel(RestartTaskButtAnimation, CurrentLevel);
                            SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                        }
                        else if (hit.collider == FreeModeButtColl)
                        {
                            LoadingNewLevel(FreeModeAnimation, "FreeMode");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays the shared sound and the button animation, then either switches submenus or closes.
    /// With a menu, it hides the previous menu, its highlighter and any levels menu, then records
    /// the new pair and shows it. With null, it hides the current and levels menus and deactivates
    /// this object, which runs OnDisable. It relies on OnEnable having filled AlreadyOpenedMenu
    /// before the first touch.
    /// </summary>
    void OpenNewMenu(GameObject MenuToOpen, Animation AnimationToPlay, GameObject ButtonHighLighter)
    {
        AudioSound.Play();
        AnimationToPlay.Play();

        if (MenuToOpen)
        {
            AlreadyOpenedMenu.SetActive(false);
            AlreadyHighLightedButt.SetActive(false);

            if (ActiveLevelsMenu)
            {
                ActiveLevelsMenu.SetActive(false);
            }

            AlreadyOpenedMenu = MenuToOpen;
            AlreadyHighLightedButt = ButtonHighLighter;

            AlreadyOpenedMenu.SetActive(true);
            AlreadyHighLightedButt.SetActive(true);
        }

        else if (MenuToOpen == null)
        {
            // Both branches below deactivate ThisMenu, and the levels menu is hidden only when one
            // is set.
            AlreadyOpenedMenu.SetActive(false);

            if (ActiveLevelsMenu)
            {
                ActiveLevelsMenu.SetActive(false);
                ThisMenu.SetActive(false);
            }

            else
            {
                ThisMenu.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The animation and sound are started and the scene is loaded in the same call, replacing the
    /// current scene.
    /// </summary>
    void LoadingNewLevel(Animation AnimationToPlay, string LevelToLoad)
    {
        AnimationToPlay.Play();
        AudioSound.Play();

        SceneManager.LoadScene(LevelToLoad);
    }

    /// <summary>
    /// Reads the balance with a 50000 default, applies the change, shows it with n0 grouping and
    /// saves it. For example, 50000 plus 1500 is stored as 51500 and shown as 51,500 under a
    /// comma-grouping culture. SubtractMoney does the same with a minus.
    /// </summary>
    public void AddMoney(int HowMuchToAdd)
    {
        TotalMoney = PlayerPrefs.GetInt("Money", 50000);
        TotalMoney = TotalMoney + HowMuchToAdd;
        TotalMoneyTxt.text = TotalMoney.ToString("n0");
        PlayerPrefs.SetInt("Money", TotalMoney);
    }
    public void SubtractMoney(int HowMuchToSubtract)
    {
        TotalMoney = PlayerPrefs.GetInt("Money", 50000);
        TotalMoney = TotalMoney - HowMuchToSubtract;
        TotalMoneyTxt.text = TotalMoney.ToString("n0");
        PlayerPrefs.SetInt("Money", TotalMoney);

        // An error-level log is written only when the amount is exactly 1500, and other amounts
        // are subtracted without logging.
        if (HowMuchToSubtract == 1500)
        {
            Debug.LogError("DEV:开始任务减少1500金币");
        }
    }

    /// <summary>
    /// Runs each time the pause menu is activated. It flags the pause state in SDKManager, hides
    /// the pause button and opens on the Info submenu.
    /// </summary>
    void OnEnable()
    {
        SDKManager.GetInstance().isPauseShowing = true;
        PauseMenuButt.SetActive(false);
        AlreadyOpenedMenu = InfoMenu;
        AlreadyHighLightedButt = InfoMenuButtHighLighter;
        AlreadyOpenedMenu.SetActive(true);
        AlreadyHighLightedButt.SetActive(true);

        // When no balance is stored, Money is seeded with 50000, the same default that AddMoney
        // and SubtractMoney use.
        if (PlayerPrefs.HasKey("Money"))
        {
            TotalMoney = PlayerPrefs.GetInt("Money", 50000);
        }

        else if (PlayerPrefs.HasKey("Money") == false)
        {
            PlayerPrefs.SetInt("Money", 50000);
            TotalMoney = 50000;
        }

        TotalMoneyTxt.text = TotalMoney.ToString("n0");


        SDKManager.GetInstance().AdShowRequest_Unity(2, 1111);
    }

    /// <summary>
    /// Undoes OnEnable by clearing the pause flag, hiding the open submenu and its highlighter and
    /// bringing back the pause button. AlreadyOpenedMenu keeps its last value until OnEnable resets
    /// it.
    /// </summary>
    private void OnDisable()
    {
        SDKManager.GetInstance().isPauseShowing = false;
        AlreadyOpenedMenu.SetActive(false);
        AlreadyHighLightedButt.SetActive(false);
        PauseMenuButt.SetActive(true);

        SDKManager.GetInstance().AdShowRequest_Unity(1, 1111);
    }
}
