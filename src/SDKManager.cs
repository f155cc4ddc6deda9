/*
 * Connects the game to the Android activity that runs ads and login, with the channel string in
 * symbol choosing slot IDs and Java method names. Start caches the activity in ao and registers
 * each slot under a numeric ID (1111 banner, 3001 rewarded video, 4001–4004 interstitial or full
 * video, 5001 initSpecAd), and AdShowRequest_Unity asks the activity to show a slot by that ID. Ad
 * events reach the onAd* methods as strings carrying "param":ID and set the flags that Update uses
 * for the banner and OnApplicationFocus uses for the splash. Rewards are paid in onAdComplete
 * according to videoState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;

/// <summary>
/// Kept across scenes; Awake lets the first copy claim the static instance and destroys any later
/// copy.
/// </summary>
public class SDKManager : MonoBehaviour
{
    /// <summary>
    /// Channel key compared by exact string in Start, Update, AdShowRequest_Unity and the
    /// callbacks; a value that Start does not list registers no slots.
    /// </summary>
    public string symbol = "VIVO";
    /// <summary>
    /// Callers set this to "addMoney", "FreeFull", "FreeFull2", "FreeStart" or "Free3000" before a
    /// type 5 request; onAdComplete pays the matching reward and resets it to empty.
    /// </summary>
    public string videoState = "";

    public short shijiaoTimes;
    public short jiayouTimes;
    public short dangweiTimes;
    /// <summary>
    /// Start caches the activity here on Android only; Login, Update's toast and banner calls, the
    /// init helpers and onAdFailed use it, so it stays null in the editor.
    /// </summary>
    AndroidJavaObject ao;
    /// <summary>
    /// Starts at 1 and is static, so it counts across the whole run; OnApplicationFocus requests a
    /// splash each time it turns even.
    /// </summary>
    private static int showSplashTime = 1;

    private string[] adnum_1 = { "渠道一", "渠道二", "渠道三", "渠道四" };
    private string[] adnum_2 = { "合作方一", "合作方二", "合作方三", "合作方四" };
    int count_1 = 0;
    int upDownCount = 0;

    private static SDKManager instance; // 静态实例

    /// <summary>
    /// Gates full-screen ads on 233LY: it becomes true only after the delay started in Start, and
    /// onAdShow sets it back to false until the delay it starts again has passed.
    /// </summary>
    bool isCanShowFullAd = false;
    /// <summary>
    /// After a first Escape press, backButtonTimer counts up to this many seconds, and reaching it
    /// clears backButtonPressed.
    /// </summary>
    public float backButtonCooldown = 2.0f;
    float backButtonTimer;
    bool backButtonPressed;
    /// <summary>
    /// When true, Update keeps banner slot 1111 up, except on 233LY and while isPauseShowing or
    /// isNativeInterstitialAdShowing is true, when it closes the banner instead.
    /// </summary>
    public bool isStartBanner = false;
    public bool isPauseShowing = false;
    /// <summary>
    /// Set when an interstitial or full video is requested and cleared only by onAdClose or
    /// onAdFailed for slots 4001–4004; the banner stays down meanwhile.
    /// </summary>
    bool isNativeInterstitialAdShowing = false;
    /// <summary>
    /// Remembers that showBanner was sent, so Update sends it once instead of every frame.
    /// </summary>
    bool isBannerAdShowing = false;

    public bool isCanShowSplash = false;

    /// <summary>
    /// onAdShow sets this for slots 4001–4004 and 3001, so the focus regained when that ad goes
    /// away is consumed instead of counting toward a splash.
    /// </summary>
    bool isCloseInterstitialOrRewardAd = false;
    public SDKManager()
    {
    }
    //获取实例
    public static SDKManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SDKManager();
        }
        return instance;
    }
    //声明周期方法
    private void Awake()
    {
        // The fixed name lets lookups by name reach this object whatever it was called in the
        // scene.
        gameObject.name = "SDKManager";
        // A copy loaded with a later scene finds instance already set and is destroyed at once, so
        // only the first copy survives DontDestroyOnLoad.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }

    }

    bool isEnter = true;
    private IEnumerator DelayCall(float sec)
    {
        yield return new WaitForSeconds(sec);
        isCanShowFullAd = true;
    }
    void Start()
    {
        // 233LY holds full-screen ads for the first 180 seconds after start; onAdShow restarts the
        // same hold.
        if (symbol == "233LY")
        {
            StartCoroutine(DelayCall(180));
        }

        #region UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            // The activity is read from UnityPlayer's static currentActivity; the class handle is
            // disposed after the block while ao keeps the activity.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                //获取Java类中静态属性currentActivity
                ao = jc.GetStatic<AndroidJavaObject>("currentActivity");

                // The fourth argument is the slot ID later given to the show calls, e.g. 1111 to
                // showBanner and 3001 to showRewardVideo; only this branch passes 2 as the last
                // argument and schedules Login one second later.
                if (symbol == "OPPO")
                {
                    //初始化Banner广告
                    InitializeAdsNew("initBanner", "YOUR_OPPO_BANNER_ID", "13588", 1111, 2);
                    //初始化激励视频广告
                    InitializeAdsNew("initRewardVideo", "YOUR_OPPO_REWARD_VIDEO_ID", "14820", 3001, 2);
                    //初始化原生插屏广告
                    InitializeAdsNew("initNativeInterstitialAd", "NativeStyle4_YOUR_OPPO_NATIVE_ID_1", "14821", 4001, 2);
                    InitializeAdsNew("initNativeInterstitialAd", "NativeStyle4_YOUR_OPPO_NATIVE_ID_2", "14822", 4002, 2);
                    InitializeAdsNew("initNativeInterstitialAd", "NativeStyle4_YOUR_OPPO_NATIVE_ID_3", "14823", 4003, 2);
                    InitializeAdsNew("initNativeInterstitialAd", "NativeStyle4_YOUR_OPPO_NATIVE_ID_4", "14824", 4004, 2);
                    Invoke("Login", 1);
                }
                else if (symbol == "VIVO")
                {
                    //初始化Banner广告
                    InitializeAds("initBanner", "YOUR_VIVO_BANNER_ID", "13721", 1111, -1);
                    //初始化激励视频广告
                    InitializeAds("initRewardVideo", "YOUR_VIVO_REWARD_VIDEO_ID", "jili", 3001, -1);
                    //初始化富媒体广告
                    InitializeAds("initSpecAd", "YOUR_VIVO_SPEC_AD_ID", "13722", 5001, -1);
                    //初始化原生插屏广告
                    InitializeAds("initNativeInterstitialAd", "templet_YOUR_VIVO_NATIVE_ID_1", "14618", 4001, -1);
                    InitializeAds("initNativeInterstitialAd", "templet_YOUR_VIVO_NATIVE_ID_2", "14674", 4002, -1);
                    InitializeAds("initNativeInterstitialAd", "templet_YOUR_VIVO_NATIVE_ID_3", "14675", 4003, -1);
                }
                else if (symbol == "233")
                {
                    //初始化Banner广告
                    InitializeAds("initBanner", "1", "14795", 1111, -1);
                    //初始化激励视频广告
                    InitializeAds("initRewardVideo", "2", "14797", 3001, -1);
                    //初始化视频广告
                    InitializeAds("initFullVideo", "2", "14796", 4001, -1);
                    //初始化插屏广告
                    InitializeAds("initInterstitialAd", "3", "14798", 4002, -1);
                    InitializeAds("initInterstitialAd", "4", "14799", 4003, -1);
                    InitializeAds("initInterstitialAd", "4", "14800", 4004, -1);
                }
                else if (symbol == "233LY")
                {
                    //初始化Banner广告
                    InitializeAds("initBanner", "YOUR_233LY_BANNER_ID", "14818", 1111, -1);
                    //初始化激励视频广告
                    InitializeAds("initRewardVideo", "YOUR_233LY_REWARD_VIDEO_ID", "14815", 3001, -1);
                    //初始化视频广告
                    InitializeAds("initFullVideo", "YOUR_233LY_FULL_VIDEO_ID", "14816", 4001, -1);
                    //初始化插屏广告
                    InitializeAds("initInterstitialAd", "YOUR_233LY_INTERSTITIAL_ID", "14817", 4002, -1);
                }
                else if (symbol == "XIAOMI")
                {
                    //初始化Banner广告
                    InitializeAds("initBanner", "YOUR_XIAOMI_BANNER_ID", "2216", 1111, -1);
                    //初始化原生插屏广告
                    InitializeAds("initNativeInterstitialAd", "NativeStyle4_YOUR_XIAOMI_NATIVE_ID_1", "14663", 4001, -1);
                    InitializeAds("initNativeInterstitialAd", "NativeStyle4_YOUR_XIAOMI_NATIVE_ID_2", "14664", 4002, -1);
                    InitializeAds("initNativeInterstitialAd", "NativeStyle4_YOUR_XIAOMI_NATIVE_ID_3", "14665", 4003, -1);
                    InitializeAds("initRewardVideo", "YOUR_XIAOMI_REWARD_VIDEO_ID", "jili", 3001, -1);
                }
                else if (symbol == "酷跑")
                {
                    //初始化插屏广告
                    InitializeAds("initInterstitialAd", "13931", "13931", 1001, -1);
                    //初始化视频广告
                    InitializeAds("initFullVideo", "13932", "13932", 2001, -1);
                    //初始化Banner广告
                    InitializeAds("initBanner", "13930", "13930", 1111, -1);
                    //初始化激励视频广告
                    InitializeAds("initRewardVideo", "jili", "jili", 3001, -1);
                }
                else if (symbol == "卓易")
                {
                    //初始化插屏广告
                    InitializeAds("initInterstitialAd", "14075", "14075", 1001, -1);
                    //初始化视频广告
                    InitializeAds("initFullVideo", "14076", "14076", 2001, -1);
                    //初始化Banner广告
                    InitializeAds("initBanner", "14074", "14074", 1111, -1);
                    //初始化激励视频广告
                    InitializeAds("initRewardVideo", "jili", "jili", 3001, -1);
                }
                else if (symbol == "够玩")
                {
                    //初始化插屏广告
                    InitializeAds("initInterstitialAd", "14122", "14122", 1001, -1);
                    //初始化视频广告
                    InitializeAds("initFullVideo", "14123", "14123", 2001, -1);
                    //初始化Banner广告
                    InitializeAds("initBanner", "14121", "14121", 1111, -1);
                    //初始化激励视频广告
                    InitializeAds("initRewardVideo", "jili", "jili", 3001, -1);
                }
                else if (symbol == "快盘")
                {
                    //初始化插屏广告
                    InitializeAds("initInterstitialAd", "14371", "14371", 1001, -1);
                    InitializeAds("initInterstitialAd", "14372", "14372", 2001, -1);
                    //初始化Banner广告
                    InitializeAds("initBanner", "14370", "14370", 1111, -1);
                    //初始化激励视频广告
                    InitializeAds("initRewardVideo", "jili", "jili", 3001, -1);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Three seconds after login, the activity is asked to run "verified".
    /// </summary>
    IEnumerator ShowVerifiedInfo()
    {
        yield return new WaitForSeconds(3);
        ao.Call("verified");// 调用java的验证
    }

    public void Login()
    {
        ao.Call("login");
        StartCoroutine(ShowVerifiedInfo());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // These channels pass exit to the activity's onQuitGame; every other value uses the
            // double-press rule below.
            if (symbol == "OPPO" || symbol == "VIVO" || symbol == "XIAOMI" || symbol == "爱奇艺" || symbol == "联想" || symbol == "美图")
            {
                Quit_Unity();
            }
            else
            {
                // A second press inside the cooldown quits. With a 2.0 s cooldown, a press 1.5 s
                // after the first quits, while one at 2.5 s is a new first press because the timer
                // has already cleared the flag.
                if (backButtonPressed)
                {
                    Debug.Log("OTHER第二次点击退出");
                    Application.Quit();
                }
                else
                {
                    Debug.Log("OTHER第一次点击退出");
                    backButtonPressed = true;
                    backButtonTimer = 0;
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaClass jc = new AndroidJavaClass("android.widget.Toast");
                        // Android toasts are shown from the UI thread, hence runOnUiThread.
                        ao.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                        {
                            jc.CallStatic<AndroidJavaObject>("makeText", ao, "再按一次退出", jc.GetStatic<int>("LENGTH_SHORT")).Call("show");
                        }));
                    }
                }
            }
        }

        // The timer advances only while below the cooldown and clamps at it, so it idles once the
        // window closes; since it starts at 0, one empty window also runs right after launch.
        if (backButtonTimer < backButtonCooldown)
        {
            backButtonTimer += Time.deltaTime;
            if (backButtonTimer >= backButtonCooldown)
            {
                backButtonTimer = backButtonCooldown;
                backButtonPressed = false;
            }
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            if (isStartBanner && symbol != "233LY")
            {
                // Show only if nothing covers the screen and showBanner has not been sent already.
                if (!isPauseShowing && !isNativeInterstitialAdShowing && !isBannerAdShowing)
                {
                    isBannerAdShowing = true;
                    ao.Call("showBanner", 1111);
                }
                else
                {
                    // closeBanner is sent on every frame that a pause screen or interstitial is
                    // up; clearing isBannerAdShowing lets the banner be shown again once both
                    // flags drop.
                    if (isPauseShowing || isNativeInterstitialAdShowing)
                    {
                        isBannerAdShowing = false;
                        ao.Call("closeBanner", 1111);
                    }
                }
            }

        }
        //显示区域适配平板
        if (Screen.width == 2560 && Screen.height == 1440)
        {
            // Only an exact 2560×1440 screen gets orthographic size 5.6 and the minimap viewport
            // moved to x = 0.75, reapplied every frame; a camera whose object is not found is
            // skipped.
            if (GameObject.Find("Controls Camera") != null)
            {
                Camera camera = GameObject.Find("Controls Camera").GetComponent<Camera>();
                camera.orthographicSize = 5.6f;
            }
            if (GameObject.Find("MiniMapCamera") != null)
            {
                Camera camera2 = GameObject.Find("MiniMapCamera").GetComponent<Camera>();
                camera2.rect = new Rect(0.75f, camera2.rect.y, camera2.rect.width, camera2.rect.height);
            }
        }
        else
        {
            isEnter = false;
        }
    }
    public void ShowB()
    {
        GetInstance().AdShowRequest_Unity(1, 0);
        Debug.LogError("ShowB");
    }
    /// <summary>
    /// Both branches request type 3 slot 4001; showC only alternates between 0 and 1.
    /// </summary>
    public void JieDuanTaskCom()
    {
        if (showC == 0)
        {
            AdShowRequest_Unity(3, 4001);
            showC++;
        }
        else
        {
            AdShowRequest_Unity(3, 4001);
            showC = 0;
        }
    }

    int showC = 0;

    /// <summary>
    /// Jumps to the channel's more-games page (type 10).
    /// </summary>
    public void MoreGame()
    {
        AdShowRequest_Unity(10);
    }


    /// <summary>
    /// Every fourth call shows an interstitial: calls 1–3 only raise upDownCount, and call 4 resets
    /// it to 0 and requests type 3 slot 4003.
    /// </summary>
    public void UpDown()
    {
        upDownCount++;
        if (upDownCount >= 4)
        {
            upDownCount = 0;
            AdShowRequest_Unity(3, 4003);
        }
    }

    //初始化广告
    private void InitializeAds(string Method, string adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, adId, openId, gravity, limit);
    }

    private void InitializeAdsNew(string Method, string adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, adId, openId, gravity, limit);
    }
    //初始化广告（多个广告位ID）
    private void InitializeAds2(string Method, string[] adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, adId, openId, gravity, limit);
    }

    /// <summary>
    /// Dispatches by Type: 3 is interstitial or full video by ID, 5 rewarded video, 6 the
    /// initSpecAd slot, 7–9 fixed interstitial slots per channel, 10 jump and 11 splash. It fetches
    /// the activity afresh instead of using ao, and for types 6–11 a channel not named in the
    /// branch gets no call.
    /// </summary>
    public void AdShowRequest_Unity(ushort Type, int ID = 0)
    {
        Debug.Log("调用广告了     " + Type + "   " + ID);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                if (currentActivity != null)
                {
                    if (Type == 1)
                    {
                    }
                    else if (Type == 2)
                    {
                    }
                    else if (Type == 3)
                    {
                        // Set for every type 3 request before the channel check, and held until
                        // onAdClose or onAdFailed reports a slot from 4001–4004.
                        isNativeInterstitialAdShowing = true;
                        if (symbol == "233")
                        {
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showInterstitialAd", 4002);
                        }
                        else if (symbol == "233LY")
                        {
                            // Nothing is shown while the 180-second hold runs; once it opens, ID
                            // 4001 plays the full video and any other ID shows interstitial 4002.
                            if (isCanShowFullAd)
                            {
                                if (ID == 4001)
                                {
                                    currentActivity.Call("showFullVideo", ID);
                                }
                                else
                                {
                                    isNativeInterstitialAdShowing = true;
                                    currentActivity.Call("showInterstitialAd", 4002);
                                }
                            }
                        }
                        else
                        {
                            // Other channels pass ID through unchanged, so it must be a native
                            // interstitial slot registered in Start for that channel.
                            currentActivity.Call("showNativeInterstitialAd", ID);
                        }
                    }
                    else if (Type == 4)
                    {
                    }
                    else if (Type == 5)
                    {
                        Debug.Log("执行激励视频：" + ID);
                        // The reward is paid later in onAdComplete, selected by videoState.
                        currentActivity.Call("showRewardVideo", ID);
                    }
                    else if (Type == 6)
                    {
                        if (symbol == "VIVO")
                        {
                            currentActivity.Call("showSpecAd", 5001);

                        }
                    }
                    else if (Type == 7)
                    {
                        if (symbol == "OPPO" || symbol == "VIVO" || symbol == "XIAOMI")
                        {
                            Debug.LogError("原生插屏1");
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showNativeInterstitialAd", 4002);
                        }
                        else if (symbol == "233")
                        {
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showInterstitialAd", 4002);
                        }
                        else if (symbol == "233LY")
                        {
                            if (isCanShowFullAd)
                            {
                                isNativeInterstitialAdShowing = true;
                                currentActivity.Call("showInterstitialAd", 4002);
                            }
                        }
                    }
                    else if (Type == 8)
                    {
                        if (symbol == "OPPO" || symbol == "VIVO" || symbol == "XIAOMI")
                        {
                            Debug.LogError("原生插屏3");
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showNativeInterstitialAd", 4003);
                        }
                        else if (symbol == "233")
                        {
                            Debug.LogError("原生插屏3");
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showInterstitialAd", 4003);
                        }
                        else if (symbol == "233LY")
                        {
                            if (isCanShowFullAd)
                            {
                                isNativeInterstitialAdShowing = true;
                                currentActivity.Call("showInterstitialAd", 4002);
                            }
                        }
                    }
                    else if (Type == 9)
                    {
                        // Slot numbers differ by channel here: one channel gets 4004, two share
                        // 4003, and 233 uses interstitial 4004.
                        if (symbol == "OPPO")
                        {
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showNativeInterstitialAd", 4004);
                        }
                        else if (symbol == "VIVO" || symbol == "XIAOMI")
                        {
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showNativeInterstitialAd", 4003);
                        }
                        else if (symbol == "233")
                        {
                            isNativeInterstitialAdShowing = true;
                            currentActivity.Call("showInterstitialAd", 4004);
                        }
                        else if (symbol == "233LY")
                        {
                            if (isCanShowFullAd)
                            {
                                isNativeInterstitialAdShowing = true;
                                currentActivity.Call("showInterstitialAd", 4002);
                            }
                        }
                    }
                    else if (Type == 10)
                    {
                        if (symbol == "OPPO" || symbol == "VIVO" || symbol == "XIAOMI" || symbol == "233")
                        {
                            currentActivity.Call("jump", 3);
                        }
                    }
                    else if (Type == 11)
                    {
                        if (symbol == "VIVO" || symbol == "233")
                        {
                            currentActivity.Call("showSplashAd");
                        }
                    }
                }
            }
        }
        else
        {
            // Off Android a rewarded video completes at once, so rewards can be exercised in the
            // editor.
            if (Type == 5)
            {
                onAdComplete(null);
            }
        }
    }

    public void Quit_Unity()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                jo.Call("onQuitGame");
            }
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            // Focus that returns after an ad flagged by onAdShow is consumed here and shows no
            // splash.
            if (isCloseInterstitialOrRewardAd)
            {
                isCloseInterstitialOrRewardAd = false;
            }
            else
            {
                // Otherwise each return counts: showSplashTime going 1→2 requests type 11, 2→3
                // does not, and 3→4 does, so every second return shows a splash.
                if (isCanShowSplash)
                {
                    showSplashTime++;
                    if (showSplashTime % 2 == 0)
                    {
                        GetInstance().AdShowRequest_Unity(11, 0);
                    }
                }
            }
        }
    }
    //以下监听广告待定
    public void onAdReady(object obj)
    {
    }
    public void onAdClose(object obj)
    {
        // The event is matched as a substring, not parsed; the trailing comma keeps 40010 from
        // matching 4001, but a param written last before a closing brace is not matched.
        string s = (string)obj;
        if (s.Contains("\"param\":4001,") || s.Contains("\"param\":4002,") || s.Contains("\"param\":4003,") || s.Contains("\"param\":4004,"))
        {
            isNativeInterstitialAdShowing = false;
        }
    }

    public void onAdShow(object obj)
    {
        string s = (string)obj;
        // Interstitial, full video and reward slots mark the next focus regain as that ad going
        // away rather than a return from the background.
        if (s.Contains("\"param\":4001,") || s.Contains("\"param\":4002,") || s.Contains("\"param\":4003,") || s.Contains("\"param\":4004,") || s.Contains("\"param\":3001,"))
        {
            isCloseInterstitialOrRewardAd = true;
        }
        // On 233LY a full-screen ad showing holds the next one for another 180 seconds.
        if (symbol == "233LY" && (s.Contains("\"param\":4001,") || s.Contains("\"param\":4002,") || s.Contains("\"param\":4003,") || s.Contains("\"param\":4004,")))
        {
            // Clearing the flag first means requests made during the new wait show nothing.
            isCanShowFullAd = false;
            StartCoroutine(DelayCall(180));
        }
    }
    public void onAdFailed(object obj)
    {
        string s = (string)obj;
        // A failed interstitial clears the blocking flag just as a close does; a failed reward
        // video (3001) grants nothing and shows a short toast instead.
        if (s.Contains("\"param\":4001,") || s.Contains("\"param\":4002,") || s.Contains("\"param\":4003,") || s.Contains("\"param\":4004,"))
        {
            isNativeInterstitialAdShowing = false;
        }
        else if (s.Contains("\"param\":3001,"))
        {
            AndroidJavaClass jc = new AndroidJavaClass("android.widget.Toast");
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                jc.CallStatic<AndroidJavaObject>("makeText", ao, "广告未准备好，请稍后再试！", jc.GetStatic<int>("LENGTH_SHORT")).Call("show");
            }));
        }
    }
    public void onAdClick(object obj)
    {
        // Clearing the flag makes the next focus regain count toward the splash rule even if this
        // ad's show set it.
        isCloseInterstitialOrRewardAd = false;
    }
    public void onAdComplete(object obj)
    {
        // Each branch resets videoState, so one completion pays once. "addMoney" adds 1000 and
        // "Free3000" adds 20000 to the "Money" PlayerPrefs key, which GetInt reads as 0 when it is
        // missing.
        if (videoState == "addMoney")
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + 1000);
            Debug.Log("加金币1000");
            videoState = "";
        }
        if (videoState == "FreeFull")
        {
            // 调用完整视频播放成功后的回调.
            BuyFuelMenuPump6.instance.FreeADD();
            videoState = "";
        }
        if (videoState == "FreeFull2")
        {
            // 调用完整视频播放成功后的回调.
            BuyFuelMenuCar6.instance.Free2();
            BuyFuelMenuCar6.instance.JiLiSuccess();
            videoState = "";
        }
        if (videoState == "FreeStart")
        {
            // 调用完整视频播放成功后的回调.
            LevelStartMenu6.instance.FreeAllDone();
            videoState = "";
        }
        if (videoState == "Free3000")
        {
            // 调用完整视频播放成功后的回调.
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + 20000);
            videoState = "";
        }
    }
}
