/*
 * Covers the first scene's consent panel TiaoKuan and the MainMenu6 buttons. The consent tests
 * choose the SDK channel with Sdk, add the panel, and let Load and one Host.Step run before
 * reading its visibility. The panel's accepted choice is kept in PlayerPrefs under "tongyi", which
 * is why a second panel added after acceptance starts hidden. The menu tests wire MainMenu6 to
 * three button colliders, a shared sound, one animation per button and an inactive loading
 * indicator. They then tap the colliders and check which sounds, animations and scene changes
 * follow.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

// Jobs 1 and 2: the consent panel and the main menu of the first scene.
public class StartTests : Stage
{
    TiaoKuan Consent()
    {
        // Visibility is only meaningful after the step that follows Load, so callers read
        // activeSelf on the returned panel.
        TiaoKuan panel = Add<TiaoKuan>("TiaoKuan");
        Load();
        Host.Step();
        return panel;
    }

    [Fact]
    public void ConsentShowsUntilAcceptedAndStaysHiddenOnTheNextStart()
    {
        Sdk("VIVO");
        TiaoKuan panel = Consent();
        Assert.True(panel.gameObject.activeSelf);

        // TongYi hides the panel immediately and stores 1 under "tongyi". The second panel needs
        // only a step, without another Load, to read that key and hide itself.
        panel.TongYi();
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("tongyi"));

        TiaoKuan next = Add<TiaoKuan>("TiaoKuan again");
        Host.Step();
        Assert.False(next.gameObject.activeSelf);
    }

    [Fact]
    public void ConsentIsHiddenOnXiaomiAndItsButtonsQuitOrOpenTheTerms()
    {
        Sdk("XIAOMI");
        // Under this channel the panel starts hidden, but its methods still work when called
        // directly. The two terms pages open in call order, and only BuTongYi sets the host's quit
        // request.
        TiaoKuan panel = Consent();
        Assert.False(panel.gameObject.activeSelf);

        panel.OpenYinSi();
        panel.OpenYongHu();
        Assert.EndsWith("privacy.html", Host.OpenedUrls[0]);
        Assert.EndsWith("user_agreement.html", Host.OpenedUrls[1]);
        Assert.False(Host.QuitRequested);
        panel.BuTongYi();
        Assert.True(Host.QuitRequested);
    }

    MainMenu6 Menu()
    {
        GameObject buttons = Obj("Buttons");
        MainMenu6 menu = buttons.AddComponent<MainMenu6>();
        menu.ControlsCam = ControlsCam;
        menu.AudioSound = Sound(buttons);
        // Play sits at (0, -2) with Facebook and Rate 3 to either side. Only Play's animation gets
        // 0.5, and the Play test's scene-change timing depends on that value.
        menu.PlayButtColl = Button("Play", buttons, 0, -2);
        menu.PlayButtAnimation = Anim(menu.PlayButtColl.gameObject, 0.5f);
        menu.FacebookButtColl = Button("Facebook", buttons, -3, -2);
        menu.FacebookButtAnim = Anim(menu.FacebookButtColl.gameObject);
        menu.RateButtColl = Button("Rate", buttons, 3, -2);
        menu.RateButtAnim = Anim(menu.RateButtColl.gameObject);
        menu.LevelLoadingIndicator = Off("Loading", buttons);
        Load();
        Host.Step();
        return menu;
    }

    [Fact]
    public void PlayShowsLoadingAndLoadsTheSavedLevelAfterTheButtonAnimation()
    {
        Scenes("MainMenu");
        SDKManager sdk = Sdk();
        MainMenu6 menu = Menu();

        // The tap shows the loading indicator, sets the SDK's banner and splash flags, and starts
        // both the sound and the Play animation. The scene is still "MainMenu" at 0.4 s, and the
        // test expects build index 31 once 0.5 s has passed.
        Tap(menu.PlayButtColl);
        Assert.True(menu.LevelLoadingIndicator.activeSelf);
        Assert.True(sdk.isStartBanner && sdk.isCanShowSplash);
        Assert.True(menu.AudioSound.isPlaying && menu.PlayButtAnimation.isPlaying);

        Seconds(0.4f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Seconds(0.1f);
        Assert.Equal(31, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void FacebookAndRatePlayTheSoundAndTheirOwnAnimation()
    {
        MainMenu6 menu = Menu();
        // Each of these taps plays the shared sound and only its own animation. Neither of them
        // shows the loading indicator.
        Tap(menu.FacebookButtColl);
        Assert.True(menu.AudioSound.isPlaying && menu.FacebookButtAnim.isPlaying);
        Assert.False(menu.RateButtAnim.isPlaying);
        Tap(menu.RateButtColl);
        Assert.True(menu.RateButtAnim.isPlaying);
        Assert.False(menu.LevelLoadingIndicator.activeSelf);
    }
}
