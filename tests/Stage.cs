// The tests' scene-building helpers: each test starts from a fresh engine and builds in code the few
// objects its scene would hold, under one root that stays inactive until Load, as a scene loads.
using System;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Stage : IDisposable
{
    readonly string DataPath;
    protected readonly GameObject Root;
    protected readonly Camera ControlsCam;

    protected Stage()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Host.Reset(DataPath);
        Root = new GameObject("Scene");
        Root.SetActive(false);
        ControlsCam = Add<Camera>("Controls Camera");
    }

    public void Dispose()
    {
        Directory.Delete(DataPath, true);
    }

    /// <summary>
    /// Names the scenes in build order, then "Level" scenes up to build index 39, and makes the
    /// first one active.
    /// </summary>
    protected static void Scenes(params string[] names)
    {
        Host.SceneNames.AddRange(names);
        while (Host.SceneNames.Count < 40)
        {
            Host.SceneNames.Add("Level" + Host.SceneNames.Count);
        }
        Host.OpenScene(names[0]);
    }

    protected GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = (parent ?? Root).transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    protected T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new()
    {
        return Obj(name, parent, x, y, z).AddComponent<T>();
    }

    protected GameObject Off(string name, GameObject parent = null)
    {
        GameObject go = Obj(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>A button on the controls camera's screen: a collider 5 units in front of it.</summary>
    protected Collider Button(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        return Add<Collider>(name, parent, x, y, 5);
    }

    protected static AudioSource Sound(GameObject go, float clipLength = 1)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(clipLength);
        return source;
    }

    protected static Animation Anim(GameObject go, float clipLength = 0.5f)
    {
        Animation anim = go.AddComponent<Animation>();
        anim.clip = new AnimationClip(clipLength);
        return anim;
    }

    /// <summary>The ad manager, woken first as in the main menu scene.</summary>
    protected static SDKManager Sdk(string symbol = "VIVO")
    {
        GameObject go = new GameObject("SDKManager");
        go.SetActive(false);
        SDKManager sdk = go.AddComponent<SDKManager>();
        sdk.symbol = symbol;
        go.SetActive(true);
        return sdk;
    }

    /// <summary>Activates the root: the scene's objects wake, then the next frame starts them.</summary>
    protected void Load()
    {
        Root.SetActive(true);
    }

    protected Touch TouchOn(Component target, TouchPhase phase, int finger = 0, float dx = 0, float dy = 0)
    {
        return TouchAt(ControlsCam.WorldToScreenPoint(target.transform.position), phase, finger, dx, dy);
    }

    protected static Touch TouchAt(Vector2 screen, TouchPhase phase, int finger = 0, float dx = 0, float dy = 0)
    {
        return new Touch { fingerId = finger, position = screen, deltaPosition = new Vector2(dx, dy), phase = phase };
    }

    /// <summary>Touches for one frame, then that frame.</summary>
    protected static void Frame(params Touch[] touches)
    {
        Host.SetTouches(touches);
        Host.Step();
    }

    /// <summary>A touch that begins on the target's collider, seen through the controls camera.</summary>
    protected void Tap(Component target, int finger = 0)
    {
        Frame(TouchOn(target, TouchPhase.Began, finger));
    }

    protected void Release(Component target, int finger = 0)
    {
        Frame(TouchOn(target, TouchPhase.Ended, finger));
    }

    protected static void Seconds(float seconds)
    {
        Host.Step((int)Math.Round(seconds / Host.DeltaTime));
    }

    VariableHolder6 holder;
    MainCamera6 mainCam;

    /// <summary>The shared touch flags of the scene.</summary>
    protected VariableHolder6 Holder
    {
        get { return holder ??= Add<VariableHolder6>("VariableHolder"); }
    }

    /// <summary>The orbit camera that follows the vehicle or crane in use.</summary>
    protected MainCamera6 MainCam
    {
        get
        {
            if (mainCam == null)
            {
                mainCam = Add<MainCamera6>("Main Camera", null, 0, 5, -40);
                mainCam.VariableHolderScript = Holder;
                mainCam.ControlsCam = ControlsCam;
            }
            return mainCam;
        }
    }

    /// <summary>
    /// A crane control bar on the controls camera's screen, named like "VertBR" (shape, then
    /// corner); its renderer gives its size (4 long), and child 0 is the 1 x 1 thumb with a collider.
    /// </summary>
    protected Transform Bar(string name)
    {
        GameObject bar = Obj(name, null, 0, 0, 5);
        bar.AddComponent<Renderer>();
        bar.transform.localScale = name.StartsWith("Hori") ? new Vector3(4, 1, 1) : name.StartsWith("Vert") ? new Vector3(1, 4, 1) : new Vector3(4, 4, 1);
        GameObject thumb = Obj("Thumb", bar);
        thumb.transform.localScale = new Vector3(1 / bar.transform.localScale.x, 1 / bar.transform.localScale.y, 1);
        thumb.AddComponent<Collider>();
        return bar.transform;
    }

    /// <summary>Puts a finger on the bar's thumb and drags it by (dx, dy) world units in 4 frames; the finger stays down.</summary>
    protected void DragThumb(Transform bar, float dx, float dy, int finger = 0)
    {
        Transform thumb = bar.GetChild(0);
        Vector3 start = thumb.position;
        Tap(thumb, finger);
        for (int k = 1; k <= 4; k++)
        {
            Vector3 p = start + new Vector3(dx, dy, 0) * (k / 4f);
            Frame(TouchAt(ControlsCam.WorldToScreenPoint(p), TouchPhase.Moved, finger));
        }
    }

    // ---- The level's menus under "UI": pause, settings, level and task menus, fuel menus ----

    GameObject ui;
    protected PauseButton6 PauseButton;
    protected PauseMenu6 PauseMenu;
    protected SettingsMenu6 Settings;
    protected LevelStartMenu6 LevelStart;
    protected TaskCompMenu6 TaskComp;
    protected LevelCompMenu6 LevelComp;
    protected TaskStartMenu6 TaskStart;
    protected CamScreenFade6 Fade;

    protected GameObject UI
    {
        get { return ui ??= Obj("UI"); }
    }

    static GameObject Tick(Component button)
    {
        GameObject tick = new GameObject("Tick");
        tick.transform.parent = button.transform;
        tick.SetActive(false);
        return tick;
    }

    /// <summary>The pause button and the pause menu with its submenus, settings among them.</summary>
    protected void Menus()
    {
        PauseButton = Button("PauseButton", UI, 8, 4.4f).gameObject.AddComponent<PauseButton6>();
        PauseButton.VariableHolderScript = Holder;
        PauseButton.ControlsCam = ControlsCam;
        PauseButton.MoreGame = Button("MoreGame", UI, 8, 1);
        PauseButton.newHelp = Obj("Help1", UI);
        GameObject pm = Off("PauseMenu", UI);
        PauseButton.PauseMenu = pm;
        PauseMenu = pm.AddComponent<PauseMenu6>();
        Sound(pm);
        Obj("Panel", pm);
        Obj("FreeModePanel", pm);
        PauseMenu.ControlsCam = ControlsCam;
        PauseMenu.PauseMenuButt = PauseButton.gameObject;
        PauseMenu.TotalMoneyTxt = Add<TMPro.TextMeshPro>("Money", pm);
        PauseMenu.newHelp2 = Obj("Help2", pm);
        PauseMenu.newHelp3 = Off("Help3", pm);
        PauseMenu.CloseButtColl = Button("Close", pm, 6, 4);
        PauseMenu.CloseButtAnimation = Anim(PauseMenu.CloseButtColl.gameObject);
        PauseMenu.SettingsMenu = Off("SettingsMenu", pm);
        PauseMenu.SettingsMenuButtColl = Button("Settings", pm, -6, 3);
        PauseMenu.SettingsMenuButtAnimation = Anim(PauseMenu.SettingsMenuButtColl.gameObject);
        PauseMenu.SettingMenuButtHighLighter = Tick(PauseMenu.SettingsMenuButtColl);
        PauseMenu.InfoMenu = Off("InfoMenu", pm);
        PauseMenu.InfoMenuButtColl = Button("Info", pm, -4, 3);
        PauseMenu.InfoMenuButtAnimation = Anim(PauseMenu.InfoMenuButtColl.gameObject);
        PauseMenu.InfoMenuButtHighLighter = Tick(PauseMenu.InfoMenuButtColl);
        PauseMenu.FreeModeButtColl = Button("FreeMode", pm, -2, 3);
        PauseMenu.FreeModeButt = PauseMenu.FreeModeButtColl.gameObject;
        PauseMenu.FreeModeAnimation = Anim(PauseMenu.FreeModeButt);
        PauseMenu.RestartTaskButtColl = Button("Restart", pm, 0, 3);
        PauseMenu.RestartTaskButt = PauseMenu.RestartTaskButtColl.gameObject;
        PauseMenu.RestartTaskButtAnimation = Anim(PauseMenu.RestartTaskButt);
        PauseMenu.VehiclesMenu = Off("VehiclesMenu", pm);
        PauseMenu.VehiclesMenuButtColl = Button("Vehicles", pm, 2, 3);
        PauseMenu.VehiclesMenuButt = PauseMenu.VehiclesMenuButtColl.gameObject;
        PauseMenu.VehiclesMenuButtAnimation = Anim(PauseMenu.VehiclesMenuButt);
        PauseMenu.VehiclesMenuButtHighLighter = Tick(PauseMenu.VehiclesMenuButtColl);
        PauseMenu.ModeMenu = Off("ModeMenu", pm);
        PauseMenu.ModeMenuButtColl = Button("Modes", pm, 4, 3);
        PauseMenu.ModeMenuButt = PauseMenu.ModeMenuButtColl.gameObject;
        PauseMenu.ModeMenuButtAnimation = Anim(PauseMenu.ModeMenuButt);
        PauseMenu.ModeMenuButtHighLighter = Tick(PauseMenu.ModeMenuButtColl);
        PauseMenu.MainMenuButtColl = Button("MainMenu", pm, 6, 3);
        PauseMenu.MainMenuButt = PauseMenu.MainMenuButtColl.gameObject;
        PauseMenu.MainMenuButtAnimation = Anim(PauseMenu.MainMenuButt);
        PauseMenu.ResetVehiclePosButt = Button("ResetVehicle", pm, -6, -4).gameObject;
        PauseMenu.FreeMoneyColl = Button("FreeMoney", pm, 0, -4);
        foreach (GameObject freeModeOnly in new[] { PauseMenu.VehiclesMenuButt, PauseMenu.ModeMenuButt, PauseMenu.MainMenuButt, PauseMenu.ResetVehiclePosButt })
        {
            freeModeOnly.SetActive(false);
        }

        GameObject settings = PauseMenu.SettingsMenu;
        Settings = settings.AddComponent<SettingsMenu6>();
        Sound(settings);
        Settings.ButtonSoundClip = new AudioClip(0.2f);
        Settings.PauseMenu = pm;
        Settings.ControlsCam = ControlsCam;
        Settings.AllColliders = new Collider[11];
        for (int i = 0; i < 11; i++)
        {
            Settings.AllColliders[i] = Button("Setting" + i, settings, -7.5f + 1.5f * i, 0);
            Tick(Settings.AllColliders[i]);
        }
    }

    /// <summary>The level start, task start, task complete and level complete menus, and the screen fade.</summary>
    protected void LevelMenus()
    {
        if (PauseMenu == null)
        {
            Menus();
        }
        GameObject start = Off("LevelStartMenu", UI);
        Sound(start);
        Button("Play", start, 0, -1).gameObject.AddComponent<Animation>().clip = new AnimationClip(0.3f);
        LevelStart = start.AddComponent<LevelStartMenu6>();
        LevelStart.ControlsCam = ControlsCam;
        LevelStart.NoEnoughMoney = Off("NoMoney", start);
        LevelStart.NoPayCloseColl = Button("NoMoneyClose", LevelStart.NoEnoughMoney, 0, -3);
        LevelStart.FreeStartColl = Button("FreeStart", start, 2, -1);

        GameObject taskStart = Off("TaskStartMenu", UI);
        Sound(taskStart);
        Obj("TaskInfo", taskStart);
        Anim(Button("TaskStartClose", taskStart, 3, 2).gameObject, 0.3f);
        TaskStart = taskStart.AddComponent<TaskStartMenu6>();
        TaskStart.ControlsCam = ControlsCam;
        TaskStart.PauseMenuTaskInfoHolder = Obj("TaskInfoHolder", PauseMenu.gameObject).transform;

        TaskComp = Off("TaskCompMenu", UI).AddComponent<TaskCompMenu6>();
        TaskComp.TaskMoneyEarnedText = Add<TMPro.TextMeshPro>("TaskMoney", TaskComp.gameObject);

        GameObject levelComp = Off("LevelCompMenu", UI);
        Sound(levelComp);
        LevelComp = levelComp.AddComponent<LevelCompMenu6>();
        LevelComp.ControlsCam = ControlsCam;
        LevelComp.LevelMoneyEarnedText = Add<TMPro.TextMeshPro>("LevelMoney", levelComp);
        LevelComp.TotalMoneyText = Add<TMPro.TextMeshPro>("TotalMoney", levelComp);
        LevelComp.ContinueButtColl = Button("Continue", levelComp, 0, -2);
        LevelComp.ContinueButtAnimation = Anim(LevelComp.ContinueButtColl.gameObject);
        LevelComp.Free3000Coll = Button("Free3000", levelComp, 2, -2);

        GameObject fade = Off("CamScreenFade", UI);
        Fade = fade.AddComponent<CamScreenFade6>();
        Fade.ThisRenderer = fade.AddComponent<Renderer>();
    }

    /// <summary>
    /// The level's game manager: TaskOrganizer6 with its tasks, and the day and night controller
    /// beside it, over an empty world.
    /// </summary>
    protected TaskOrganizer6 Organizer(params GameObject[] tasks)
    {
        if (LevelStart == null)
        {
            LevelMenus();
        }
        GameObject gm = Obj("GameManager");
        DayNight(gm);
        TaskOrganizer6 org = gm.AddComponent<TaskOrganizer6>();
        org.LevelStartMenu = LevelStart.gameObject;
        org.LevelStartMenuScript = LevelStart;
        org.AllTasks = tasks;
        org.SettingsMenuScript = Settings;
        org.NormalObjects = new Transform[0];
        org.NormalObjectsParents = new Transform[0];
        org.EnabDisabObjects = new GameObject[0];
        return org;
    }

    /// <summary>
    /// Joins a level task to the level's shared objects as the scene does: each of its public fields
    /// named like one of them (menus, pause button, cameras, organizer, task points) is set.
    /// </summary>
    protected T Link<T>(T task, TaskOrganizer6 org, GameObject nextPoint) where T : MonoBehaviour
    {
        var links = new System.Collections.Generic.Dictionary<string, object>
        {
            ["ControlsCam"] = ControlsCam, ["ThisTaskPoint"] = task.gameObject, ["NextTaskPoint"] = nextPoint,
            ["CamScreenFade"] = Fade.gameObject, ["TaskCompMenu"] = TaskComp.gameObject, ["TaskCompMenuScript"] = TaskComp,
            ["LevelCompMenu"] = LevelComp.gameObject, ["LevelCompMenuScript"] = LevelComp, ["ObjectsSaveLoad"] = org,
            ["MainCamScript"] = MainCam, ["SettingsMenuScript"] = Settings, ["PauseButtScript"] = PauseButton,
            ["TaskStartMenu"] = TaskStart.gameObject, ["VariableHolderScript"] = Holder,
            ["XtraObjsToEnable"] = new GameObject[0], ["XtraObjsToDisable"] = new GameObject[0],
        };
        foreach (System.Reflection.FieldInfo field in typeof(T).GetFields())
        {
            if (links.TryGetValue(field.Name, out object link))
            {
                field.SetValue(task, link);
            }
        }
        return task;
    }

    /// <summary>The level loads, and Play on its start menu opens the first task.</summary>
    protected void PlayLevel()
    {
        Load();
        Host.Step();
        Tap(LevelStart.transform.GetChild(0));
        Host.Step();
    }

    /// <summary>Day and night on the given object, with a sun, city lights and empty traffic, trees and clouds.</summary>
    protected DayNightController6 DayNight(GameObject on)
    {
        DayNightController6 dn = on.AddComponent<DayNightController6>();
        dn.sun = Add<Light>("Sun", null, 0, 100, 0);
        dn.AllAICarRoutesObject = Obj("AICarRoutes").transform;
        dn.AllCityLightsObject = Off("CityLights");
        dn.AllTreesObject = Obj("Trees").transform;
        dn.CloudsScript = Add<Clouds6>("Clouds");
        dn.CloudsScript.MainCameraT = MainCam.transform;
        return dn;
    }

    // ---- Vehicles: the scene's shared driving controls, minimap, fuel and options UI, and the vehicles ----

    GameObject pedals;
    protected Collider GasPedal, BrakePedal, GearLever, Horn;
    protected GameObject[] Steering;
    protected MiniMap6 MiniMap;
    protected GameObject FuelSymbol;
    protected GameObject[] FuelBars;
    protected BuyFuelMenuCar6 FuelMenuCar;
    protected BuyFuelPumpButt6 PumpButton;
    protected BuyFuelMenuPump6 FuelMenuPump;
    protected GameObject OptionsButton, OptionsMenu, InteriorCamButtons;
    protected Collider HeadLightsButton, BeaconButton, SwitchCamButton, LookLeftButton, LookRightButton;

    void DrivingControls()
    {
        pedals = Off("Pedals", UI);
        GasPedal = Button("Gas", pedals, 7.5f, -3.5f);
        BrakePedal = Button("Brake", pedals, 5.5f, -3.5f);
        GearLever = Button("GearLever", pedals, 3.5f, -3.5f);
        Horn = Button("Horn", pedals, 7.5f, -1);
        Sound(Horn.gameObject);
        Obj("GearFwd", pedals, 3.5f, -3.5f, 5);
        Obj("GearRev", pedals, 3.5f, -4.5f, 5);

        Steering = new[] { Off("SteerWheel", UI), Off("SteerButtons", UI), Off("Tilt", UI), Off("Slider", UI) };
        SteerWheel6 wheel = Steering[0].AddComponent<SteerWheel6>();
        wheel.ControlsCam = ControlsCam;
        wheel.VariableHolderScript = Holder;
        wheel.SteerWheelColl = Button("Wheel", Steering[0], -6, -3);
        wheel.SteerWheel = wheel.SteerWheelColl.transform;
        wheel.SteerWheel.localScale = new Vector3(2, 2, 1);
        SteerButtons6 buttons = Steering[1].AddComponent<SteerButtons6>();
        buttons.ControlsCam = ControlsCam;
        buttons.VariableHolderScript = Holder;
        buttons.LeftButtonColl = Button("Left", Steering[1], -7.5f, -3.5f);
        buttons.LeftButton = buttons.LeftButtonColl.transform;
        buttons.RightButtonColl = Button("Right", Steering[1], -5.5f, -3.5f);
        buttons.RightButton = buttons.RightButtonColl.transform;
        Steering[2].AddComponent<TiltControl6>();
        TwoWayJoystick6 slider = Steering[3].AddComponent<TwoWayJoystick6>();
        slider.ControlsCam = ControlsCam;
        slider.VariableHolderScript = Holder;
        slider.Bar = Obj("SliderBar", Steering[3], -6, -3.5f, 5).transform;
        slider.Bar.localScale = new Vector3(4, 1, 1);
        slider.BarRenderer = slider.Bar.gameObject.AddComponent<Renderer>();
        slider.ThumbColl = Button("SliderThumb", slider.Bar.gameObject, 0, 0);
        slider.Thumb = slider.ThumbColl.transform;
        slider.Thumb.localPosition = Vector3.zero;
        slider.Thumb.localScale = new Vector3(0.25f, 1, 1);

        GameObject map = Off("MiniMap", UI);
        MiniMap = map.AddComponent<MiniMap6>();
        MiniMap.ControlsCam = ControlsCam;
        MiniMap.MiniCam = Add<Camera>("MiniMapCamera", map, 0, 100, 0);
        MiniMap.InCarItemsObj = Obj("InCarItems").transform;
        GameObject icons = Obj("Icons", MiniMap.InCarItemsObj.gameObject);
        MiniMap.TargetIconsObj = Obj("Targets").transform;
        for (int i = 0; i < 2; i++)
        {
            Obj("Arrow", Obj("Icon" + i, icons));
            Target("Target" + i, 10 * i, 100).parent = MiniMap.TargetIconsObj;
        }

        FuelSymbol = Off("FuelSymbol", UI);
        FuelBars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            FuelBars[i] = Obj("FuelBar" + i, FuelSymbol);
        }
        FuelBars[0].AddComponent<Animator>();
        GameObject carMenu = Off("BuyFuelMenuCar", UI);
        FuelMenuCar = carMenu.AddComponent<BuyFuelMenuCar6>();
        FuelMenuCar.ControlsCam = ControlsCam;
        FuelMenuCar.RefillCostTxt = Add<TMPro.TextMeshPro>("Cost", carMenu);
        FuelMenuCar.BuyButtonColl = Button("Buy", carMenu, -1.5f, -1);
        FuelMenuCar.BuyButtAnimation = Anim(FuelMenuCar.BuyButtonColl.gameObject, 0.2f);
        FuelMenuCar.FreeFull = Button("Free", carMenu, 1.5f, -1);
        GameObject pumpMenu = Off("BuyFuelMenuPump", UI);
        FuelMenuPump = pumpMenu.AddComponent<BuyFuelMenuPump6>();
        FuelMenuPump.ControlsCam = ControlsCam;
        FuelMenuPump.RefillCostTxt = Add<TMPro.TextMeshPro>("Cost", pumpMenu);
        FuelMenuPump.BuyButtonColl = Button("Buy", pumpMenu, -1.5f, -1);
        FuelMenuPump.BuyButtAnimation = Anim(FuelMenuPump.BuyButtonColl.gameObject, 0.2f);
        FuelMenuPump.CloseButtonColl = Button("Close", pumpMenu, 1.5f, -1);
        FuelMenuPump.CloseButtAnimation = Anim(FuelMenuPump.CloseButtonColl.gameObject, 0.2f);
        FuelMenuPump.FreeFullColl = Button("Free", pumpMenu, 0, -2.5f);
        GameObject pump = Off("BuyFuelPumpButt", UI);
        PumpButton = pump.AddComponent<BuyFuelPumpButt6>();
        PumpButton.ControlsCam = ControlsCam;
        PumpButton.BuyFuelMenuPump = pumpMenu;
        PumpButton.BuyFuelMenuPumpScript = FuelMenuPump;
        PumpButton.ThisButtColl = Button("Pump", pump, 0, -2);
        PumpButton.ThisButtAnimation = Anim(PumpButton.ThisButtColl.gameObject, 0.2f);

        OptionsButton = Button("OptionsButton", UI, -8, 4.4f).gameObject;
        OptionsButton.SetActive(false);
        Sound(OptionsButton);
        OptionsMenu = Off("OptionsMenu", UI);
        HeadLightsButton = Button("HeadLights", OptionsMenu, -6.5f, 4.4f);
        BeaconButton = Button("Beacon", OptionsMenu, -5.5f, 4.4f);
        SwitchCamButton = Button("SwitchCam", OptionsMenu, -4.5f, 4.4f);
        InteriorCamButtons = Off("InteriorCamButtons", UI);
        LookLeftButton = Button("LookLeft", InteriorCamButtons, -8, 1);
        LookRightButton = Button("LookRight", InteriorCamButtons, -6, 1);
    }

    /// <summary>A minimap target: an object the minimap can point at, 50 units into the world.</summary>
    protected Transform Target(string name, float x = 0, float z = 0)
    {
        if (pedals == null)
        {
            DrivingControls();
        }
        MiniMapTarget6 target = Add<MiniMapTarget6>(name, null, x, 0, 50 + z);
        target.MiniMapScript = MiniMap;
        return target.transform;
    }

    /// <summary>
    /// A player vehicle 50 units into the world, joined to the scene's controls as a level holds
    /// it: children 0 body, 1 wheels (the wheel colliders, the first two steering with tags "30"
    /// and "1"), 2 lights (head, brake, reverse, beacon), 3 cabin, 4 fake cabin.
    /// </summary>
    protected PlayerCar6 Vehicle(string name = "Truck", float x = 0)
    {
        if (pedals == null)
        {
            DrivingControls();
        }
        GameObject v = Obj(name, null, x, 0, 50);
        Obj("Body", v);
        GameObject wheels = Obj("Wheels", v);
        GameObject lights = Obj("Lights", v);
        foreach (string light in new[] { "HeadLights", "BrakeLights", "RevLights", "Beacon" })
        {
            Off(light, lights);
        }
        GameObject cabin = Off("Cabin", v);
        InCarCamera6 inCar = cabin.AddComponent<InCarCamera6>();
        inCar.MoveLeftButtColl = LookLeftButton;
        inCar.MoveRightButtColl = LookRightButton;
        Obj("InCarCam", cabin);
        Obj("SteeringLights", Obj("CabinSteerWheel", cabin));
        Obj("SpeedNeedle", cabin);
        Obj("RevNeedle", cabin);
        Obj("Dashboard", cabin);
        Obj("FakeCabin", v);

        PlayerCar6 car = v.AddComponent<PlayerCar6>();
        car.ThisTransform = v.transform;
        car.ThisRigidBody = v.AddComponent<Rigidbody>();
        car.ColliderWheels = new WheelCollider[4];
        for (int i = 0; i < 4; i++)
        {
            car.ColliderWheels[i] = Obj("Wheel" + i, wheels, i % 2 == 0 ? -1 : 1, 0, i < 2 ? 2 : -2).AddComponent<WheelCollider>();
        }
        car.ColliderWheels[0].tag = "30";
        car.ColliderWheels[1].tag = "1";
        car.WheelsForSteer = new[] { car.ColliderWheels[0], car.ColliderWheels[1] };
        car.MainCamScript = MainCam;
        car.ControlsCam = ControlsCam;
        car.VariableHolderScript = Holder;
        car.Smoke = v.AddComponent<ParticleSystem>();
        car.VeichleSound = Sound(v);
        car.CollisionSound = Sound(v);
        car.RevAlarm = Sound(v);
        car.CarVolumeWithPedal = Sound(v);
        car.FwdSound = new AudioClip(2);
        car.EngineStartSound = new AudioClip(1);
        car.PedalsObject = pedals;
        car.SteerControls = Steering;
        car.GasPedalT = GasPedal.transform;
        car.GasPedalColl = GasPedal;
        car.BrakePedalT = BrakePedal.transform;
        car.BrakePedalColl = BrakePedal;
        car.GearLeverT = GearLever.transform;
        car.GearLeverColl = GearLever;
        car.GearLeverFwdPosObj = pedals.transform.GetChild(4);
        car.GearLeverRevPosObj = pedals.transform.GetChild(5);
        car.OptionsMenuButt = OptionsButton;
        car.FuelConsumptionSymbol = FuelSymbol;
        car.BuyFuelMenuPumpButt = PumpButton.gameObject;
        car.BuyFuelMenuPumpButtScript = PumpButton;
        car.MiniMap = MiniMap.gameObject;
        car.MiniMapScript = MiniMap;
        car.CameraDistance = 8;

        PlayerCarOptions6 options = v.AddComponent<PlayerCarOptions6>();
        car.OptionMenuScript = options;
        options.MainCam = MainCam.gameObject;
        options.ControlsCam = ControlsCam;
        options.OptionsMenu = OptionsMenu;
        options.OptionsMenuButt = OptionsButton;
        options.OptionsMenuButtColl = OptionsButton.GetComponent<Collider>();
        options.HeadLightsButtColl = HeadLightsButton;
        options.BeconLightButtColl = BeaconButton;
        options.SwitchCamButtColl = SwitchCamButton;
        options.InteriorCamButtons = InteriorCamButtons;

        PlayerCarFuel6 fuel = v.AddComponent<PlayerCarFuel6>();
        fuel.ControlsCam = ControlsCam;
        fuel.PlayerCarScript = car;
        fuel.PlayerCarFuelScript = fuel;
        fuel.FuelConsumptionSymbol = FuelSymbol;
        fuel.FuelConsumptionBars = FuelBars;
        fuel.BuyFuelMenuCar = FuelMenuCar.gameObject;
        fuel.BuyFuelMenuCarScript = FuelMenuCar;
        return car;
    }

    // ---- World ----

    /// <summary>
    /// A traffic route: child 0 the waypoints, child 1 one car at carAt whose children are 0 wheels,
    /// 1 brake lights, 2 its trigger (AICarTrigger6), 3 headlights. The horn sits on the scene root.
    /// </summary>
    protected AICarRoute6 Route(GameObject parent, Vector3 carAt, params Vector3[] waypoints)
    {
        GameObject route = Obj("Route", parent);
        GameObject points = Obj("WayPoints", route);
        foreach (Vector3 p in waypoints)
        {
            Obj("Point", points, p.x, p.y, p.z);
        }
        GameObject car = Obj("AICar", Obj("Cars", route), carAt.x, carAt.y, carAt.z);
        car.AddComponent<Rigidbody>();
        Obj("Wheel", Obj("Wheels", car));
        Off("BrakeLights", car);
        Add<AICarTrigger6>("Trigger", car);
        Off("HeadLights", car);
        if (Root.GetComponent<AudioSource>() == null)
        {
            Sound(Root);
        }
        return route.AddComponent<AICarRoute6>();
    }

    // ---- Cranes: cranes with their control bars, the hook, and the loads with their placement points ----

    protected Transform LiftObjects, PlacementPoints;

    /// <summary>
    /// A single-bar crane 50 units into the world whose bar works its child "Part" (4 up, also the
    /// camera target); the bar sits in the crane's controls, which stay off until it starts.
    /// </summary>
    protected CraneSingle6 SingleCrane(string bar, int rotMovRop)
    {
        GameObject crane = Obj("SingleCrane", null, 0, 0, 50);
        CraneSingle6 single = crane.AddComponent<CraneSingle6>();
        single.VariableHolderScript = Holder;
        single.ControlsCam = ControlsCam;
        single.MainCamScript = MainCam;
        single.NowPlay = Sound(crane);
        single.CraneControlsObject = Off("SingleCraneControls");
        single.Bar = Bar(bar);
        single.Bar.parent = single.CraneControlsObject.transform;
        single.CranePart = Obj("Part", crane, 0, 4).transform;
        single.CameraTargetCrane = single.CranePart;
        single.RotMovRop = rotMovRop;
        return single;
    }

    /// <summary>
    /// A crane 50 units into the world with one part per bar (child "Part" + i, with its sound), each
    /// turning about y with limits 0..0 until the test sets the arrays, and a camera target 4 up. A
    /// truck crane has its supports as child 0 (arms at x -0.5 and 0.5, each with its leg), a base
    /// holding the arm holder, and two arm bars in the holder at z 0 that slide within 0..2.
    /// </summary>
    protected CraneMulti6 MultiCrane(bool truck, params string[] bars)
    {
        GameObject crane = Obj(truck ? "TruckCrane" : "Crane", null, 0, 0, 50);
        CraneMulti6 multi = crane.AddComponent<CraneMulti6>();
        if (truck)
        {
            GameObject support = Obj("Support", crane);
            support.AddComponent<CraneSupport6>();
            Obj("LeftLeg", Obj("LeftArms", support, -0.5f));
            Obj("RightLeg", Obj("RightArms", support, 0.5f));
            multi.IsThisCraneTruck = true;
            multi.CraneBase = Obj("Base", crane).transform;
            multi.CraneArmHolder = Obj("ArmHolder", multi.CraneBase.gameObject, 0, 1).transform;
            multi.ArmBars = new[] { Obj("ArmBar0", multi.CraneArmHolder.gameObject).transform, Obj("ArmBar1", multi.CraneArmHolder.gameObject).transform };
            multi.ArmBarsMin = new[] { 0f, 0f };
            multi.ArmBarsMax = new[] { 2f, 2f };
        }
        multi.VariableHolderScript = Holder;
        multi.ControlsCam = ControlsCam;
        multi.MainCamScript = MainCam;
        multi.NowPlay = Sound(crane);
        multi.CraneControlsObject = Off("CraneControls");
        multi.CameraTargetCrane = Obj("CameraTarget", crane, 0, 4).transform;
        int n = bars.Length;
        multi.Bars = new Transform[n];
        multi.CraneParts = new Transform[n];
        multi.CranePartsSound = new AudioSource[n];
        multi.CranePartAxis = new int[n];
        for (int i = 0; i < n; i++)
        {
            multi.Bars[i] = Bar(bars[i]);
            multi.Bars[i].parent = multi.CraneControlsObject.transform;
            multi.CraneParts[i] = Obj("Part" + i, crane).transform;
            multi.CranePartsSound[i] = Sound(multi.CraneParts[i].gameObject);
            multi.CranePartAxis[i] = 1;
        }
        multi.RotMovRop = new int[n];
        multi.ItsMinLimit = new float[n];
        multi.ItsMaxLimit = new float[n];
        multi.ChangeBarAxis = new bool[n];
        return multi;
    }

    /// <summary>The crane's hook, 1 below the given part and off, with its attach button and message on the controls screen.</summary>
    protected CraneHookBottom6 CraneHook(Transform under)
    {
        CraneHookBottom6 hook = Add<CraneHookBottom6>("HookBottom", under.gameObject, 0, -1);
        hook.ControlsCam = ControlsCam;
        hook.AttachMsgButtColl = Button("Attach", UI, -1, 1.5f);
        hook.AttachMsgButt = hook.AttachMsgButtColl.gameObject;
        hook.AttachMsgButt.SetActive(false);
        hook.AttachMsg = Off("Attached", UI);
        hook.gameObject.SetActive(false);
        return hook;
    }

    /// <summary>
    /// n loads in LiftObjects, 60 units into the world and 5 apart: child 0 the guide mark (tagged
    /// "LiftObject", off), 1 the fake rope (off), 2 the body; and their placement points (off) in
    /// PlacementPoints, 20 units further, each with its detach button and message. Returns the
    /// loads, which leave LiftObjects when placed.
    /// </summary>
    protected Transform[] Loads(int n)
    {
        Transform[] loads = new Transform[n];
        LiftObjects = Obj("LiftObjects").transform;
        PlacementPoints = Obj("PlacementPoints").transform;
        for (int i = 0; i < n; i++)
        {
            GameObject load = Obj("Load" + i, LiftObjects.gameObject, 5 * i, 0.5f, 60);
            loads[i] = load.transform;
            Collider mark = Add<Collider>("GuideMark", load);
            mark.tag = "LiftObject";
            mark.gameObject.SetActive(false);
            Off("FakeRope", load);
            Add<Collider>("Body", load);
            GameObject point = Obj("Point" + i, PlacementPoints.gameObject, 5 * i, 0.5f, 80);
            point.SetActive(false);
            PlaceLiftObject6 place = point.AddComponent<PlaceLiftObject6>();
            place.ControlsCam = ControlsCam;
            place.ThisTransform = point.transform;
            place.DetachMsgButtColl = Button("Detach" + i, UI, 1, 1.5f);
            place.DetachMsgButt = place.DetachMsgButtColl.gameObject;
            place.DetachMsgButt.SetActive(false);
            place.DetachMsg = Off("Detached" + i, UI);
        }
        return loads;
    }

    /// <summary>The hook meets the load and its attach button is tapped; the load meets point i and its detach button is tapped.</summary>
    protected void Carry(CraneHookBottom6 hook, Transform load, int i)
    {
        hook.SendMessage("OnTriggerEnter", load.GetChild(0).GetComponent<Collider>());
        Tap(hook.AttachMsgButtColl);
        PlaceLiftObject6 point = PlacementPoints.GetChild(i).GetComponent<PlaceLiftObject6>();
        point.SendMessage("OnTriggerEnter", load.GetChild(2).GetComponent<Collider>());
        Tap(point.DetachMsgButtColl);
    }

    /// <summary>
    /// A free-mode dual-machine ("SDM") vehicle's crane, its child 5: one "HoriBL" bar turning the
    /// crane about y up to 90 degrees.
    /// </summary>
    protected CraneSingle6 SingleCrane(PlayerCar6 vehicle)
    {
        CraneSingle6 single = SingleCrane("HoriBL", 0);
        single.transform.parent = vehicle.transform;
        single.CranePartAxis = 1;
        single.ItsMaxLimit = 90;
        return single;
    }

    // ---- Free mode: the garage ----

    protected TaskOrganizerFMode6 Garage;
    protected PlayerCar6[] Cars;
    protected DualMachTaskFMode6 Dual;
    protected Transform Home;

    /// <summary>
    /// The free-mode garage on its game manager (with day and night): one vehicle per photo of the
    /// pause menu's vehicles menu, named by the photo after its five-digit price and off until the
    /// garage drives it, each photo holding its buy, drive, active and price objects; a crane on
    /// each "SDM" vehicle; the car and dual-machine tasks toward the home base; the confirm and
    /// reject menus.
    /// </summary>
    protected void MakeGarage(params string[] photos)
    {
        if (PauseMenu == null)
        {
            Menus();
        }
        GameObject gm = Obj("GameManager");
        DayNight(gm);
        Garage = gm.AddComponent<TaskOrganizerFMode6>();
        Garage.PauseMenu = PauseMenu.gameObject;
        Garage.MoneyScript = PauseMenu;
        Garage.SettingsMenuScript = Settings;
        Garage.ControlsCam = ControlsCam;
        Garage.ConfirmMenu = Off("ConfirmMenu", UI);
        Garage.ConfirmMenuBuyButtAnim = Anim((Garage.ConfirmMenuBuyButtColl = Button("Buy", Garage.ConfirmMenu, -2, -3)).gameObject);
        Garage.ConfirmMenuCloseButtAnim = Anim((Garage.ConfirmMenuCloseButtColl = Button("Close", Garage.ConfirmMenu, 2, -3)).gameObject);
        Garage.RejectMenu = Off("RejectMenu", UI);
        Garage.RejectMenuCloseButtAnim = Anim((Garage.RejectMenuCloseButtColl = Button("Close", Garage.RejectMenu, 0, -3)).gameObject);
        Garage.ResetVehiclePosButtColl = PauseMenu.ResetVehiclePosButt.GetComponent<Collider>();
        Garage.ResetVehiclePosButtAnimation = Anim(PauseMenu.ResetVehiclePosButt);
        GameObject menu = Garage.VehiclesMenu = PauseMenu.VehiclesMenu;
        Sound(menu);
        menu.AddComponent<VehiclesMenu6>().ControlsCam = ControlsCam;
        int n = photos.Length;
        Transform[] items = new Transform[n];
        Cars = new PlayerCar6[n];
        for (int i = 0; i < n; i++)
        {
            items[i] = Button(photos[i], menu, 4 * i - 4, 0).transform;
            Add<Collider>("Buy", items[i].gameObject, 0, -1.5f).gameObject.SetActive(i > 0);
            Add<Collider>("Drive", items[i].gameObject, 0, -1.5f).gameObject.SetActive(false);
            Obj("Active", items[i].gameObject).SetActive(i == 0);
            Obj("Price", items[i].gameObject).SetActive(i > 0);
            Cars[i] = Vehicle(photos[i].Substring(5), 4 * i);
            if (photos[i].EndsWith("SDM"))
            {
                SingleCrane(Cars[i]);
            }
            Cars[i].gameObject.SetActive(false);
        }
        Garage.BuyButtons = System.Array.ConvertAll(items, p => p.GetChild(0).gameObject);
        Garage.DriveButtons = System.Array.ConvertAll(items, p => p.GetChild(1).gameObject);
        Garage.ActiveVehicleButtons = System.Array.ConvertAll(items, p => p.GetChild(2).gameObject);
        Garage.VehiclesPriceDisplayText = System.Array.ConvertAll(items, p => p.GetChild(3).gameObject);
        Garage.BuyButtonsColl = System.Array.ConvertAll(Garage.BuyButtons, b => b.GetComponent<Collider>());
        Garage.DriveButtonsColl = System.Array.ConvertAll(Garage.DriveButtons, b => b.GetComponent<Collider>());
        Garage.AllVehiclesGO = System.Array.ConvertAll(Cars, c => c.gameObject);
        Garage.AllVehiclesT = System.Array.ConvertAll(Cars, c => c.transform);
        Garage.AllVehiclesStartPos = System.Array.ConvertAll(Cars, c => c.transform.position);
        Garage.VehicleOptionsScript = System.Array.ConvertAll(Cars, c => c.GetComponent<PlayerCarOptions6>());
        Garage.AllFakeVehiclesGO = System.Array.ConvertAll(Cars, c => Off("Fake" + c.name));

        Home = Target("HomeBase", 0, 200);
        Home.gameObject.SetActive(false);
        CarTaskFMode6 carTask = Off("CarTask").AddComponent<CarTaskFMode6>();
        Garage.CarTask = carTask.gameObject;
        Garage.CarTaskScript = carTask;
        carTask.SettingsMenuScript = Settings;
        carTask.PauseButtScript = PauseButton;
        carTask.ControlsCam = ControlsCam;
        carTask.HomeBaseTargetPoint = Home;
        carTask.SaveLoadItems = Garage;
        Dual = Off("DualMachTask").AddComponent<DualMachTaskFMode6>();
        Garage.DualMachTask = Dual.gameObject;
        Garage.DualMachTaskScript = Dual;
        Dual.SettingsMenuScript = Settings;
        Dual.PauseButtScript = PauseButton;
        Dual.ControlsCam = ControlsCam;
        Dual.HomeBaseTargetPoint = Home;
        Dual.SaveLoadItems = Garage;
        Dual.SwitchMachButtColl = Button("SwitchMachine", UI, -3, -2);
        Dual.SwitchMachButt = Dual.SwitchMachButtColl.gameObject;
        Dual.SwitchMachButt.SetActive(false);
        Dual.CraneActive = new bool[n];
    }
}
