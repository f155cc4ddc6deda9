/*
 * Opens the pause menu when its own collider is touched, and pauses or resumes the connected task
 * as this button is disabled and re-enabled. Awake hides the second guide hint once help2 is
 * stored as 1. The first pause touch hides the right-hand hint and stores help1. The
 * WentToPauseMenu flag pairs each OnDisable with the next OnEnable, so MenuOpen and the
 * Pause/Resume messages alternate rather than repeat.
 */
using UnityEngine;

// 暂停菜单UI按钮
public class PauseButton6 : MonoBehaviour
{
    public Collider MoreGame;
    
    // 引导UI，一共手两幅，在暂停UI包含手的父物件下
    public GameObject newhelp2;

    public VariableHolder6 VariableHolderScript;
    [HideInInspector] public GameObject ConnectedTask;
    public GameObject PauseMenu;

    // 摄像机虚拟摇杆
    public Camera ControlsCam;

    // 向右黑手
    public GameObject newHelp;

    GameObject ThisObject;
    Collider ThisCollider;
    bool WentToPauseMenu = false;

    void Awake()
    {
        ThisObject = gameObject;
        ThisCollider = ThisObject.GetComponent<Collider>();

        // GetInt defaults to 0, so only a stored 1 hides the hint. The null check allows scenes
        // that have no second hint.
        if (PlayerPrefs.GetInt("help2") == 1)
        {
            if (newhelp2 != null)
            {
                newhelp2.SetActive(false);
            }
        }
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit rayhit;

            if (Physics.Raycast(ray, out rayhit, 10f))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    if (rayhit.collider == ThisCollider)
                    {
                        PauseMenu.SetActive(true);
                        //暂停界面开启后，右手消失
                        if (PlayerPrefs.GetInt("help1", 0) == 0)
                        {
                            newHelp.SetActive(false);
                            PlayerPrefs.SetInt("help1", 1);
                        }

                        // This ad request is sent on every pause touch, not only the first.
                        SDKManager.GetInstance().AdShowRequest_Unity(3, 4002);
                    }
                    else if (rayhit.collider == MoreGame)
                    {
                        SDKManager.GetInstance().MoreGame();
                        Debug.LogError("点击更多游戏");
                    }
                }
            }
        }
    }


    void OnEnable()
    {
        // Resume happens only after a recorded pause, so the first enable at scene start sends
        // nothing.
        if (WentToPauseMenu)
        {
            VariableHolderScript.MenuOpen = false;
            if (ConnectedTask != null)
            {
                ConnectedTask.SendMessage("ResumeOperation");
            }

            WentToPauseMenu = false;
        }
    }

    void OnDisable()
    {
        if (!WentToPauseMenu)
        {
            VariableHolderScript.MenuOpen = true;
            if (ConnectedTask != null)
            {
                // SendMessage calls PauseOperation by name on the task's components. ConnectedTask
                // is hidden in the Inspector and set by code; while it is null, only MenuOpen
                // changes.
                ConnectedTask.SendMessage("PauseOperation");
            }

            WentToPauseMenu = true;
        }
    }
}
