/*
 * Plays the game through Host.Run from a freshly opened title scene in each test, then asserts on
 * what a player would see: shown objects found by name, component values, dialog portrait and
 * text, and chat bubbles. Play fails a test at the first command Run rejects. Begin drops objects
 * and coroutines but not held keys, time or the quit flag, so tests that hold a key release it
 * before they end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays typed commands through the start, from the title scene, and checks what a player sees.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test starts by reloading the title scene.
    /// </summary>
    public GameTests() => Host.Begin();

    /// <summary>
    /// Asserting null stops the test at any unknown command or at a target that isn't shown.
    /// </summary>
    static void Play(params string[] commands)
    {
        foreach (var command in commands)
            Assert.Null(Host.Run(command));
    }

    /// <summary>
    /// The 50 frames of "wait 1" cover an async load, which rises 0.1 per frame to 0.9 and switches
    /// the frame after.
    /// </summary>
    static void Room() => Play("click start", "wait 1");
    /// <summary>
    /// Separate commands, each followed by 5 frames, so key-down and key-up each land in their own
    /// frame before Input.EndFrame clears them.
    /// </summary>
    static void Key(string key) => Play("press " + key, "release " + key);
    static bool Shown(string name) => GameObject.Find(name) != null;
    /// <summary>
    /// Only for shown objects; for a hidden one Find returns null and the call throws.
    /// </summary>
    static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();
    static bool Sound => Get<AudioSource>("Music").isPlaying;
    static string Dialog => Get<Image>("Face").sprite.name + " " + Get<Text>("DialogText").text.Trim();
    static Transform Player => GameObject.Find("Player").transform;
    static float Velocity => Get<Rigidbody2D>("Player").velocity.x;
    static float Move => Get<Animator>("Player").GetFloat("move");

    /// <summary>Enters the NPC and clicks B through two lines to the "?" line of its file.</summary>
    static void Ask(string npc) => Play(Enumerable.Repeat("click BButton", 5).Prepend("enter " + npc).ToArray());

    [Fact]
    public void TitleStartLoadsTheRoomWithProgressAndExitQuits()
    {
        Play("click start");
        Assert.False(Shown("Panel"));
        // Read after the click's 5 frames, while a load rising 0.1 per frame is still below its
        // 0.9 cap.
        Assert.InRange(Get<Slider>("LoadSlider").value, 0.1f, 0.9f);
        Play("wait 1");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        // Reopens the title, because the start click hid the panel that holds exit.
        Host.Begin();
        Play("click exit");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void KeysWalkBothWaysWithSoundUnlessTalkOrPhoneIsShown()
    {
        Room();
        Play("press D");
        // Velocity 3 is the walk speed Room sets on Player_Walk.
        Assert.Equal((3f, 1f, 3f, true), (Velocity, Player.localScale.x, Move, Sound));
        Play("release D", "press LeftArrow");
        Assert.Equal((-3f, -1f), (Velocity, Player.localScale.x));
        Play("release LeftArrow");
        Assert.Equal((0f, false), (Velocity, Sound));
        Play("press D", "click PhoneBut", "release D");
        Assert.Equal((0f, false), (Velocity, Sound));
        Play("click ReturnBut");

        Play("click PhoneBut", "press A");
        Assert.Equal(0f, Velocity);
        // With the talk canvas opened by B inside Alice's trigger, D moves nothing.
        Play("release A", "click ReturnBut", "enter Alice", "press B", "release B", "press D");
        Assert.Equal(0f, Velocity);
        // Held keys outlive the test, so D is released here.
        Play("release D");
    }

    [Fact]
    public void StopZoneSilencesAndFreezesTheWalkUntilLeft()
    {
        Room();
        // "Collider" is the plain trigger Room makes; inside it the walk keeps its velocity but
        // has no move value and no sound.
        Play("enter Collider", "press D");
        Assert.Equal((3f, 0f, false), (Velocity, Move, Sound));
        Play("exit Collider");
        Assert.Equal((3f, true), (Move, Sound));
        Play("release D");
    }

    [Fact]
    public void TouchButtonMovesAndFacesTheWayWhileHeldUnlessThePhoneIsShown()
    {
        Room();
        Play("down Left");
        Assert.True(Player.position.x < 0);
        Assert.Equal((-1f, 1f, true), (Player.localScale.x, Move, Sound));
        Play("up Left");
        var x = Player.position.x;
        // 10 frames with the button up must leave the position where it was.
        Play("wait 0.2");
        Assert.Equal((x, 0f, false), (Player.position.x, Move, Sound));

        // With the phone shown, holding Right must not move the player.
        Play("click PhoneBut", "down Right", "up Right");
        Assert.Equal(x, Player.position.x);
    }

    [Fact]
    public void TalkButtonShowsInsideTheTriggerAndBOpensTheTalk()
    {
        Room();
        // Outside every trigger, B opens nothing.
        Key("B");
        Assert.False(Shown("TalkCanvas"));
        Play("enter Bob");
        Assert.True(Shown("TalkButton"));
        Play("exit Bob");
        Assert.False(Shown("TalkButton"));
        Play("enter Bob", "press B");
        Assert.True(Shown("TalkCanvas"));
        Play("release B");
    }

    [Fact]
    public void BTypesTheNpcsLinesWithPortraitsSkipsAsksAndRewinds()
    {
        Room();
        Play("enter Alice", "press B");
        // Only the first letters are typed within the 5 frames after the press, with textSpeed
        // 0.05.
        Assert.Equal("C He", Dialog);
        Play("release B", "press B");
        Assert.Equal("C Hello, I am Alice. This is my room.", Dialog);
        Play("release B");
        Key("B");
        Play("wait 2");
        Assert.Equal("A It is a bit dark in here.", Dialog);
        Key("B");
        Assert.True(Shown("SelectCanvas"));
        Play("wait 2");
        Key("B");
        Play("wait 2");
        Assert.Equal("D Thanks, see you later.", Dialog);
        Key("B");
        Key("B");
        Assert.False(Shown("TalkCanvas") || Shown("SelectCanvas"));
        Play("press B");
        // Past the end, B starts the file again from its first line.
        Assert.Equal((true, "C He"), (Shown("TalkCanvas"), Dialog));
        Play("release B");
    }

    [Fact]
    public void BButtonClickOpensTypesSkipsAndClosesPastTheEnd()
    {
        Room();
        Play("enter Bob", "click BButton");
        // Bob's file opens with portrait D.
        Assert.Equal("D Bo", Dialog);
        Play("click BButton");
        Assert.Equal("D Bob here. The lamp is new.", Dialog);
        Play(Enumerable.Repeat("click BButton", 5).ToArray());
        Assert.True(Shown("TalkCanvas"));
        Play("click BButton");
        Assert.False(Shown("TalkCanvas"));
        Play("click BButton");
        Assert.Equal("D Bo", Dialog);
    }

    [Fact]
    public void LampChoiceSwitchesTheLampOrOnlyCloses()
    {
        Room();
        Ask("Alice");
        Assert.True(Shown("SelectCanvas"));
        Play("click Selectbut2");
        Assert.Equal((false, true), (Shown("SelectCanvas"), Shown("Lamp")));
        // Leaves Alice's trigger so that only Bob's is inside while asking him.
        Play("exit Alice");
        Ask("Bob");
        // The first choice hides the Lamp, which Room makes shown.
        Play("click Selectbut1");
        Assert.Equal((false, false), (Shown("SelectCanvas"), Shown("Lamp")));
    }

    [Fact]
    public void PhonePanelsOpenAndClose()
    {
        Room();
        Play("click PhoneBut", "click Chatbut", "click FChatbut");
        Assert.True(Shown("Phone") && Shown("Chat") && Shown("FChat"));
        Play("click ReturnBut2", "click SetBut");
        Assert.Equal((false, true), (Shown("FChat"), Shown("Settings")));
        Play("click ReturnBut3");
        Assert.Equal((false, true), (Shown("Settings"), Shown("Phone")));
        Play("click ReturnBut");
        Assert.False(Shown("Phone"));
    }

    [Theory]
    [InlineData("ChatSelectBut1", "Yes, it is on.")]
    [InlineData("ChatSelectBut2", "No, it is off.")]
    public void ChatPostsBubblesInOrderPausesOnTheChoiceAndResumes(string button, string answer)
    {
        Room();
        // After 25 frames only the first bubble is posted, with chatSpeed 0.5.
        Play("click PhoneBut", "click Chatbut", "click FChatbut", "wait 0.5");
        Assert.Equal(new[] { "F: Hi! Are you home yet?" }, Host.Bubbles());
        Play("wait 2.5");
        string[] before = { "F: Hi! Are you home yet?", "M: Just got in.", "Boundary: ", "F: Is the lamp on?" };
        Assert.Equal(before, Host.Bubbles());
        Assert.Equal(("Yes, it is on.", "No, it is off."), (Get<Text>("ChatSelectBut1").text.Trim(), Get<Text>("ChatSelectBut2").text.Trim()));
        var content = Get<RectTransform>("Content");
        Assert.Equal(400f, content.sizeDelta.y);

        Play("click " + button, "wait 2");
        Assert.False(Shown("CSTCanvas"));
        Assert.Equal(before.Append("M: " + answer).Append("F: OK, good night!").Append("M: Night!"), Host.Bubbles());
        // Content has grown from 400 with the three bubbles after the choice.
        Assert.Equal(700f, content.sizeDelta.y);
    }

    [Fact]
    public void VolumeSliderStartsFullAndSetsTheMusicVolume()
    {
        Room();
        Play("click PhoneBut", "click SetBut");
        Assert.Equal(1f, Get<Slider>("Volume").value);
        // Goes through the Slider setter, whose change reaches the music volume.
        Play("slider 0.25");
        Assert.Equal(0.25f, Get<AudioSource>("Music").volume);
    }

    [Fact]
    public void HomeGoesBackToTheTitle()
    {
        Room();
        Play("click HomeBut", "wait 1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Shown("Panel"));
    }

    [Fact]
    public void MusicPlaysClipsByTheNameBeforeTheFirstSpace()
    {
        Room();
        var music = Get<AudioSource>("Music");
        // A name containing a space matches no clip, while "walk" finds "walk 01".
        MusicControllor.instance.PlayBGM("walk 01");
        Assert.False(music.isPlaying);
        MusicControllor.instance.PlayBGM("walk");
        Assert.Equal(("walk 01", true), (music.clip.name, music.isPlaying));
        MusicControllor.instance.StopBGM();
        Assert.False(music.isPlaying);
        MusicControllor.instance.ChangeFrequens(1.5f);
        Assert.Equal(1.5f, music.pitch);
    }
}
