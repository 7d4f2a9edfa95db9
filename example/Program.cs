// The start: builds in code what each scene of the game holds, as the engine's loader would, and
// runs the scene named by the first argument, or Title, in the terminal. Art and lines are
// placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // Register has to fill Player.scenes before Run, because LoadScene looks the first scene
        // up by name and, for a name without a builder, only logs an error and loads nothing.
        Register();
        Player.Run(args.Length > 0 ? args[0] : "Title");
    }

    public static void Register()
    {
        // Each value is a builder that runs only when the scene switch calls it; Gameplay001 and
        // Gameplay002 share one builder, so both build the same match.
        var builders = new Dictionary<string, Action>
        {
            ["Title"] = Title,
            ["Dialogue001"] = () => Dialogue(
                new DialogueUI.Line { speaker = "Aoi", text = "Hi. Ready, set, go!", portrait = new Sprite("aoi") },
                new DialogueUI.Line { speaker = "Rin", text = "First to five wins", portrait = new Sprite("rin") }),
            ["Gameplay001"] = Pong<GameManagerVertical, BallVertical, GoalTrigger>,
            ["Dialogue002"] = Dialogue002,
            ["Gameplay002"] = Pong<GameManagerVertical, BallVertical, GoalTrigger>,
            ["Dialogue003"] = () => Dialogue(
                new DialogueUI.Line { speaker = "Aoi", text = "One more match.", portrait = new Sprite("aoi") },
                new DialogueUI.Line { speaker = "Rin", text = "This ball gets faster", portrait = new Sprite("rin") }),
            ["Gameplay003"] = Pong<GameManagerVerticalSpecial, BallVerticalSpecial, GoalTriggerSpecial>,
            ["Dialogue004_Demo"] = Dialogue004,
        };
        // Only names listed in FlowManager.sequence are registered from this dictionary, and a
        // listed name without an entry here makes the indexer throw KeyNotFoundException at
        // startup.
        foreach (var name in FlowManager.sequence) Player.scenes[name] = builders[name];
        // Registered apart from the sequence, so this scene can be reached by passing its name as
        // the first argument.
        Player.scenes["DropdownSample"] = DropdownScene;
    }

    static void Title()
    {
        // A 16:9 landscape aspect for the menu and dialogue scenes; the Pong scenes ask for 9:16
        // instead.
        MainCamera(16f / 9f);
        Text("Title", "Vertical Pong");
        // The buttons are wired to this TitleMenu instance; Title is a text and the menu object
        // holds no Button, so in the terminal Start is clicked with key 1 and Quit with key 2, in
        // creation order.
        var menu = Make("Menu").AddComponent<TitleMenu>();
        Button("Start", menu.OnClickStart);
        Button("Quit", menu.OnClickQuit);
    }

    // Dialogue001 and Dialogue003: the plain dialogue.
    static void Dialogue(params DialogueUI.Line[] lines)
    {
        MainCamera(16f / 9f);
        // A null canvas leaves the panel at the scene root; the params array is copied into a new
        // list for the lines field.
        DialoguePanel<DialogueUI>(null).lines = new List<DialogueUI.Line>(lines);
    }

    static void Dialogue002()
    {
        MainCamera(16f / 9f);
        var ui = DialoguePanel<DialogueUIFlash>(null);
        var flash = Image("Flash", null, null);
        // White at alpha 0, so the overlay starts fully transparent; DialogueUIFlash receives it
        // through flashOverlay.
        flash.color = new Color(1f, 1f, 1f, 0f);
        ui.flashOverlay = flash;
        ui.lines = new List<DialogueUIFlash.Line>
        {
            new DialogueUIFlash.Line { speaker = "Rin", text = "Not bad.", portrait = new Sprite("rin") },
            new DialogueUIFlash.Line { speaker = "Rin", text = "Now watch this!", portrait = new Sprite("rin_angry"), flash = true },
        };
    }

    static void Dialogue004()
    {
        MainCamera(16f / 9f);
        var canvas = Make("DialogueCanvas");
        // The panel is parented under this canvas, so the CanvasGroup's alpha multiplies into each
        // text and image of the panel when the scene is drawn.
        canvas.AddComponent<CanvasGroup>();
        var ui = DialoguePanel<DialogueUI_Demo>(canvas);
        ui.lines = new List<DialogueUI_Demo.Line>
        {
            new DialogueUI_Demo.Line { speaker = "Rin", text = "You win, for now.", portrait = new Sprite("rin") },
            new DialogueUI_Demo.Line { speaker = "Aoi", text = "See you next time", portrait = new Sprite("aoi") },
            new DialogueUI_Demo.Line { speaker = "", text = "", triggerDemoEnding = true },
        };
        var endingImage = Image("EndingImage", new Sprite("ending"), Make("EndingCanvas"));
        // Deactivated while the scene is still being built, so no sync runs here and the image is
        // left out of the text dump until it is activated; DemoEnding receives its GameObject.
        endingImage.gameObject.SetActive(false);
        Make("Ending").AddComponent<DemoEnding>().endingImage = endingImage.gameObject;
    }

    // A dialogue panel: the dialogue script with name and body texts, a portrait and a blinking
    // next indicator.
    static T DialoguePanel<T>(GameObject canvas) where T : MonoBehaviour, new()
    {
        var panel = Make("DialoguePanel", canvas);
        var ui = panel.AddComponent<T>();
        // Fields are filled by name, so portraitImage, nameText, bodyText and nextIndicator each
        // have to exist on T with an assignable type, or Set throws.
        Set(ui, "portraitImage", Image("Portrait", null, panel));
        Set(ui, "nameText", Text("Name", "", panel));
        Set(ui, "bodyText", Text("Body", "", panel));
        var next = Text("Next", ">>", panel);
        next.gameObject.AddComponent<TMPBlink>();
        Set(ui, "nextIndicator", next);
        return ui;
    }

    /// <summary>
    /// The manager, ball and goal types are chosen per scene, so Gameplay003 gets the Special
    /// variants with the same wiring.
    /// </summary>
    static void Pong<TManager, TBall, TGoal>()
        where TManager : MonoBehaviour, new() where TBall : MonoBehaviour, new() where TGoal : MonoBehaviour, new()
    {
        var fitter = Make("Playfield").AddComponent<PongPlayfieldFitter>();
        fitter.cam = MainCamera(9f / 16f);
        var manager = Make("GameManager").AddComponent<TManager>();
        // The ball is dynamic and moved by its velocity in each physics step, while both paddles
        // are kinematic and move only through MovePosition; the tags Ball and Paddle let scripts
        // tell them apart with CompareTag.
        var ball = Body("Ball", "Ball", new Vector2(0.3f, 0.3f), false);
        var player = Body("PlayerPaddle", "Paddle", new Vector2(1.5f, 0.4f), true);
        var ai = Body("AIPaddle", "Paddle", new Vector2(1.5f, 0.4f), true);
        player.AddComponent<PaddleVertical>();
        ai.AddComponent<AIPaddleVertical>().ball = ball.transform;

        // Walls and goals are 1x1 colliders with no Rigidbody2D, so physics never moves them.
        fitter.leftWall = Box("LeftWall");
        fitter.rightWall = Box("RightWall");
        fitter.topGoal = Box("TopGoal");
        fitter.bottomGoal = Box("BottomGoal");
        foreach (var goal in new[] { fitter.topGoal, fitter.bottomGoal })
        {
            var trigger = goal.gameObject.AddComponent<TGoal>();
            // True only for the top goal's trigger, compared by reference; both triggers share the
            // one manager.
            Set(trigger, "isTopGoal", goal == fitter.topGoal);
            Set(trigger, "manager", manager);
        }
        fitter.playerPaddle = player.transform;
        fitter.aiPaddle = ai.transform;
        fitter.ballStart = ball.transform;

        // The TBall component goes on the ball body made above, and the manager gets that
        // component, not the GameObject.
        Set(manager, "ball", ball.AddComponent<TBall>());
        Set(manager, "playerScoreText", Text("PlayerScore", "0"));
        Set(manager, "aiScoreText", Text("AIScore", "0"));
        var startText = Text("StartText", "");
        startText.gameObject.AddComponent<TMPBlink>();
        Set(manager, "startText", startText);
    }

    static void DropdownScene()
    {
        MainCamera(16f / 9f);
        var sample = Make("DropdownSample").AddComponent<DropdownSample>();
        Set(sample, "text", Text("Result", ""));
        Set(sample, "dropdownWithoutPlaceholder", Dropdown("Dropdown", 0));
        // A value of -1 selects no option, shown as (none) in the dump; one click then moves it to
        // (-1 + 1) % 3 = 0, Red.
        Set(sample, "dropdownWithPlaceholder", Dropdown("DropdownWithPlaceholder", -1));
        Button("ShowValues", sample.OnButtonClick);
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    // Sets a field as the engine's loader does, private [SerializeField] ones included.
    static void Set(object target, string field, object value)
    {
        // GetField returns null for a misspelled name, so SetValue then throws
        // NullReferenceException; a private field declared in a base class of the target's type
        // isn't found either.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static Camera MainCamera(float aspect)
    {
        var go = Make("Main Camera");
        go.AddComponent<FixedAspectLetterbox>().targetAspect = aspect;
        return go.AddComponent<Camera>();
    }

    static TextMeshProUGUI Text(string name, string text, GameObject parent = null)
    {
        var tmp = Make(name, parent).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    static Image Image(string name, Sprite sprite, GameObject parent)
    {
        var image = Make(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static void Button(string name, Action onClick)
    {
        Make(name).AddComponent<Button>().onClick.AddListener(onClick);
    }

    static TMP_Dropdown Dropdown(string name, int value)
    {
        var dropdown = Make(name).AddComponent<TMP_Dropdown>();
        dropdown.options.AddRange(new[] { "Red", "Green", "Blue" });
        dropdown.value = value;
        return dropdown;
    }

    static BoxCollider2D Box(string name)
    {
        return Make(name).AddComponent<BoxCollider2D>();
    }

    static GameObject Body(string name, string tag, Vector2 size, bool kinematic)
    {
        var box = Box(name);
        box.size = size;
        box.gameObject.tag = tag;
        box.gameObject.AddComponent<Rigidbody2D>().isKinematic = kinematic;
        return box.gameObject;
    }
}
