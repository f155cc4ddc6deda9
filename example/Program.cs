// The start: plays the Unity engine's part for the game's first scene on the engine stand-in. It
// builds in code what the main menu scene holds (the ad manager, the consent panel and the menu
// with its Play button), steps frames, accepts the consent, taps Play and prints what the game did.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;

static class Program
{
    static Camera ControlsCam;
    static TiaoKuan ConsentPanel;
    static GameObject LoadingIndicator;
    static Collider PlayButton;

    static void Main()
    {
        string dataPath = Path.Combine(Path.GetTempPath(), "game-example");
        Directory.CreateDirectory(dataPath);
        Host.Reset(dataPath);
        Host.SceneNames.Add("MainMenu");
        // The list order is the build order: MainMenu gets index 0 and Level1 through Level39 get
        // 1 to 39, so a scene's build index equals its level number when the engine turns an index
        // into a name.
        for (int i = 1; i < 40; i++)
        {
            Host.SceneNames.Add("Level" + i);
        }
        Host.SceneBuilders["MainMenu"] = BuildMainMenu;
        Host.OpenScene("MainMenu");
        Host.Step();

        Console.WriteLine("Consent panel shown: " + ConsentPanel.gameObject.activeSelf);
        ConsentPanel.TongYi();
        Console.WriteLine("Consent accepted, stored tongyi = " + PlayerPrefs.GetInt("tongyi"));

        // Projects the Play button to pixels so the touch lands on it: the camera is at the origin
        // with orthographicSize 5, so the button's world point (0, -2, 5) gives viewport (0.5,
        // 0.3), that is half the screen width and 30 percent of its height.
        Vector3 screen = ControlsCam.WorldToScreenPoint(PlayButton.transform.position);
        Host.SetTouches(new Touch { fingerId = 0, position = screen, phase = TouchPhase.Began });
        Host.Step();
        Console.WriteLine("Tapped Play: loading indicator shown: " + LoadingIndicator.activeSelf
            + ", banner and splash allowed: " + SDKManager.GetInstance().isStartBanner + ", " + SDKManager.GetInstance().isCanShowSplash);

        int frames = 0;
        // Steps until the active scene changes, at most 100 frames, so a load that never comes
        // ends the loop instead of hanging; the post-increment lets exactly 100 steps run.
        while (SceneManager.GetActiveScene().name == "MainMenu" && frames++ < 100)
        {
            Host.Step();
        }
        Scene scene = SceneManager.GetActiveScene();
        Console.WriteLine("Loaded saved level: build index " + scene.buildIndex + " (" + scene.name + ")");
    }

    static void BuildMainMenu()
    {
        // The root starts inactive so nothing under it wakes while components are added and wired;
        // it is switched on only at the end of the method.
        GameObject scene = new GameObject("MainMenuScene");
        scene.SetActive(false);

        GameObject cam = Child("Controls Camera", scene, Vector3.zero);
        ControlsCam = cam.AddComponent<Camera>();
        // SDKManager is a root of its own, outside the scene root, and is activated before the
        // scene root, so it wakes before the menu and the consent panel.
        GameObject sdk = new GameObject("SDKManager");
        sdk.SetActive(false);
        sdk.AddComponent<SDKManager>();
        ConsentPanel = Child("TiaoKuan", scene, new Vector3(0, 0, 8)).AddComponent<TiaoKuan>();

        GameObject buttons = Child("Buttons", scene, Vector3.zero);
        MainMenu6 menu = buttons.AddComponent<MainMenu6>();
        menu.ControlsCam = ControlsCam;
        menu.AudioSound = buttons.AddComponent<AudioSource>();
        GameObject play = Child("Play", buttons, new Vector3(0, -2, 5));
        PlayButton = menu.PlayButtColl = play.AddComponent<Collider>();
        menu.PlayButtAnimation = play.AddComponent<Animation>();
        menu.PlayButtAnimation.clip = new AnimationClip(0.5f);
        LoadingIndicator = menu.LevelLoadingIndicator = Child("Loading", buttons, Vector3.zero);
        // Hidden at build time so the activeSelf printed after the tap shows whether the menu
        // turned it on.
        LoadingIndicator.SetActive(false);

        sdk.SetActive(true);
        scene.SetActive(true);
    }

    static GameObject Child(string name, GameObject parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.position = position;
        return go;
    }
}
