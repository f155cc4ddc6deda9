/*
 * Tests for the free-mode tutorial with its company-name entry, the pause menu in free mode and in
 * task levels, and the settings menu. MakeTutorial builds the tutorial's slides, Next button and
 * name field against an optional garage organizer. In each test, Load and a frame come before any
 * taps. The pause menu tests check that its tabs show one at a time with their highlighters, and
 * check the brakes, hints, money and scene loads. The settings test reads the ticks through Ticks
 * and taps colliders by index through TapSettings, then checks both the stored PlayerPrefs and the
 * effects applied to the scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Jobs 8 to 11: the company name, the free-mode tutorial, the pause menu and the settings menu.
public class PauseTests : Stage
{
    /// <summary>
    /// Built by MakeTutorial; the other test methods read its slides, buttons and board.
    /// </summary>
    TutorialMenu6 Tutorial;

    /// <summary>The tutorial with three slides, its Next button, the name field and the company board.</summary>
    void MakeTutorial(TaskOrganizerFMode6 org)
    {
        GameObject menu = Obj("TutorialMenu", UI);
        Sound(menu);
        Tutorial = menu.AddComponent<TutorialMenu6>();
        Tutorial.ButtonSoundClip = new AudioClip(0.2f);
        Tutorial.PauseMenuButt = PauseButton.gameObject;
        Tutorial.ControlsCam = ControlsCam;
        Tutorial.TaskOrganizerScript = org;
        Tutorial.AllSlides = new[] { Obj("Slide0", menu), Off("Slide1", menu), Off("Slide2", menu) };
        Tutorial.NextScreenButtColl = Button("Next", menu, 7, -4);
        Tutorial.NextScreenButtAnim = Anim(Tutorial.NextScreenButtColl.gameObject);
        Tutorial.CompanyNameDisplayBoard = Off("CompanyBoard");
        Tutorial.EnterCompanyNameText = Add<InputField>("NameField", menu);
    }

    /// <summary>
    /// With no name stored, a CompanyName6 text is emptied on the first frame. Once a name is
    /// entered and stored, the board shows it on the next frame.
    /// </summary>
    [Fact]
    public void TheEnteredCompanyNameIsStoredAndShownOnTheBoard()
    {
        Menus();
        MakeTutorial(null);
        GameObject board = Tutorial.CompanyNameDisplayBoard;
        TextMeshPro shown = Add<TextMeshPro>("Name", board);
        shown.gameObject.AddComponent<CompanyName6>();
        TextMeshPro unnamed = Add<TextMeshPro>("NameBeforeAny");
        unnamed.text = "?";
        unnamed.gameObject.AddComponent<CompanyName6>();
        Load();
        Host.Step();
        Assert.Equal("", unnamed.text);

        Tutorial.EnterCompanyNameText.text = "Acme Works";
        Tutorial.CompanyNameEntered(); // the name field's end-of-edit event
        Assert.Equal("Acme Works", PlayerPrefs.GetString("CompanyName", ""));
        Assert.True(board.activeSelf);
        Host.Step();
        Assert.Equal("Acme Works", shown.text);
    }

    [Fact]
    public void NextStepsThroughTheSlidesAndPastTheLastStartsTheVehicleAndCloses()
    {
        Scenes("FreeMode");
        Sdk();
        MakeGarage("20000Truck");
        MakeTutorial(Garage);
        Load();
        Host.Step();
        // The tutorial hides the pause button while it shows, and the truck is held with a brake
        // torque of 10000.
        Assert.False(PauseButton.gameObject.activeSelf);
        // The garage's Start drove the truck off already; park it so the tutorial's start shows.
        Garage.CarTask.SetActive(false);
        Assert.Equal(10000, Cars[0].ColliderWheels[0].brakeTorque);

        Tap(Tutorial.NextScreenButtColl);
        Assert.Equal(new[] { false, true, false }, Tutorial.AllSlides.Select(s => s.activeSelf));
        Tap(Tutorial.NextScreenButtColl);
        Assert.Equal(new[] { false, false, true }, Tutorial.AllSlides.Select(s => s.activeSelf));
        Assert.False(Garage.CarTask.activeSelf);

        // Tapping Next past the last slide closes the tutorial, shows the pause button and starts
        // the car task with the first car. It also releases the brakes.
        Tap(Tutorial.NextScreenButtColl);
        Assert.False(Tutorial.gameObject.activeSelf);
        Assert.True(PauseButton.gameObject.activeSelf);
        Assert.True(Garage.CarTask.activeSelf);
        Assert.Same(Cars[0], Garage.CarTaskScript.PlayerCarScript);
        Assert.Equal(0, Cars[0].ColliderWheels[0].brakeTorque);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void InFreeModePauseHoldsTheTaskAndTheMenuOpensVehiclesModesFreeMoneyAndMainMenu()
    {
        Scenes("FreeMode", "MainMenu");
        Sdk();
        MakeGarage("20000Truck");
        Load();
        Host.Step();

        // Pausing sets help1 and hides its hint. The money text shows 50000, and free mode hides
        // the restart and free-mode buttons.
        Tap(PauseButton);
        Host.Step();
        Assert.True(PauseMenu.gameObject.activeSelf && !PauseButton.gameObject.activeSelf);
        Assert.Equal(10000, Cars[0].ColliderWheels[0].brakeTorque);
        Assert.Equal("50000", PauseMenu.TotalMoneyTxt.text);
        Assert.Equal(1, PlayerPrefs.GetInt("help1"));
        Assert.False(PauseButton.newHelp.activeSelf);
        Assert.False(PauseMenu.RestartTaskButt.activeSelf || PauseMenu.FreeModeButt.activeSelf);

        Tap(PauseMenu.VehiclesMenuButtColl);
        Assert.True(PauseMenu.VehiclesMenu.activeSelf && PauseMenu.VehiclesMenuButtHighLighter.activeSelf);
        Assert.False(PauseMenu.InfoMenu.activeSelf || PauseMenu.InfoMenuButtHighLighter.activeSelf);
        // Opening the modes tab sets help2, hiding newHelp2 and showing newHelp3.
        Tap(PauseMenu.ModeMenuButtColl);
        Assert.True(PauseMenu.ModeMenu.activeSelf && PauseMenu.ModeMenuButtHighLighter.activeSelf);
        Assert.False(PauseMenu.VehiclesMenu.activeSelf || PauseMenu.VehiclesMenuButtHighLighter.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("help2"));
        Assert.True(!PauseMenu.newHelp2.activeSelf && PauseMenu.newHelp3.activeSelf);

        // The free-money button adds 1000.
        Tap(PauseMenu.FreeMoneyColl);
        Assert.Equal(51000, PlayerPrefs.GetInt("Money"));

        Tap(PauseMenu.CloseButtColl);
        Assert.False(PauseMenu.gameObject.activeSelf);
        Assert.True(PauseButton.gameObject.activeSelf);
        Assert.Equal(0, Cars[0].ColliderWheels[0].brakeTorque);

        Tap(PauseButton);
        Tap(PauseMenu.MainMenuButtColl);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.Exceptions);
    }

    [Theory]
    [InlineData("Restart", "Quarry")]
    [InlineData("FreeMode", "FreeMode")]
    public void InATaskLevelRestartReloadsTheLevelAndFreeModeLoadsFreeMode(string button, string scene)
    {
        Scenes("Quarry", "FreeMode");
        Sdk();
        Menus();
        Load();
        Host.Step();
        Tap(PauseButton);
        // In a task level the vehicles and main-menu buttons are hidden, and the restart and
        // free-mode buttons lead to scene loads.
        Assert.True(Holder.MenuOpen);
        Assert.False(PauseMenu.VehiclesMenuButt.activeSelf || PauseMenu.MainMenuButt.activeSelf);
        Tap(button == "Restart" ? PauseMenu.RestartTaskButtColl : PauseMenu.FreeModeButtColl);
        // Unity's overloaded equality makes a destroyed component compare equal to null, which
        // shows the old scene was unloaded.
        Assert.True(PauseMenu == null); // the load cleared the old scene
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// One character per settings collider, "1" when its first child (the tick) is active. The
    /// eleven colliders are steering 0 to 3, time 4 to 6, shadows 7 to 8 and volume 9 to 10.
    /// </summary>
    string Ticks()
    {
        return string.Concat(Settings.AllColliders.Select(c => c.transform.GetChild(0).gameObject.activeSelf ? "1" : "0"));
    }

    void TapSettings(params int[] colliders)
    {
        foreach (int i in colliders)
        {
            Tap(Settings.AllColliders[i]);
        }
    }

    [Fact]
    public void SettingsShowTheStoredTicksAndEachTapMovesItsTickStoresAndAppliesTheChoice()
    {
        Scenes("Quarry");
        Sdk();
        // SteerID 2, TimeSettings 1, shadows 0 and volume 0 give ticks at 2, 5, 7 and 9, which is
        // "00100101010".
        PlayerPrefs.SetInt("SteerID", 2);
        PlayerPrefs.SetInt("TimeSettings", 1);
        PlayerPrefs.SetInt("ShadowSettings", 0);
        PlayerPrefs.SetInt("VolumeSettings", 0);
        DayNightController6 dayNight = Organizer(Off("Task")).GetComponent<DayNightController6>();
        Load();
        Host.Step();
        Tap(PauseButton);
        Tap(PauseMenu.SettingsMenuButtColl);
        Assert.True(Settings.gameObject.activeSelf && PauseMenu.SettingMenuButtHighLighter.activeSelf);
        Assert.False(PauseMenu.InfoMenu.activeSelf || PauseMenu.InfoMenuButtHighLighter.activeSelf);
        Assert.Equal("00100101010", Ticks());
        Assert.True(dayNight.AllCityLightsObject.activeSelf);

        // Time setting 0 gives a sun intensity of 1, ambient light of 0.8 and city lights off.
        // Shadows 1 means hard shadows, and volume 1 means full volume.
        TapSettings(1, 4, 8, 10);
        Assert.Equal("01001000101", Ticks());
        Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { "SteerID", "TimeSettings", "ShadowSettings", "VolumeSettings" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Assert.Equal(1, dayNight.sun.intensity);
        Assert.Equal(0.8f, RenderSettings.ambientIntensity);
        Assert.False(dayNight.AllCityLightsObject.activeSelf);
        Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
        Assert.Equal(1, AudioListener.volume);

        // Time setting 2 runs the day cycle and stores no CurrDayTime while it runs.
        TapSettings(3, 6, 7, 9);
        Assert.Equal("00010011010", Ticks());
        Assert.Equal(new[] { 3, 2, 0, 0 }, new[] { "SteerID", "TimeSettings", "ShadowSettings", "VolumeSettings" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(dayNight.currentTimeOfDay > 0.13f); // the cycle runs from its default 0.13
        Assert.False(PlayerPrefs.HasKey("CurrDayTime"));

        // Time setting 1 gives a sun intensity of 0 and city lights on. Leaving the cycle stores
        // its current time, which is already above the starting 0.13.
        TapSettings(0, 5);
        Assert.Equal("10000101010", Ticks());
        Assert.Equal(0, PlayerPrefs.GetInt("SteerID", -1));
        Assert.Equal(0, dayNight.sun.intensity);
        Assert.True(dayNight.AllCityLightsObject.activeSelf);
        Assert.True(PlayerPrefs.GetFloat("CurrDayTime", 0) > 0.13f); // leaving the cycle kept its progress

        Tap(PauseMenu.InfoMenuButtColl);
        Assert.True(PauseMenu.InfoMenu.activeSelf && PauseMenu.InfoMenuButtHighLighter.activeSelf);
        Assert.False(Settings.gameObject.activeSelf || PauseMenu.SettingMenuButtHighLighter.activeSelf);
        Assert.Empty(Host.Exceptions);
    }
}
