/*
 * Exercises the dialogue scenes and the blinking start text through Play, which loads a scene and
 * steps it in 1/60-second frames. Text is read as it is shown, cut to maxVisibleCharacters. Each
 * test loads its own scene first, because Play.Load resets the input, quit flag and screen size.
 * Typing speed is measured by counting the frames a body text stays unchanged. Fades are checked
 * by sampling alpha frame by frame or by waiting with Play.Until, which fails the test when its
 * time runs out.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests
{
    // Frames for which the body shows the given text.
    static int FramesShowing(string shown)
    {
        // The loop stops after 100 frames, so text that never changes cannot hang the test. The
        // count is 0 when the body already shows something else.
        int frames = 0;
        for (; Play.Shown("Body") == shown && frames < 100; frames++) Player.Step(Play.Frame);
        return frames;
    }

    // The next indicator shows once a line is fully typed.
    static bool NextShown()
    {
        // The check depends only on Find giving null while no object of that name is found.
        return GameObject.Find("Next") != null;
    }

    [Fact]
    public void DialogueTypesLinesFadesPortraitsAndGoesOnAfterTheLast()
    {
        Play.Load("Dialogue001");
        Assert.Equal("Aoi", Play.Shown("Name"));
        Assert.Equal("H", Play.Shown("Body"));
        var portrait = Play.Get<Image>("Portrait");
        Assert.InRange(portrait.color.a, 0f, 0.99f);

        // The first call uses up the frames left on "H", so the next count covers one whole
        // letter.
        FramesShowing("H");
        int letter = FramesShowing("Hi");
        int punctuation = FramesShowing("Hi.");
        // If a letter lasts 2 frames, the '.' must last at least 7.
        Assert.True(punctuation > 3 * letter, $"{punctuation} frames on '.', {letter} on a letter");

        Play.Until(NextShown);
        Assert.Equal("Hi. Ready, set, go!", Play.Shown("Body"));
        Assert.Equal(("aoi", 1f), (portrait.sprite.name, portrait.color.a));

        // Enter while typing shows the whole line; the next Enter shows the next line.
        Play.Press(KeyCode.Return);
        Assert.Equal("Rin", Play.Shown("Name"));
        Assert.Equal("F", Play.Shown("Body"));
        // Enter while the second line is still typing.
        Play.Press(KeyCode.Return);
        Assert.Equal("First to five wins", Play.Shown("Body"));
        // Half a second gives the portrait time to switch to the second speaker.
        Play.Wait(0.5f);
        Assert.Equal("rin", portrait.sprite.name);
        // Enter after the last fully shown line leaves the dialogue for the next scene.
        Play.Press(KeyCode.Return);
        Assert.Equal("Gameplay001", Play.Scene);
    }

    [Fact]
    public void FlashLineBlinksTheOverlay()
    {
        Play.Load("Dialogue002");
        Play.Press(KeyCode.Mouse0);
        Assert.Equal("Not bad.", Play.Shown("Body"));
        var flash = Play.Get<Image>("Flash");
        // The overlay is hidden until the flash line.
        Assert.Equal(0f, flash.color.a);

        Play.Press(KeyCode.Mouse0);
        var alphas = new List<float> { flash.color.a };
        for (int i = 0; i < 20; i++)
        {
            Player.Step(Play.Frame);
            alphas.Add(flash.color.a);
        }
        Assert.Equal(0.9f, alphas[0]);
        int relit = 0;
        // The loop counts steps from 0 to 0.9. For example, 0.9, 0, 0, 0.9, 0 counts 1, so the
        // overlay lights, goes dark, lights once more and ends dark.
        for (int i = 1; i < alphas.Count; i++) relit += alphas[i] == 0.9f && alphas[i - 1] == 0f ? 1 : 0;
        Assert.Equal(1, relit);
        Assert.Equal(0f, alphas[alphas.Count - 1]);
    }

    [Fact]
    public void DemoDialogueIgnoresInputDuringItsLocks()
    {
        Play.Load("Dialogue004_Demo");
        // Enter right after loading is ignored, so the line is not completed.
        Play.Press(KeyCode.Return);
        Assert.NotEqual("You win, for now.", Play.Shown("Body"));

        // After 0.15 s the same key is accepted and shows the whole line.
        Play.Wait(0.15f);
        Play.Press(KeyCode.Return);
        Assert.Equal("You win, for now.", Play.Shown("Body"));
        Play.Press(KeyCode.Return);
        Assert.Equal("Rin", Play.Shown("Name"));

        Play.Wait(0.15f);
        Play.Press(KeyCode.Return);
        Assert.Equal("Aoi", Play.Shown("Name"));
        var canvas = Play.Get<CanvasGroup>("DialogueCanvas");
        Play.Until(NextShown);
        Play.Press(KeyCode.Return);
        // A press right after the line is typed does not start the fade.
        Assert.Equal(1f, canvas.alpha);
        // After 0.35 s the press does lower the canvas alpha.
        Play.Wait(0.35f);
        Play.Press(KeyCode.Return);
        Assert.InRange(canvas.alpha, 0f, 0.99f);
    }

    [Fact]
    public void StartDialogueOnAHiddenPanelBeginsAtTheFirstLine()
    {
        Play.Load("Dialogue004_Demo");
        var demo = Play.Get<DialogueUI_Demo>("DialoguePanel");
        // The panel is inactive, yet StartDialogue must still show the first speaker.
        demo.gameObject.SetActive(false);
        demo.StartDialogue(demo.lines);
        Assert.Equal("Rin", Play.Shown("Name"));

        Play.Load("Dialogue001");
        var plain = Play.Get<DialogueUI>("DialoguePanel");
        plain.gameObject.SetActive(false);
        plain.StartDialogue(plain.lines);
        Assert.Equal("Aoi", Play.Shown("Name"));
    }

    [Fact]
    public void DemoEndingFadesTheDialogueOutAndTheImageInThenReturnsToTitle()
    {
        Play.Load("Dialogue004_Demo");
        var canvas = Play.Get<CanvasGroup>("DialogueCanvas");
        // Both lines are typed, held for 0.4 s and then advanced.
        for (int line = 0; line < 2; line++)
        {
            Play.Until(NextShown);
            Play.Wait(0.4f);
            Play.Press(KeyCode.Return);
        }
        // By the time the ending image appears, the dialogue canvas must already be at alpha 0.
        Play.Until(() => GameObject.Find("EndingImage") != null, 0.3f);
        Assert.Equal(0f, canvas.alpha);
        var ending = Play.Get<CanvasGroup>("EndingImage");
        Assert.InRange(ending.alpha, 0f, 0.1f);
        // The ending image starts almost transparent and must reach full alpha within 2.1 s.
        Play.Until(() => ending.alpha == 1f, 2.1f);
        // The scene holds for 2.8 s, then switches to Title within another 0.3 s.
        Play.Wait(2.8f);
        Assert.Equal("Dialogue004_Demo", Play.Scene);
        Play.Until(() => Play.Scene == "Title", 0.3f);
    }

    [Fact]
    public void BlinkingTextSwingsBetweenItsAlphasAndIsFullWhenDisabled()
    {
        Play.Load("Gameplay001");
        var text = Play.Get<TextMeshProUGUI>("StartText");
        // The start values are set so that the first sample replaces both.
        float min = 1f, max = 0f;
        // Over 80 frames (about 1.33 s) the alpha must reach both ends of its swing, about 0.2 and
        // 1.
        for (int i = 0; i < 80; i++)
        {
            Player.Step(Play.Frame);
            min = Mathf.Min(min, text.color.a);
            max = Mathf.Max(max, text.color.a);
        }
        Assert.InRange(min, 0.2f, 0.21f);
        Assert.InRange(max, 0.99f, 1f);

        // Space starts play. The text must be hidden and left at full alpha.
        Play.Press(KeyCode.Space);
        Assert.False(text.gameObject.activeInHierarchy);
        Assert.Equal(1f, text.color.a);
    }
}
