/*
 * Drives the start chain from the Start scene with graphics memory set beforehand. It checks the
 * quality level picked, that too little memory leaves the Starter and an Error object in place
 * instead of loading Main, and that Main brings up the controller. It also checks that the logos
 * give way to the login screen after time runs out or a key is pressed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start chain as the start (example/Scenes.cs) builds it.
public class StartTests : EngineTest
{
    /// <summary>
    /// Memory and server URL are set before Register and the Start load, and 0.2 seconds let the
    /// chain reach Main.
    /// </summary>
    void StartGame(int graphicsMemory = 1024)
    {
        SystemInfo.graphicsMemorySize = graphicsMemory;
        Scenes.ServerUrl = "http://127.0.0.1:9";
        Scenes.Register();
        Application.LoadLevel("Start");
        EngineHost.Run(0.2f);
    }

    static bool LoginShown()
    {
        AuthorizationView view = Object.FindObjectOfType<AuthorizationView>();
        // False when no AuthorizationView exists yet and while its panel is hidden.
        return view != null && view.authorizationPanel.gameObject.activeInHierarchy;
    }

    [Theory]
    [InlineData(100, 0, false)]
    [InlineData(200, 0, true)]
    [InlineData(300, 1, true)]
    [InlineData(1024, 5, true)]
    public void Starter_picks_the_quality_by_graphics_memory(int memory, int level, bool main)
    {
        StartGame(memory);
        Assert.Equal(level, QualitySettings.GetQualityLevel());
        Assert.Equal(!main, GameObject.Find("Starter") != null && GameObject.Find("Error") != null);
        Assert.Equal(main, Application.loadedLevelName == "Main");
    }

    [Fact]
    public void Main_scene_starts_the_main_controller()
    {
        StartGame();
        Assert.NotNull(Grid.MAIN);
        Assert.NotNull(Grid.UI);
        Assert.Contains(Spy.Storage, a => a.ActName == "SystemStart" && a[0].StartsWith("SystemInfo:"));
    }

    [Fact]
    public void Logos_run_out_then_the_login_screen_shows()
    {
        StartGame();
        // At 1.5 seconds a logo shows and the cursor is hidden; by 9.5 seconds the login panel is
        // up, the cursor shows and StartLogoShow is gone.
        EngineHost.Run(1.5f);
        Assert.NotNull(Object.FindObjectOfType<DEBUG>());
        Assert.False(Cursor.visible);
        Assert.Contains(Object.FindObjectOfType<StartLogoShow>().Logos, l => l.Logo.gameObject.activeSelf && l.Logo.color.a > 0);
        Assert.False(LoginShown());
        EngineHost.Run(8f);
        Assert.True(LoginShown());
        Assert.True(Cursor.visible);
        Assert.Null(Object.FindObjectOfType<StartLogoShow>());
    }

    [Fact]
    public void A_key_skips_the_logos()
    {
        StartGame();
        EngineHost.Run(1.5f);
        // Any key, here A, skips the rest of the logos straight to the login panel.
        EngineHost.PressKey(KeyCode.A);
        EngineHost.Run(0.2f);
        Assert.True(LoginShown());
    }
}
