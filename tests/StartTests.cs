using UnityEngine;
using Xunit;

/// <summary>The start: the scene builds and runs frames without an error.</summary>
public class StartTests
{
    [Fact]
    public void SceneBuildsAndRunsFrames()
    {
        SceneBuilder.Build();
        FrameDriver.Run(2f);
        Assert.Empty(FrameDriver.Errors);
        Assert.NotNull(GameObject.Find("Global"));
    }
}
