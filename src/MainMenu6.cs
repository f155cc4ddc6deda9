using UnityEngine;
using UnityEngine.SceneManagement;

// Attached to the Buttons empty object in the main menu scene
public class MainMenu6 : MonoBehaviour
{
    // The buttons in the main menu
    public Collider PlayButtColl;
    public Animation PlayButtAnimation;

    public AudioSource AudioSound;
    public GameObject LevelLoadingIndicator;

    // Just some variables for Facebook button
    public Collider FacebookButtColl;
    public Animation FacebookButtAnim;

    // Just some variables for rate button
    public Collider RateButtColl;
    public Animation RateButtAnim;

    public Camera ControlsCam;

    void Awake()
    {
    }

    void Update()
    {
        // Get touch controls if any
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Ray ray = ControlsCam.ScreenPointToRay(touch.position);
            RaycastHit rayhit;

            if (Physics.Raycast(ray, out rayhit, 10f))
            {
                // If touched
                if (touch.phase == TouchPhase.Began)
                {
                    //if it's the play button - loads last level played
                    if (rayhit.collider == PlayButtColl)
                    {
                        // Touches farther than 10 units along the ray from ControlsCam are
                        // ignored, like in the other menus.
                        DoWork();
                    }

                    //if Facebook - plays sound and animation
                    else if (rayhit.collider == FacebookButtColl)
                    {
                        AudioSound.Play();
                        FacebookButtAnim.Play();
                    }

                    //if Rate - plays sound and animation
                    else if (rayhit.collider == RateButtColl)
                    {
                        AudioSound.Play();
                        RateButtAnim.Play();
                    }
                }
            }
        }
    }

    private void DoWork()
    {
        Debug.LogError("开始按钮被点击");

        // 开始游戏时，可以请求开屏和banner
        SDKManager.GetInstance().isStartBanner = true;
        // Both flags are set before the ad request so the request sees them.
        SDKManager.GetInstance().isCanShowSplash = true;
        
        SDKManager.GetInstance().AdShowRequest_Unity(1, 1111);
        // The indicator and sound start at once, and the scene change waits for the button
        // animation to finish.
        LevelLoadingIndicator.SetActive(true);
        AudioSound.Play();
        PlayButtAnimation.Play();
        // PlayButtAnimation needs a default clip, since its length sets the delay.
        Invoke("LoadSavedLevel", PlayButtAnimation.clip.length);
    }
    

    // Loads the last level played - the player presses the Play button
    void LoadSavedLevel()
    {
        // Falls back to build index 31 when no level has been saved yet.
        SceneManager.LoadScene(PlayerPrefs.GetInt("SavedLevel", 31));
    }
}
