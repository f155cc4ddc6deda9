/*
 * Runs the level-complete panel. On enable it marks the current scene as finished in PlayerPrefs
 * and sets SavedLevel to 31. Each frame it raycasts new touches through ControlsCam: Continue
 * saves, plays feedback and loads scene 31, while the reward collider sends an ad request to
 * SDKManager and hides itself. UpdateTaskEarnings adds to the stored money total, which Update
 * also redisplays every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// 挂在LevelComplete脚本上，关卡完成后关联一些游戏物体
public class LevelCompMenu6 : MonoBehaviour
{
    public int LevelMoneyEarned;
    public TextMeshPro LevelMoneyEarnedText;
    public GameObject AICars;
    public Camera ControlsCam;

    AudioSource AudioSound;
    public AudioClip ButtonSoundClip;
    AudioClip MenuSoundClip;

    public Collider ContinueButtColl;
    public Animation ContinueButtAnimation;

    // 新加UI
    public Collider Free3000Coll;
    public TextMeshPro TotalMoneyText;

    void Awake()
    {
        AudioSound = gameObject.GetComponent<AudioSource>();

        // The starting clip is kept so that OnDisable can put it back on the AudioSource.
        MenuSoundClip = AudioSound.clip;
    }

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit rayhit;

            // Only colliders within 10 units count, and the phase check limits actions to the
            // frame a touch starts, so a held finger triggers a button once.
            if (Physics.Raycast(ray, out rayhit, 10f))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    // 点击Continue
                    if (rayhit.collider == ContinueButtColl)
                    {
                        LoadingNew(ContinueButtAnimation, 31);
                        // Invoke finds ResetFree3000Coll by its name string, so renaming the
                        // method breaks this call without any compile error.
                        Invoke("ResetFree3000Coll", 1f);
                    }
                    // 点击双倍金币
                    else if (rayhit.collider == Free3000Coll)
                    {
                        // The state string is written to SDKManager before the ad request. The
                        // collider is then hidden so that a second touch cannot send another
                        // request.
                        SDKManager.GetInstance().videoState = "Free3000";
                        SDKManager.GetInstance().AdShowRequest_Unity(5, 3001);
                        Free3000Coll.gameObject.SetActive(false);
                    }
                }
            }
        }

        // This is refreshed every frame so the label follows the stored total. With the n0 format,
        // 12345 shows as 12,345; the group separator depends on the current culture.
        TotalMoneyText.text = PlayerPrefs.GetInt("Money", 0).ToString("n0");
    }

    public void ResetFree3000Coll()
    {
        Free3000Coll.gameObject.SetActive(true);
    }

    /// <summary>
    ///  载入关卡
    /// </summary>
    /// <param name="animation"></param>
    /// <param name="LevelToLoad"></param>
    void LoadingNew(Animation animation, int LevelToLoad)
    {
        // Prefs are flushed before the scene changes, so the flags written in OnEnable and any
        // money added are on disk.
        PlayerPrefs.Save();
        AudioSound.Play();
        animation.Play();
        SceneManager.LoadScene(LevelToLoad);
    }

    // 激活状态下
    void OnEnable()
    {
        AudioSound.Play();
        // The scene-name key gets 99 and its DoneOnce key gets 1. MainMenu6 reads SavedLevel as
        // the build index to load.
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name, 99);
        PlayerPrefs.SetInt("SavedLevel", 31);
        PlayerPrefs.SetInt(SceneManager.GetActiveScene().name + "DoneOnce", 1);
        PlayerPrefs.Save();
    }

    // 禁用状态下
    void OnDisable()
    {
        AudioSound.clip = MenuSoundClip;
    }

    public void UpdateTaskEarnings(int MoneyEarned)
    {
        LevelMoneyEarnedText.text = "+ " + LevelMoneyEarned.ToString("n0");

        // The read defaults to 0, so on an empty store a reward of 500 saves 500, and a stored
        // 1000 plus 250 saves 1250. The value is set here but flushed only by a later
        // PlayerPrefs.Save.
        int SavedMoney = PlayerPrefs.GetInt("Money", 0);
        SavedMoney = SavedMoney + MoneyEarned;
        PlayerPrefs.SetInt("Money", SavedMoney);

        TotalMoneyText.text = SavedMoney.ToString("n0");
    }
}
