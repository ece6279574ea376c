/*
 * Each test builds the room from scene.yarn and plays it through Program.Run commands and a few
 * direct calls to the room's scripts, then checks positions, alphas, active flags and the shown
 * line. Time passes only in frames of Program.Step, so wait 2.5 is 125 frames. The engine's state
 * is static and shared, which relies on xUnit running the tests of one class one after another.
 * Engine.Load clears the scene, pending Invokes and the mouse before each build.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;

// The room as the program builds it, played with the player's commands.
public class GameTests
{
    /// <summary>
    /// Boltzmann arrives in about 2 s and speaks at 2.5 s, and two Continues bring his options.
    /// </summary>
    static readonly string[] Options = { "wait 2.5", "key Continue", "key Continue" };
    /// <summary>
    /// Option 2 sends Boltzmann away, and 2.6 s after the last Continue Spider is active.
    /// </summary>
    static readonly string[] SpiderCalled = { "wait 2.5", "key Continue", "key Continue", "key Option2", "key Continue", "wait 2.6" };

    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with a freshly loaded room;
    /// the path is relative to the working directory.
    /// </summary>
    public GameTests() => Program.Open("scene.yarn");

    static void Play(params string[] commands) { foreach (string command in commands) Program.Run(command); }
    /// <summary>
    /// Program.Find also sees inactive objects; a missing name makes these helpers throw
    /// NullReferenceException.
    /// </summary>
    static T Get<T>(string name) => Program.Find(name).GetComponent<T>();
    static float X(string name) => Program.Find(name).transform.position.x;
    static float Alpha(string name) => Get<SpriteRenderer>(name).color.a;
    static string Shown => Get<Text>("Text").text;
    static DialogueControl Control => Get<DialogueControl>("Dialogue");
    static DialogueRunner Runner => Get<DialogueRunner>("Dialogue");

    [Fact]
    public void CharacterArrivesThenStartsItsNode()
    {
        Play("wait 1");
        Assert.InRange(X("Boltzmann"), -7, -5);
        // wait 1 is 50 frames, half of fadeInTime 2, so Boltzmann is about halfway from -12 to 0,
        // near -6, with alpha near 0.5, and no dialogue has started yet.
        Assert.Equal(0.5, Alpha("Boltzmann"), 1);
        Assert.False(Runner.IsDialogueRunning);
        Play("wait 1.5", "key Continue");
        Assert.Equal((0f, 1f), (X("Boltzmann"), Alpha("Boltzmann")));
        Assert.Equal("My name is Boltzmann, and I have lost nothing at all.", Shown);
    }

    [Fact]
    public void CharacterLeavesThenStartsYarnAfter()
    {
        Play(Options);
        Play("key Option2", "key Continue", "wait 1");
        // Leaving mirrors arriving: after 1 s he is again near -6, and after 2.6 s he is back at
        // -12 and transparent.
        Assert.InRange(X("Boltzmann"), -7, -5);
        Play("wait 1.6");
        Assert.Equal((-12f, 0f), (X("Boltzmann"), Alpha("Boltzmann")));
        Assert.True(Program.Find("Spider").activeSelf);
    }

    [Fact]
    public void NextCharacterArrives()
    {
        Play(SpiderCalled);
        Play("wait 2.5");
        Assert.Equal(0, X("Spider"));
        Assert.Equal("I am Spider, and I dropped my key somewhere in here.", Shown);
        Assert.False(Program.Find("TwoHeads").activeSelf);
    }

    [Fact]
    public void KeysPressTheOptionAndContinueButtons()
    {
        Play(Options);
        Play("key Option1");
        Assert.Equal("A lamp, a book. Nothing of mine.", Shown);
        Play("key Continue", "key Option1");
        Assert.Equal("Farewell.", Shown);
    }

    [Fact]
    public void SpeakerSetsFontAndBoxAndIsDropped()
    {
        Play("wait 2.5");
        Assert.Equal("Good evening. Is this the lost property office?", Shown);
        Assert.Equal("Serif", Get<Text>("Text").font.name);
        Assert.Equal((-300f, -200f), (Get<RectTransform>("DialogueBox").anchoredPosition.x, Get<RectTransform>("DialogueBox").anchoredPosition.y));
    }

    [Fact]
    public void ArrowsAreShown()
    {
        Play(Options);
        Assert.True(Program.Find("MainToRightArrow").activeSelf);
        Assert.False(Program.Find("RightToMainArrow").activeSelf);
        Play("key Option1");
        Assert.True(Program.Find("RightToMainArrow").activeSelf);
    }

    [Fact]
    public void LookTurnsTheViewRight()
    {
        Play(Options);
        Play("key Option1", "wait 1.1");
        // 30 is MainToRightArrow's target x; 1.1 s leaves a margin over transitionTime 1.
        Assert.Equal(30, X("Main Camera"));
    }

    [Fact]
    public void StoryEndsFadingToTheNextPart()
    {
        Play(Options);
        Play("key Option1", "key Continue", "key Option1", "key Continue", "wait 2.6");
        Play(Options);
        Play("key Option1", "key Continue", "wait 2.6", "wait 2.5", "key Continue", "key Continue", "key Option1", "key Continue", "wait 2.6", "wait 1.1");
        Assert.Equal(-30, X("Main Camera"));
        Assert.Equal("The office closes for the night.", Shown);
        Assert.False(Get<SpriteRenderer>("Lamp").enabled);
        Assert.Null(Program.Find("Book"));
        Assert.False(Program.Find("MainToRightArrow").activeSelf);
    }

    [Fact]
    public void CameraCrossfades()
    {
        Play(Options);
        Play("key Option1", "wait 0.5");
        // Halfway through the 1 s crossfade the quad is half opaque and the camera has not moved;
        // it is at 30 only at the end, when the quad is clear again.
        Assert.Equal(0.5, Get<RawImage>("ScreenQuad").color.a, 1);
        Assert.Equal(0, X("Main Camera"));
        Play("wait 0.6");
        Assert.Equal((30f, 0f), (X("Main Camera"), Get<RawImage>("ScreenQuad").color.a));
    }

    [Fact]
    public void ArrowDarkensWhileHoveredAndChangesTheView()
    {
        Play(Options);
        Play("hover MainToRightArrow");
        // Hovering halves the arrow's red; the bare hover afterwards moves the mouse off it, and
        // red is back at 1.
        Assert.Equal(0.5f, Get<SpriteRenderer>("MainToRightArrow").color.r);
        Play("click MainToRightArrow", "hover", "wait 1.1");
        Assert.Equal(1f, Get<SpriteRenderer>("MainToRightArrow").color.r);
        Assert.Equal(30, X("Main Camera"));
    }

    [Fact]
    public void ClickedItemGrowsAndStartsItsNode()
    {
        Play("click Key", "wait 0.6");
        // 0.6 s is past the item's transitionTime of 0.5, so the big version is fully shown and
        // the small one has alpha 0.
        Assert.Equal((1f, 0f), (Alpha("KeyBig"), Alpha("Key")));
        Assert.Equal("A small brass key.", Shown);
    }

    [Fact]
    public void ShrinkItemsFadesItemsBack()
    {
        Play("click Key", "wait 0.6", "key Continue", "wait 0.3");
        // 0.3 s into the 0.5 s shrink the big version's alpha is expected near 1 - 0.3/0.5 = 0.4.
        Assert.Equal(0.4, Alpha("KeyBig"), 1);
        Play("wait 0.3");
        Assert.False(Program.Find("KeyBig").activeSelf);
        Assert.Equal(1f, Alpha("Key"));
    }

    [Fact]
    public void RemovedItemGoesWithItsBigVersion()
    {
        Play("click Key", "wait 0.6");
        Get<LostProperty>("Dialogue").Remove("Key");
        Assert.Null(Program.Find("Key"));
        Assert.Null(Program.Find("KeyBig"));
    }

    [Fact]
    public void ItemIsShown()
    {
        Assert.False(Get<SpriteRenderer>("Lamp").enabled);
        Play(Options);
        Play("key Option1");
        Assert.True(Get<SpriteRenderer>("Lamp").enabled);
    }

    [Fact]
    public void MuteIconTogglesTheMusic()
    {
        Play("click MuteIcon");
        Assert.True(Get<AudioSource>("Music").mute);
        Assert.Equal("SoundOff", Get<SpriteRenderer>("MuteIcon").sprite.name);
    }

    [Fact]
    public void RReloadsTheRoom()
    {
        Play("wait 2.5", "click MuteIcon", "key R");
        Assert.Equal((-12f, 0f), (X("Boltzmann"), Alpha("Boltzmann")));
        Assert.False(Get<AudioSource>("Music").mute);
        // The reload made a new Text, whose text is still null, and a new AudioSource that is not
        // muted.
        Assert.Null(Shown);
        Play("wait 2.5");
        Assert.Equal("Good evening. Is this the lost property office?", Shown);
    }

    [Fact]
    public void SpeakerIsTheTextBeforeTheFirstColonWithAFormat()
    {
        Play("wait 2.5");
        var ui = Get<DialogueUI>("Dialogue");
        // Text before the first colon is dropped when it is not empty, even for Nobody, who has no
        // format, while ": hi" stays whole; only Spider's format is applied, so Thin and x 300
        // remain.
        foreach (var (line, shown) in new[] { ("Spider: note: 3", "note: 3"), (": hi", ": hi"), ("Nobody: hello", "hello") })
        {
            ui.CurrentLineText = line;
            Control.SetFormat();
            Assert.Equal(shown, ui.CurrentLineText);
        }
        Assert.Equal("Thin", Get<Text>("Text").font.name);
        Assert.Equal(300, Get<RectTransform>("DialogueBox").anchoredPosition.x);
    }

    [Fact]
    public void OnlyExactTrueShowsAnArrow()
    {
        Play(Options);
        // MainToRightArrow, shown after Options, is hidden again by "True", since only exactly
        // "true" shows an arrow.
        Control.ShowMainToRightArrow("True");
        Control.ShowRightToMainArrow("true");
        Assert.False(Program.Find("MainToRightArrow").activeSelf);
        Assert.True(Program.Find("RightToMainArrow").activeSelf);
    }

    [Fact]
    public void UnknownCharacterNamesChangeNothing()
    {
        Play(Options);
        Control.NextCharacter("Spider");
        Control.Depart("Boltzmann");
        Play("wait 3");
        Assert.False(Program.Find("Spider").activeSelf);
        Assert.Equal(0, X("Boltzmann"));
    }

    [Fact]
    public void EmptyYarnAfterStartsNoDialogue()
    {
        // With an empty YarnAfter, Boltzmann's departure starts no node, so Spider is never
        // called.
        Get<Character>("Boltzmann").YarnAfter = "";
        Play(SpiderCalled);
        Assert.False(Runner.IsDialogueRunning);
        Assert.False(Program.Find("Spider").activeSelf);
    }

    [Fact]
    public void ItemsIgnoreClicksDuringDialogueAndShrinkOnlyWhenBig()
    {
        Play("wait 0.1");
        // Book was never enlarged, so this call leaves its alpha at 1; the later click on Key
        // comes during Boltzmann's line and is ignored.
        Get<ItemScript>("Book").ChangeToNormalView();
        Play("wait 0.2");
        Assert.Equal(1f, Alpha("Book"));
        Play("wait 2.3", "click Key", "wait 0.6");
        Assert.False(Program.Find("KeyBig").activeSelf);
        Assert.Equal("Good evening. Is this the lost property office?", Shown);
    }

    [Fact]
    public void LookElsewhereOnlyShrinksTheItems()
    {
        Play("click Key", "wait 0.6");
        // Look("left") shrinks the enlarged key but starts no crossfade: the camera stays at 0 and
        // the quad clear.
        Control.Look("left");
        Play("wait 0.6");
        Assert.False(Program.Find("KeyBig").activeSelf);
        Assert.Equal((0f, 0f), (X("Main Camera"), Get<RawImage>("ScreenQuad").color.a));
    }

    [Fact]
    public void CrossfadeDuringAnotherRestartsTowardTheNewSpot()
    {
        Play(Options);
        Play("key Option1", "wait 0.5");
        // Fade starts a new crossfade halfway through the one to 30; the camera never reaches 30
        // and is at -30 about 1.1 s after Fade.
        Get<FadeOut>("Dialogue").Fade();
        Play("wait 0.6");
        Assert.Equal(0, X("Main Camera"));
        Play("wait 0.5");
        Assert.Equal(-30, X("Main Camera"));
    }

    [Fact]
    public void UsedSmallItemIsRemovedWithoutItsInactiveBigVersion()
    {
        Play(SpiderCalled);
        Play(Options);
        Play("key Option1");
        // Using the key removes the small Key but leaves the inactive KeyBig in the scene, unlike
        // LostProperty.Remove in RemovedItemGoesWithItsBigVersion.
        Assert.Null(Program.Find("Key"));
        Assert.False(Program.Find("KeyBig").activeSelf);
    }

    [Fact]
    public void MuteClickedTwicePlaysAgain()
    {
        Play("click MuteIcon", "click MuteIcon");
        Assert.False(Get<AudioSource>("Music").mute);
        Assert.Equal("SoundOn", Get<SpriteRenderer>("MuteIcon").sprite.name);
    }
}
