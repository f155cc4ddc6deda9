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
}
