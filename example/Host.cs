// The start: plays the host's part that Unity plays for the game, and no more. It lays out scene 0
// (title) and scene 1 (room) with the game's scripts wired as their fields say, runs frames, and
// turns typed commands into keys, clicks and trigger contacts, printing what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds state for the current scene only: the click actions and the triggers the player is inside.
/// Both are cleared whenever a scene is laid out, because LoadScene has already dropped the objects
/// they point to.
/// </summary>
public static class Host
{
    /// <summary>
    /// Keyed by object name, and a second entry under the same name replaces the first. A click
    /// also needs the object to be found, so a hidden button's action stays here but cannot run.
    /// </summary>
    static readonly Dictionary<string, Action> clicks = new();
    /// <summary>
    /// Enter adds and exit removes, each only when the set actually changes. Entering twice, or
    /// leaving a trigger never entered, is therefore reported as unknown instead of sending a
    /// second message.
    /// </summary>
    static readonly HashSet<GameObject> inside = new();

    /// <summary>
    /// Registered before any other static member runs, so every load raises Layout: both LoadScene
    /// from Begin and the switch an async load makes inside a frame.
    /// </summary>
    static Host() => SceneManager.sceneLoaded += Layout;

    /// <summary>
    /// Prints the title view, then prints the unknown-command message or the new view for each
    /// input line. It stops at end of input, or before reading once hasQuit is set.
    /// </summary>
    static void Main()
    {
        Begin();
        Console.WriteLine(Show());
        for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;)
            Console.WriteLine(Run(line) ?? Show());
    }

    /// <summary>Opens the title scene.</summary>
    public static void Begin()
    {
        // Drops every object and coroutine; Layout then builds the title through sceneLoaded.
        SceneManager.LoadScene(0);
        // With a 0.02 s frame this is 5 frames, so Awake and Start have run before the first view.
        Frames(0.1f);
    }

    /// <summary>Runs one typed command and the frames after it; says so for a command or name it doesn't know.</summary>
    public static string Run(string line)
    {
        // Splits into at most two parts, so a name with spaces stays whole: "press LeftArrow"
        // gives verb "press" and name "LeftArrow". A bare verb leaves the name empty.
        var words = line.Trim().Split(' ', 2);
        var name = words.Length > 1 ? words[1].Trim() : "";
        // GameObject.Find only sees objects active in the hierarchy, so a command on a hidden
        // object, or one under a hidden parent, falls to the default case.
        var target = GameObject.Find(name);
        var wait = 0.1f;
        switch (words[0])
        {
            // Case is ignored, so "press d" holds D; the key stays held across commands until a
            // release.
            case "press" when Enum.TryParse(name, true, out KeyCode key):
                Input.Press(key);
                break;
            case "release" when Enum.TryParse(name, true, out KeyCode key):
                Input.Release(key);
                break;
            case "click" when target != null && clicks.TryGetValue(name, out var click):
                click();
                break;
            // The pattern binds the first component implementing the handler and fails alike on a
            // missing object or a missing handler.
            case "down" when target?.GetComponent<IPointerDownHandler>() is { } button:
                button.OnPointerDown(new PointerEventData());
                break;
            case "up" when target?.GetComponent<IPointerUpHandler>() is { } button:
                button.OnPointerUp(new PointerEventData());
                break;
            case "enter" when target?.GetComponent<Collider2D>() != null && inside.Add(target):
                Touch(target, "OnTriggerEnter2D");
                break;
            case "exit" when target != null && inside.Remove(target):
                Touch(target, "OnTriggerExit2D");
                break;
            // Goes through the Slider setter, which clamps to 0..1 and calls listeners only on a
            // change, so "slider 2" sets 1. Volume is found only while Settings is shown.
            case "slider" when float.TryParse(name, CultureInfo.InvariantCulture, out var value) && Find<Slider>("Volume") is { } slider:
                slider.value = value;
                break;
            // Replaces the default 0.1 s; Frames still runs at least one frame, even for "wait 0".
            case "wait" when float.TryParse(name, CultureInfo.InvariantCulture, out var seconds):
                wait = seconds;
                break;
            default:
                // No frames run for a rejected command; the null below tells Main to print the
                // view instead.
                return $"unknown command or name: {line}";
        }
        Frames(wait);
        return null;
    }

    /// <summary>At least one frame; each one the player stays in the triggers it is inside.</summary>
    static void Frames(float seconds)
    {
        // Rounded frames of 0.02 s, at least one: 1 s gives 50 frames, 0.5 s gives 25, and 0 gives
        // 1.
        for (var i = 0; i < Math.Max(1, Math.Round(seconds / Time.deltaTime)); i++)
        {
            // Stay messages are delivered before the frame's FixedUpdate and Update run.
            foreach (var trigger in inside)
                Touch(trigger, "OnTriggerStay2D");
            Engine.Frame();
        }
    }

    static void Touch(GameObject trigger, string message)
    {
        // Each side gets the message with the other's collider: the player's behaviours receive
        // the trigger's collider, and the trigger's behaviours receive the player's.
        var player = GameObject.Find("Player");
        player.SendMessage(message, trigger.GetComponent<Collider2D>());
        trigger.SendMessage(message, player.GetComponent<Collider2D>());
    }

    static T Find<T>(string name) where T : class => GameObject.Find(name)?.GetComponent<T>();

    /// <summary>What a player sees: shown panels, dialog, chat, music and the player.</summary>
    public static string Show()
    {
        var panels = new[] { "Panel", "LoadSlider", "TalkButton", "TalkCanvas", "SelectCanvas", "Phone", "Chat", "FChat", "Settings", "CSTCanvas", "Lamp" };
        var lines = new List<string> { $"scene {SceneManager.GetActiveScene().buildIndex}; shown: {string.Join(", ", panels.Where(p => GameObject.Find(p) != null))}" };
        // Each line below appears only while its object is shown, so the view follows which panels
        // are open.
        if (Find<Slider>("LoadSlider") is { } load)
            lines.Add($"loading {load.value:0.0}");
        if (Find<Text>("DialogText") is { } dialog)
            lines.Add($"dialog [{Find<Image>("Face").sprite?.name}] {dialog.text.Trim()}");
        if (Find<Text>("ChatSelectBut1") is { } option1)
            lines.Add($"chat choices: 1) {option1.text.Trim()} 2) {Find<Text>("ChatSelectBut2").text.Trim()}");
        lines.AddRange(Bubbles().Select(b => "  " + b));
        if (Find<AudioSource>("Music") is { } music)
            lines.Add($"music {music.clip?.name ?? "none"} {(music.isPlaying ? "playing" : "stopped")}, volume {music.volume:0.##}, pitch {music.pitch:0.##}");
        if (GameObject.Find("Player") is { } player)
            lines.Add($"player x {player.transform.position.x:0.00}, velocity {player.GetComponent<Rigidbody2D>().velocity.x:0.##}, "
                + $"facing {player.transform.localScale.x}, move {player.GetComponent<Animator>().GetFloat("move"):0.##}");
        if (Application.hasQuit)
            lines.Add("the game has quit");
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>The chat bubbles in the shown scroll view, in order, as "prefab: text".</summary>
    public static IEnumerable<string> Bubbles()
    {
        // Content exists only while FChat is shown; otherwise the count is 0 and the list is
        // empty.
        var content = Find<Transform>("Content");
        // GetComponentInChildren finds the bubble's Text child. A Boundary bubble has none, so it
        // shows as "Boundary: ".
        return Enumerable.Range(0, content?.childCount ?? 0).Select(i => content.GetChild(i))
            .Select(b => $"{b.name}: {b.GetComponentInChildren<Text>()?.text.Trim()}");
    }

    /// <summary>
    /// Any build index other than 0 or 1 gets an empty scene.
    /// </summary>
    static void Layout(Scene scene)
    {
        clicks.Clear();
        inside.Clear();
        if (scene.buildIndex == 0)
            Title();
        else if (scene.buildIndex == 1)
            Room();
    }

    static void Title()
    {
        var menu = Make("Title").AddComponent<EnterSenceButton>();
        menu.panel = Make("Panel", menu.gameObject);
        Button("start", menu.panel, menu.OnClick);
        Button("exit", menu.panel, menu.OnClick);
        menu.loadSlider = Make("LoadSlider", menu.gameObject, false);
        menu.loadSlider.AddComponent<Slider>();
    }

    /// <summary>
    /// Creation order matters: Engine.Frame sorts behaviours by DefaultExecutionOrder with a stable
    /// sort, so behaviours of equal order step in the order they are made here. Fields are set
    /// before the first frame runs.
    /// </summary>
    static void Room()
    {
        var canvas = Make("Canvas");
        var controller = canvas.AddComponent<ButtonController>();
        var talkCanvas = Make("TalkCanvas", canvas, false);
        var talkButton = Make("TalkButton", canvas, false);
        // Inactive panels stay out of GameObject.Find and Show until something activates them.
        controller.STCanvas = Make("SelectCanvas", canvas, false);
        controller.phoneImg = Make("Phone", canvas, false);
        controller.lampLight = Make("Lamp");

        var player = Make("Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Collider2D>();
        player.AddComponent<Animator>();
        var walk = player.AddComponent<Player_Walk>();
        (walk.speed, walk.talkCanvas, walk.phonePanel) = (3, talkCanvas, controller.phoneImg);
        var dialog = player.AddComponent<DialogSystem>();
        // Takes every .txt under Dialogue beside the program, sorted so the list order does not
        // depend on the file system. Each becomes a TextAsset named by its file name.
        dialog.textFiles = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Dialogue"), "*.txt").Order()
            .Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToList();
        (dialog.face1, dialog.face2, dialog.face3) = (new Sprite { name = "C" }, new Sprite { name = "A" }, new Sprite { name = "D" });
        (dialog.textSpeed, dialog.talkCanvas, dialog.selectCanvas) = (0.05f, talkCanvas, controller.STCanvas);
        dialog.dialogText = Make("DialogText", talkCanvas).AddComponent<Text>();
        dialog.faceImg = Make("Face", talkCanvas).AddComponent<Image>();
        dialog.ST1 = Button("Selectbut1", controller.STCanvas, controller.OnClick).AddComponent<Text>();
        dialog.ST2 = Button("Selectbut2", controller.STCanvas, controller.OnClick).AddComponent<Text>();
        (dialog.ST1.text, dialog.ST2.text) = ("Switch the lamp", "Leave it");

        var music = Make("Music");
        controller.musicControllor = music.AddComponent<AudioSource>();
        music.AddComponent<MusicControllor>();

        // One NPC per dialog file, named like the file, so "enter Alice" reaches the NPC whose
        // file is Alice.txt. All NPCs share one talk canvas and one talk button.
        foreach (var file in dialog.textFiles)
        {
            var npc = Make(file.name);
            npc.AddComponent<Collider2D>();
            var talk = npc.AddComponent<TalkButton>();
            (talk.talkCanvas, talk.talkButton) = (talkCanvas, talkButton);
        }
        // A trigger with no behaviour of its own: touching it messages only the player's side.
        Make("Collider").AddComponent<Collider2D>();

        var b = Make("BButton", canvas).AddComponent<BButton>();
        (b.talkCanvas, b.talkButton, b.selectCanvas) = (talkCanvas, talkButton, controller.STCanvas);
        // Registered by hand because BButton is clicked through IPointerClickHandler, not through
        // a handler that takes the button object.
        clicks["BButton"] = () => b.OnPointerClick(new PointerEventData());
        foreach (var (name, speed) in new[] { ("Left", -3f), ("Right", 3f) })
        {
            var touch = Make(name, canvas).AddComponent<TouchButton>();
            (touch.speed, touch.player) = (speed, player);
        }

        // Every button below shares controller.OnClick; only the button object passed in differs.
        Button("PhoneBut", canvas, controller.OnClick);
        Button("HomeBut", canvas, controller.OnClick);
        Button("ReturnBut", controller.phoneImg, controller.OnClick);
        Button("Chatbut", controller.phoneImg, controller.OnClick);
        Button("SetBut", controller.phoneImg, controller.OnClick);
        // Chat and Settings hang under Phone, and FChat under Chat, so hiding a parent hides
        // everything below it from Find and from the frame loop.
        controller.chatImg = Make("Chat", controller.phoneImg, false);
        Button("FChatbut", controller.chatImg, controller.OnClick);
        controller.FChatImg = Make("FChat", controller.chatImg, false);
        Button("ReturnBut2", controller.FChatImg, controller.OnClick);
        controller.setImg = Make("Settings", controller.phoneImg, false);
        Button("ReturnBut3", controller.setImg, controller.OnClick);
        controller.slider = Make("Volume", controller.setImg).AddComponent<Slider>();

        // On FChat, so ChatSystem steps only while FChat and its parents are shown. Engine.Frame
        // also drops its coroutines once their owner is hidden.
        var chat = controller.FChatImg.AddComponent<ChatSystem>();
        chat.textFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Chat.txt")));
        chat.chatSpeed = 0.5f;
        // Built with a RectTransform in place of its Transform, plus a GridLayoutGroup. It starts
        // 400 high, which is the height the chat test checks before any bubbles.
        chat.scrolContent = Make("Content", controller.FChatImg, true, typeof(RectTransform), typeof(GridLayoutGroup)).transform;
        chat.scrolContent.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 400);
        chat.scrolContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(300, 40);
        // Prefabs are assets, not scene objects: their holder stays inactive.
        var prefabs = Make("Prefabs", null, false);
        (chat.FChatPrefab, chat.MChatPrefab, chat.boundaryPrefab) = (Bubble("F", prefabs, true), Bubble("M", prefabs, true), Bubble("Boundary", prefabs, false));
        controller.CSTCanvas = chat.CSTCanvas = Make("CSTCanvas", controller.FChatImg, false);
        chat.CSTtext1 = Button("ChatSelectBut1", chat.CSTCanvas, controller.OnClick).AddComponent<Text>();
        chat.CSTtext2 = Button("ChatSelectBut2", chat.CSTCanvas, controller.OnClick).AddComponent<Text>();
    }

    /// <summary>
    /// The new object joins the scene's object list when constructed; a null parent leaves it a
    /// root, and active is applied last.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true, params Type[] components)
    {
        var made = new GameObject(name, components);
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        return made;
    }

    /// <summary>A button whose click calls onClick with the button, as its Button's listener in the scene would.</summary>
    static GameObject Button(string name, GameObject parent, Action<GameObject> onClick)
    {
        // The lambda captures this object, so a click hands onClick the button itself.
        var button = Make(name, parent);
        clicks[name] = () => onClick(button);
        return button;
    }

    static GameObject Bubble(string name, GameObject parent, bool hasText)
    {
        var bubble = Make(name, parent, true, typeof(RectTransform));
        // Every bubble is 300 by 60, and only bubbles with text get a child named Text.
        bubble.GetComponent<RectTransform>().sizeDelta = new Vector2(300, 60);
        if (hasText)
            Make("Text", bubble).AddComponent<Text>();
        return bubble;
    }
}
