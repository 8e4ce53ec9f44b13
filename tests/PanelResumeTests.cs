/*
 * Checks PanelResumeController alone on a bare engine: a GameCommon in Pause, and a panel whose
 * private txtCounter field is set to a Counter Text. Parallel runs are off for the assembly, since
 * the tests share the static Engine.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PanelResumeTests
{
    [Fact]
    public void CountsDownASecondApartThenHidesAndPlays()
    {
        Engine.Start(null);
        GameCommon gameCommon = new GameObject("GameCommon").AddComponent<GameCommon>();
        GameObject panel = new GameObject("ResumePanel");
        PanelResumeController resume = panel.AddComponent<PanelResumeController>();
        Text counter = new GameObject("Counter").AddComponent<Text>();
        Engine.SetField(resume, "txtCounter", counter);
        gameCommon.CurrentState = GameState.Pause;

        resume.StartCounter();
        Assert.Equal("3", counter.text);
        // The counter shows 3 for 59 steps and 2 on the 60th, so one step is 1/60 s.
        for (int i = 0; i < 59; i++) Engine.Step();
        Assert.Equal("3", counter.text);
        Engine.Step();
        Assert.Equal("2", counter.text);
        for (int i = 0; i < 60; i++) Engine.Step();
        Assert.Equal("1", counter.text);
        Assert.True(panel.activeSelf);
        Assert.Equal(GameState.Pause, gameCommon.CurrentState);
        // The third 60 steps hide the panel and set Play.
        for (int i = 0; i < 60; i++) Engine.Step();
        Assert.False(panel.activeSelf);
        Assert.Equal(GameState.Play, gameCommon.CurrentState);
    }
}
