/*
 * Drives the level-start panel. Awake publishes the component through the static instance and
 * takes the Play collider and animation from the first child. Update raycasts beginning touches
 * through ControlsCam and routes them to one of three actions: start the level, close the no-money
 * panel, or request an ad through SDKManager. Starting, by AllDone on touch or by FreeAllDone from
 * outside, activates TaskToOpen and deactivates this panel. OnEnable and OnDisable swap the
 * AudioSource clip.
 */
using TMPro;
using UnityEngine;

// 挂在GameStart脚本上
public class LevelStartMenu6 : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, this gives other code a static handle for calls such as FreeAllDone. If
    /// there are several copies, the last one to run Awake replaces the others.
    /// </summary>
    public static LevelStartMenu6 instance;
    // 每个关卡调整脚本上这个变量的状态
    [HideInInspector] public GameObject TaskToOpen;

    // 开始按钮
    Collider PlayButtonColl;
    Animation PlayButtonAnimation;
    
    // 摄像机
    public Camera ControlsCam;
    
    // 声音
    AudioSource ThisSound;
    public AudioClip ButtonSoundClip;
    AudioClip MenuSoundClip;

    // 没钱的提示UI
    public GameObject NoEnoughMoney;
    public Collider NoPayCloseColl;
    
    // 免费开始游戏
    public Collider FreeStartColl;

    // PauseMenu脚本
    PauseMenu6 MoneyScript;

    // Awake 是在 Start 之前调用
    void Awake()
    {
        instance = this;
        // This is the sound source that's on this object
        ThisSound = gameObject.GetComponent<AudioSource>();
        
        // 保存原始音效
        MenuSoundClip = ThisSound.clip;
        
        // The collider on the Play "button"
        PlayButtonColl = transform.GetChild(0).GetComponent<Collider>();
        // Both the collider and the animation come from child index 0, so the Play button must
        // stay the first child.
        PlayButtonAnimation = transform.GetChild(0).GetComponent<Animation>();
    }

    /// <summary>
    /// Find looks for a sibling named PauseMenu under the parent. If it is renamed or this object
    /// is moved, Find returns null and reading gameObject throws.
    /// </summary>
    void Start()
    {
        //金币相关
        MoneyScript = transform.parent.Find("PauseMenu").gameObject.GetComponent<PauseMenu6>();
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
                    // 按下开始
                    if (rayhit.collider == PlayButtonColl)
                    {
                        AllDone();
                    }
                    // UI面板上的关闭按钮
                    else if (rayhit.collider == NoPayCloseColl)
                    {
                        NoEnoughMoney.SetActive(false);
                    }
                    // 点击免费开始按钮
                    else if (rayhit.collider == FreeStartColl)
                    {
                        Debug.LogError("点击免费开始按钮");
                        // The state string is set on SDKManager before the ad request with the
                        // same arguments used by the level-complete reward.
                        SDKManager.GetInstance().videoState = "FreeStart";
                        SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
                    }
                }
            }
        }
    }

    private void AllDone()
    {
        ThisSound.Play();
        PlayButtonAnimation.Play();
        // TaskToOpen is hidden in the Inspector, so code must assign it before Play is pressed, or
        // this line throws.
        TaskToOpen.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Performs the same steps as AllDone, in the same order, plus a log line. It is public so that
    /// callers outside touch handling can start the level.
    /// </summary>
    public void FreeAllDone()
    {
        ThisSound.Play();
        PlayButtonAnimation.Play();
        TaskToOpen.SetActive(true);
        gameObject.SetActive(false);
        Debug.LogError("WD_LOG   免费开始游戏激励");
    }

    // 当被激活时，播放声音并换成按钮音效
    void OnEnable()
    {
        // Play uses the clip that is still set, which is the original menu clip on the first
        // enable. The clip is then swapped so that later Play calls in AllDone use
        // ButtonSoundClip.
        ThisSound.Play();
        ThisSound.clip = ButtonSoundClip;
    }

    // 禁用时，恢复原音效
    void OnDisable()
    {
        // Restoring the clip here means the next OnEnable plays the menu sound again.
        ThisSound.clip = MenuSoundClip;
    }
}
