using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    GameObject error;
    bool mainLoaded;

    void StartScene(int graphicsMemory)
    {
        SystemInfo.graphicsMemorySize = graphicsMemory;
        EngineHost.RegisterLevel("Start", () =>
        {
            error = Make("Error", null, false);
            Make<Starter>("Starter").Error = error;
        });
        EngineHost.RegisterLevel("Main", () => { mainLoaded = true; Make<MainController>("MainController"); });
        Application.LoadLevel("Start");
        EngineHost.Step();
        EngineHost.Step();
        EngineHost.Step();
    }

    [Theory]
    [InlineData(100, 0, false)]
    [InlineData(200, 0, true)]
    [InlineData(300, 1, true)]
    [InlineData(1024, 5, true)]
    public void Starter_picks_the_quality_by_graphics_memory(int memory, int level, bool main)
    {
        StartScene(memory);
        Assert.Equal(level, QualitySettings.GetQualityLevel());
        Assert.Equal(!main, error.activeSelf);
        Assert.Equal(main, mainLoaded);
    }
}
