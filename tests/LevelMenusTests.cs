/*
 * Tests for the mode-selection menu, the per-mode level strips and the required-vehicles panel
 * that guards each level's load. The Levels helper builds a level strip whose children follow a
 * fixed layout, so that LevelsMenu6 and RequiredVehiclesMenu6 find their parts by path. Req and
 * Part reach into that layout to find the panels and colliders the tests tap. A test builds its
 * objects first, then calls Load and activates the menu, then steps frames or waits for simulated
 * seconds. The checks cover progress text, strip sliding and spring-back, animation timing, garage
 * purchases and scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

// Jobs 12-14: the modes menu, the levels menus and the required-vehicles menu with its purchase.
public class LevelMenusTests : Stage
{

    /// <summary>
    /// An off levels menu; each level, named by its scene, holds 0 its play button, 1 the off
    /// required-vehicles menu (photos named by vehicle id, then the close button), 2 the off done icon.
    /// </summary>
    LevelsMenu6 Levels(string name, string[] levels, params string[] vehicleIds)
    {
        GameObject menu = Off(name, UI);
        for (int i = 0; i < levels.Length; i++)
        {
            // Each level sits 3 units further along the strip than the one before, so level i
            // starts at x = -3 * i.
            GameObject level = Obj(levels[i], menu, -3 * i);
            // The play button's animation is 0.3 s long; the tests find the required-vehicles
            // panel still closed at 0.26 s and open by 0.30 s.
            Anim(Button("Play", level, 0, -2).gameObject, 0.3f);
            GameObject req = Off("RequiredVehicles", level);
            // The panel is placed at the world origin, whatever the position of its level on the
            // strip.
            req.transform.position = Vector3.zero;
            GameObject photos = Obj("Photos", req);
            for (int v = 0; v < vehicleIds.Length; v++)
            {
                // Photos are spaced 2 units apart from x = -2, so vehicle ids "0", "1", "2" sit at
                // -2, 0 and 2.
                Button(vehicleIds[v], photos, 2 * v - 2, 1);
            }
            Button("Close", req, 5, 3);
            Sound(req);
            // A RequiredVehiclesMenu6 is added only when a garage was built first (through Shop);
            // without one the panel has only its objects and sound.
            if (Garage != null)
            {
                RequiredVehiclesMenu6 required = req.AddComponent<RequiredVehiclesMenu6>();
                required.TaskOrgScript = Garage;
                required.ControlsCam = ControlsCam;
            }
            Off("DoneIcon", level);
        }
        // LevelsMenu6 is added after every level child exists, so all the levels are in place when
        // the menu is activated.
        LevelsMenu6 script = menu.AddComponent<LevelsMenu6>();
        script.ControlsCam = ControlsCam;
        return script;
    }

    /// <summary>
    /// Finds a level's required-vehicles panel by its scene name; Find also returns inactive
    /// children, so this works while the panel is closed.
    /// </summary>
    static GameObject Req(LevelsMenu6 menu, string level)
    {
        return menu.transform.Find(level + "/RequiredVehicles").gameObject;
    }

    /// <summary>
    /// Returns the collider at a path under parent; the tests pass this to Tap.
    /// </summary>
    static Collider Part(GameObject parent, string path)
    {
        return parent.transform.Find(path).GetComponent<Collider>();
    }

    [Fact]
    public void ModesShowProgressSlideWithTheArrowsAndOpenTheirLevelsAfterThePhotoAnimation()
    {
        // Marks Level33, Level35 and Level36 as done, so Mode0 (Level32, Level33) shows 1 of 2 and
        // Mode1 (Level34 to Level36) shows 2 of 3.
        Menus();
        foreach (string done in new[] { "Level33", "Level35", "Level36" })
        {
            PlayerPrefs.SetInt(done + "DoneOnce", 1);
        }
        GameObject go = Off("ModesMenu", UI);
        ModesMenu6 modes = go.AddComponent<ModesMenu6>();
        modes.AudioSound = Sound(go);
        modes.newHelp3 = Obj("Help3", go);
        modes.PauseMenuScript = PauseMenu;
        modes.ControlsCam = ControlsCam;
        GameObject strip = Obj("Strip", go);
        modes.ModeMenuToSlide = strip.transform;
        modes.LeftArrowColl = Button("Left", go, -7, -3);
        modes.RightArrowColl = Button("Right", go, 7, -3);
        modes.ModesPhotosColl = new Collider[2];
        modes.ModesPhotosAnimation = new Animation[2];
        modes.ModeLevelsProgressTexts = new TMPro.TextMeshPro[2];
        for (int i = 0; i < 2; i++)
        {
            modes.ModesPhotosColl[i] = Button("Mode" + i, strip, 4 * i - 2);
            modes.ModesPhotosAnimation[i] = Anim(modes.ModesPhotosColl[i].gameObject);
            modes.ModeLevelsProgressTexts[i] = modes.ModesPhotosColl[i].gameObject.AddComponent<TMPro.TextMeshPro>();
        }
        // Each mode photo index picks the levels menu at the same index in this array; tapping
        // photo 1 opens the Mode1 strip.
        modes.ModeLevelMenuObjs = new[] { Levels("Mode0", new[] { "Level32", "Level33" }).gameObject, Levels("Mode1", new[] { "Level34", "Level35", "Level36" }).gameObject };
        Load();
        go.SetActive(true);
        Host.Step();
        Assert.Equal("进度: 1 / 2", modes.ModeLevelsProgressTexts[0].text);
        Assert.Equal("进度: 2 / 3", modes.ModeLevelsProgressTexts[1].text);

        // One right-arrow tap slides the strip 22 units along x within 3 s; one left-arrow tap
        // brings it back to 0.
        Tap(modes.RightArrowColl);
        Seconds(3);
        Assert.InRange(modes.ModeMenuToSlide.position.x, 21.99f, 22);
        Tap(modes.LeftArrowColl);
        Seconds(3);
        Assert.InRange(modes.ModeMenuToSlide.position.x, 0, 0.01f);

        // Tapping a photo hides the newHelp3 hint at once. The modes menu stays open through 0.48
        // s of its animation and closes on the next frame, when the chosen levels menu opens and
        // is recorded as the pause menu's active levels menu.
        Tap(modes.ModesPhotosColl[1]);
        Assert.False(modes.newHelp3.activeSelf);
        Seconds(0.48f);
        Assert.True(go.activeSelf);
        Host.Step();
        Assert.False(go.activeSelf);
        Assert.True(modes.ModeLevelMenuObjs[1].activeSelf);
        Assert.Same(modes.ModeLevelMenuObjs[1], PauseMenu.ActiveLevelsMenu);
        Assert.Empty(Host.Exceptions);
    }

    /// <summary>
    /// A drag is a tap, then four Moved frames at offset dx, then a release on the same collider.
    /// The strip's final position shows that dx is the total drag, not a per-frame step.
    /// </summary>
    void Drag(Collider on, float dx)
    {
        Tap(on);
        for (int k = 0; k < 4; k++)
        {
            Frame(TouchOn(on, TouchPhase.Moved, 0, dx));
        }
        Release(on);
    }

    [Fact]
    public void LevelsShowDoneIconsOpenTheirVehiclesMenuThenLoadAndTheStripSpringsBackInside0To27()
    {
        Scenes("FreeMode");
        Sdk();
        PlayerPrefs.SetInt("Level33DoneOnce", 1);
        LevelsMenu6 levels = Levels("Levels", new[] { "Level32", "Level33" }, "0");
        Collider panel = Button("Panel", UI, 0, 0);
        panel.transform.localPosition = new Vector3(0, 0, 6);
        panel.transform.localScale = new Vector3(20, 12, 1);
        Load();
        levels.gameObject.SetActive(true);
        Host.Step();
        Assert.False(levels.transform.Find("Level32/DoneIcon").gameObject.activeSelf);
        Assert.True(levels.transform.Find("Level33/DoneIcon").gameObject.activeSelf);

        // A drag of 100 pushes the strip below 0 and it springs back to 0. A drag of -600 carries
        // it past 28, and it springs back to the upper bound of 27.
        Drag(panel, 100);
        Seconds(2);
        Assert.Equal(0f, levels.transform.position.x);
        Drag(panel, -600);
        Assert.True(levels.transform.position.x > 28);
        Seconds(2);
        Assert.Equal(27f, levels.transform.position.x);
        // At 0.048 units of strip per unit of drag, 17/0.048 moves the strip 17 units, from 27 to
        // 10. That is inside 0 to 27, so it stays where the drag left it.
        Drag(panel, 17 / 0.048f);
        Seconds(1);
        Assert.Equal(10f, levels.transform.position.x, 3);

        Tap(Part(levels.gameObject, "Level33/Play"));
        Seconds(0.26f);
        Assert.False(Req(levels, "Level33").activeSelf);
        Seconds(0.04f);
        Assert.True(Req(levels, "Level33").activeSelf);
        // LoadNewLevel is called directly here; it loads the tapped level's scene, Level33, on the
        // next step.
        levels.LoadNewLevel();
        Host.Step();
        Assert.Equal("Level33", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BackupLevelsStripLoadsTheSceneOfTheTappedPhotosIndex()
    {
        // The backup strip's photos are Level0 to Level3, 3 units apart. Tapping Level2 loads
        // build index 2, the photo's position among the strip's children.
        Scenes("MainMenu");
        GameObject strip = Off("LevelsStrip", UI);
        Sound(strip);
        for (int i = 0; i < 4; i++)
        {
            Button("Level" + i, strip, 3 * i - 4);
        }
        strip.AddComponent<LevelsMenuBKUP6>().ControlsCam = ControlsCam;
        Load();
        strip.SetActive(true);
        Host.Step();
        Tap(Part(strip, "Level2"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>The free-mode garage: the driven truck and two vehicles priced 30000 and 45000.</summary>
    void Shop()
    {
        Scenes("FreeMode");
        Sdk();
        MakeGarage("00000Truck", "30000Crane", "45000Dozer");
    }

    [Fact]
    public void MissingVehiclesAreBoughtThroughTheGarageMenusAndTheLevelLoadsOnceAllAreOwned()
    {
        // Money is 50000. The truck is already owned, so its photo is hidden; the crane at 30000
        // can be bought and the dozer at 45000 cannot at first.
        Shop();
        PlayerPrefs.SetInt("Money", 50000);
        LevelsMenu6 levels = Levels("Levels", new[] { "Level32" }, "0", "1", "2");
        GameObject req = Req(levels, "Level32");
        Load();
        levels.gameObject.SetActive(true);
        Host.Step();
        Tap(Part(levels.gameObject, "Level32/Play"));
        Seconds(0.3f);
        Assert.True(req.activeSelf);
        Collider truck = Part(req, "Photos/0"), crane = Part(req, "Photos/1"), dozer = Part(req, "Photos/2");
        Assert.False(truck.gameObject.activeSelf);

        // Buying the crane through the garage confirm menu takes 30000 (50000 to 20000), hides its
        // photo and sets its entry in VehiclesIdentitySeq to 1.
        Tap(crane);
        Assert.True(Garage.ConfirmMenu.activeSelf);
        Tap(Garage.ConfirmMenuBuyButtColl);
        Assert.False(Garage.ConfirmMenu.activeSelf);
        Assert.Equal(20000, PlayerPrefs.GetInt("Money"));
        Assert.False(crane.gameObject.activeSelf);
        Assert.Equal(1, Garage.DataToFromDisk.VehiclesIdentitySeq[1]);

        // This wait lets the garage take taps again before the panel is closed and the level's
        // play button is tapped a second time.
        Seconds(1.5f);
        Tap(Part(req, "Close"));
        Tap(Part(levels.gameObject, "Level32/Play"));
        Seconds(0.3f);
        Assert.True(req.activeSelf);
        Assert.True(dozer.gameObject.activeSelf);
        // With 20000 against 45000, the dozer opens the reject menu. A tap 1.4 s after closing it
        // is not taken yet; the tap 0.1 s later is.
        Tap(dozer);
        Assert.True(Garage.RejectMenu.activeSelf);
        Tap(Garage.RejectMenuCloseButtColl);
        Assert.False(Garage.RejectMenu.activeSelf);
        Seconds(1.4f);
        Tap(dozer);
        Assert.False(Garage.RejectMenu.activeSelf);
        Seconds(0.1f);
        // With 60000, the dozer tap opens the confirm menu and the scene stays put. Buying takes
        // 45000 (60000 to 15000), and because every vehicle is then owned, Level32 loads at once.
        PlayerPrefs.SetInt("Money", 60000);
        Tap(dozer);
        Assert.Equal("FreeMode", SceneManager.GetActiveScene().name);
        Tap(Garage.ConfirmMenuBuyButtColl);
        Assert.Equal(15000, PlayerPrefs.GetInt("Money"));
        Assert.Empty(Host.Exceptions);
        Assert.Equal("Level32", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheCloseButtonClosesTheMenuAndALevelWhoseVehiclesAreAllOwnedLoadsAtOnce()
    {
        Shop();
        // Only the truck ("0") is owned, so Level33, which needs the dozer ("2"), first shows its
        // panel.
        LevelsMenu6 levels = Levels("Levels", new[] { "Level32", "Level33" }, "0", "2");
        Load();
        levels.gameObject.SetActive(true);
        Host.Step();
        Tap(Part(levels.gameObject, "Level33/Play"));
        Seconds(0.3f);
        Assert.True(Req(levels, "Level33").activeSelf);
        Tap(Part(Req(levels, "Level33"), "Close"));
        Assert.False(Req(levels, "Level33").activeSelf);

        Garage.DataToFromDisk.VehiclesIdentitySeq[2] = 1; // bought in the garage since
        Tap(Part(levels.gameObject, "Level33/Play"));
        Seconds(0.3f);
        Assert.Empty(Host.Exceptions);
        Assert.Equal("Level33", SceneManager.GetActiveScene().name);
    }
}
