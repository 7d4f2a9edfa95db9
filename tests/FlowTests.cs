/*
 * Checks the scene flow: the title buttons, the fixed order that FlowManager.LoadNext walks,
 * letterboxing, and the dropdown sample. A frame is stepped after each scene request before
 * Play.Scene is read.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class FlowTests
{
    [Fact]
    public void TitleStartBeginsTheFlowAndQuitEndsTheProgram()
    {
        Play.Load("Title");
        // Click(1) must start the flow and Click(2) must request quitting.
        Player.Click(1);
        Player.Step(Play.Frame);
        Assert.Equal("Dialogue001", Play.Scene);

        Play.Load("Title");
        Player.Click(2);
        Assert.True(Player.quitRequested);
    }

    [Fact]
    public void FlowRunsThroughTheSequenceAndBackToTitle()
    {
        Play.Load("Title");
        Player.Click(1);
        Player.Step(Play.Frame);
        // After the demo dialogue the sequence returns to Title.
        foreach (var scene in new[] { "Dialogue001", "Gameplay001", "Dialogue002", "Gameplay002", "Dialogue003", "Gameplay003", "Dialogue004_Demo", "Title" })
        {
            Assert.Equal(scene, Play.Scene);
            FlowManager.LoadNext();
            Player.Step(Play.Frame);
        }
    }

    [Fact]
    public void SceneOutsideTheSequenceLeavesTheIndex()
    {
        Play.Load("Gameplay002");
        // A scene outside the sequence keeps the index from Gameplay002, so the next scene is
        // Dialogue003.
        Play.Load("DropdownSample");
        FlowManager.LoadNext();
        Player.Step(Play.Frame);
        Assert.Equal("Dialogue003", Play.Scene);
    }

    [Fact]
    public void LetterboxKeepsTheAspectOnWideAndTallScreens()
    {
        Play.Load("Title");
        // A 16:9 view on 2560x1080 is 1920 pixels wide: width 1920/2560 = 0.75, centred at x
        // 0.125.
        Player.SetScreen(2560, 1080);
        Player.Step(Play.Frame);
        var rect = Camera.main.rect;
        Assert.Equal((0.125f, 0f, 0.75f, 1f), (rect.x, rect.y, rect.width, rect.height));

        // On 1080x1920 the view is 607.5 pixels high: 607.5/1920 = 0.5625², centred vertically.
        Player.SetScreen(1080, 1920);
        Player.Step(Play.Frame);
        rect = Camera.main.rect;
        Assert.Equal(0f, rect.x);
        Assert.Equal(1f, rect.width);
        Assert.Equal(0.5625f * 0.5625f, rect.height, 4);
        Assert.Equal((1f - rect.height) * 0.5f, rect.y, 4);
    }

    [Fact]
    public void DropdownButtonShowsTheErrorUntilBothAreChosen()
    {
        Play.Load("DropdownSample");
        var result = Play.Get<TextMeshProUGUI>("Result");
        Player.Click(3);
        Assert.Equal("Error: Please make a selection", result.text);

        Player.Click(1);
        Player.Click(2);
        Player.Click(3);
        // With both dropdowns set by clicks 1 and 2, the chosen values replace the error.
        Assert.Equal("Selected values:\n1 - 0", result.text);
    }
}
