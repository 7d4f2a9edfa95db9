using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes as a player would: load, press, hold, wait.
static class Play
{
    public const float Frame = 1f / 60f;

    public static string Scene
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public static void Load(string scene)
    {
        Program.Register();
        Player.axis = 0f;
        Player.quitRequested = false;
        Player.SetScreen(1920, 1080);
        SceneManager.LoadScene(scene);
        Player.Step(Frame);
    }

    public static void Press(KeyCode key)
    {
        Player.Press(key);
        Player.Step(Frame);
    }

    public static void Wait(float seconds)
    {
        for (float t = 0f; t < seconds; t += Frame) Player.Step(Frame);
    }

    public static void Until(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0f; t < seconds && !condition(); t += Frame) Player.Step(Frame);
        Assert.True(condition());
    }

    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    // A text as it is shown: only its first maxVisibleCharacters.
    public static string Shown(string name)
    {
        var text = Get<TextMeshProUGUI>(name);
        return text.text.Substring(0, Math.Min(text.text.Length, text.maxVisibleCharacters));
    }
}
