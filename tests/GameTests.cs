/*
 * Builds each scene through Scenes.Build and drives it with Host commands and fixed 0.02 s frames,
 * then checks lives, the last level result and the active scene name. The tests share static
 * engine state, so parallel runs are turned off and every test starts by rebuilding a scene. Until
 * bounds each wait for a game's timing, while Frames runs a fixed count. Helpers such as
 * RisenMole, WatchSequence and ChooseCup read positions, sprite names or alpha values to find what
 * the player should act on next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays each game from its start through the example's scenes and the stand-in's frames, reading
/// what a player would see.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Same names and order as the pieces built in Scenes.SimonScene.
    /// </summary>
    static readonly string[] SimonPieces = { "Green", "Red", "Yellow", "Blue" };

    static PlayerManager Player => PlayerManager.instance;

    static string Scene => SceneManager.GetActiveScene().name;

    static GameObject Find(string name) => Host.Find(name);

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(0.02f);
    }

    /// <summary>
    /// Invariant formatting writes decimals with a point, matching the invariant parse in Host.
    /// Each click also runs two frames.
    /// </summary>
    static void Click(Vector3 at) => Host.Run(FormattableString.Invariant($"click {at.x} {at.y}"));

    /// <summary>Runs frames until the condition holds, at most a minute of play.</summary>
    static void Until(Func<bool> condition)
    {
        // 3000 frames of 0.02 s is 60 s. The condition is checked once more after the loop, so the
        // assert fails if it never held.
        for (int i = 0; i < 3000 && !condition(); i++) Engine.Step(0.02f);
        Assert.True(condition());
    }

    static void AssertWon()
    {
        Assert.Equal(PlayerManager.LastLevelResult.Win, Player.lastLevelResult);
        Assert.Equal("TransitionScene", Scene);
    }

    static void AssertNotWon(string scene)
    {
        Assert.Equal(PlayerManager.LastLevelResult.Lose, Player.lastLevelResult);
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void MainMenuStartGameRestoresLifesAndLoadsTransitionScene()
    {
        Scenes.Build("MainMenu");
        // One frame is run first so the level has started. The test below shows that input before
        // then changes nothing.
        Frames(1);
        Player.SubtractLifes();
        Host.Run("call Menu StartGame");
        Assert.Equal(Player.maxLifes, Player.lifes);
        Assert.Equal("TransitionScene", Scene);
    }

    [Fact]
    public void NothingReactsBeforeTheLevelStarts()
    {
        Scenes.Build("DragAndDrop");
        // No frame has run yet, so the drag leaves Red1 at its starting (100, 100).
        Host.Run("drag Red1 100 400");
        Assert.Equal(new Vector3(100, 100, 0), Find("Red1").transform.position);

        Scenes.Build("Platformer");
        Host.Run("hit Player Spikes");
        Host.Run("touch Player WinZone");
        Frames(1);
        Assert.Equal(3, Player.lifes);
        AssertNotWon("Platformer");
    }

    [Fact]
    public void DragAndDropEachPieceInItsZoneWins()
    {
        Scenes.Build("DragAndDrop");
        Frames(1);
        foreach (var (piece, zone) in new[] { ("Red1", "RedZone"), ("Red2", "RedZone"), ("Blue1", "BlueZone") })
        {
            var at = Find(zone).transform.position;
            Host.Run(FormattableString.Invariant($"drag {piece} {at.x} {at.y}"));
            // The drag puts the piece on the zone's centre, but nothing counts it yet: contacts
            // come only from touch commands.
            Assert.Equal(at, Find(piece).transform.position);
            Frames(1);
            AssertNotWon("DragAndDrop");
            // The touch is sent after the check, so a level still not won at this point proves
            // that placement alone does not count.
            Host.Run($"touch {piece} {zone}");
        }
        Frames(1);
        AssertWon();
    }

    [Fact]
    public void DragAndDropPieceThatLeavesItsZoneNoLongerCounts()
    {
        Scenes.Build("DragAndDrop");
        Frames(1);
        Host.Run("touch Red1 RedZone");
        Host.Run("touch Red2 RedZone");
        // Red2 enters and then leaves, so the red zone holds only Red1 and the level must not be
        // won until Red2 touches again.
        Host.Run("leave Red2 RedZone");
        Host.Run("touch Blue1 BlueZone");
        Frames(1);
        AssertNotWon("DragAndDrop");
        Host.Run("touch Red2 RedZone");
        Frames(1);
        AssertWon();
    }

    static GameObject RisenMole(string sprite)
    {
        GameObject risen = null;
        // The lambda assigns risen as a side effect, so after Until it holds the first mole with
        // the given sprite at localPosition.y 0.
        Until(() => (risen = Enumerable.Range(1, 3).Select(i => Find("Mole" + i)).FirstOrDefault(mole =>
            mole.transform.localPosition.y == 0 && mole.GetComponent<SpriteRenderer>().sprite.name == sprite)) != null);
        return risen;
    }

    [Fact]
    public void MoleTenEnemiesHitWhileUpWin()
    {
        Scenes.Build("Mole");
        for (int hits = 0; hits < 10; hits++)
        {
            AssertNotWon("Mole");
            var mole = RisenMole("enemy");
            // RisenMole already runs frames through Until, so no Frames call is needed between
            // hits.
            Click(mole.transform.position);
            Assert.Equal("explode", mole.GetComponent<SpriteRenderer>().sprite.name);
        }
        Frames(1);
        AssertWon();
        Assert.Equal(3, Player.lifes);
    }

    [Fact]
    public void MoleAllyHitCostsALife()
    {
        Scenes.Build("Mole");
        Click(RisenMole("ally").transform.position);
        Assert.Equal(2, Player.lifes);
        AssertNotWon("Mole");
    }

    [Fact]
    public void PaletteBouncesTheBallAndTheNextClickPlacesANewOne()
    {
        Scenes.Build("Palette");
        Frames(1);
        Click(new Vector3(1, 2, 0));
        Assert.Equal(new Vector2(1, 2), (Vector2)Find("Palette(Clone)").transform.position);
        Host.Run("hit Palette(Clone) Ball");
        // The hit takes the ball's vertical velocity to exactly 10, with no frame run.
        Assert.Equal(10, Find("Ball").GetComponent<Rigidbody2D>().velocity.y);
        // The paddle clone is gone right after the hit, so the next click can place a new one.
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Palette(Clone)");
        Click(new Vector3(4, 4, 0));
        Frames(1);
        Assert.Equal(new Vector2(4, 4), (Vector2)Find("Palette(Clone)").transform.position);
    }

    [Fact]
    public void PaletteNoSecondPaddleWhileOneStands()
    {
        Scenes.Build("Palette");
        Frames(1);
        Click(new Vector3(1, 2, 0));
        // The second click comes while the first paddle still stands, so only the one at (1, 2)
        // may exist afterwards.
        Click(new Vector3(4, 4, 0));
        Frames(1);
        Assert.Single(Engine.Objects, o => o.name == "Palette(Clone)");
        Assert.Equal(new Vector2(1, 2), (Vector2)Find("Palette(Clone)").transform.position);
    }

    [Fact]
    public void PlatformerFlungOppositeThePointerThenWinZoneWins()
    {
        Scenes.Build("Platformer");
        Frames(1);
        Host.Run("mouse 0 0");
        Host.Run("press");
        Frames(1);
        // The press starts at (0, 0) and is dragged to (-1, -1). The fling should go the other
        // way, so both velocity components become positive.
        Host.Run("mouse -1 -1");
        Frames(2);
        Host.Run("release");
        Frames(1);
        var body = Find("Player").GetComponent<Rigidbody2D>();
        Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
        // Only the Umbrella test expects gravity to change, so here it stays at its default of 1.
        Assert.Equal(1, body.gravityScale);
        Host.Run("touch Player WinZone");
        AssertWon();
    }

    [Fact]
    public void PlatformerUmbrellaStopsGravityAndSpikesCostALife()
    {
        Scenes.Build("Platformer");
        Frames(1);
        Host.Run("hit Player Umbrella");
        Assert.Equal(0, Find("Player").GetComponent<Rigidbody2D>().gravityScale);
        Host.Run("hit Player Spikes");
        Assert.Equal(2, Player.lifes);
        AssertNotWon("Platformer");
    }

    [Fact]
    public void PressFastPressesCarryTheRunnerToTheFinish()
    {
        Scenes.Build("PressFast");
        var runner = Find("Runner").transform;
        // 50 frames (1 s) with no presses leave the runner at x 0.
        Frames(50);
        Assert.Equal(0, runner.position.x);
        // Five presses a second, as a person presses.
        int frame = 0;
        Until(() =>
        {
            // The press is set before Until runs the frame, so every tenth frame sees one Jump
            // press, which is 0.2 s apart.
            if (frame++ % 10 == 0) Input.PressButton("Jump");
            return Scene != "PressFast";
        });
        Assert.Equal(Find("FinishLine").transform.position.x, runner.position.x);
        AssertWon();
    }

    /// <summary>The pieces lit one after another while the sequence is shown.</summary>
    static List<GameObject> WatchSequence()
    {
        var pieces = SimonPieces.Select(Find).ToArray();
        var sequence = new List<GameObject>();
        GameObject lit = null;
        // 250 frames is 5 s of watching. A piece that stays lit over several frames is recorded
        // once, but if it goes dark and lights again it is recorded again.
        for (int i = 0; i < 250; i++)
        {
            Engine.Step(0.02f);
            // A piece counts as lit only when its alpha is exactly 1.
            var now = pieces.FirstOrDefault(p => p.GetComponent<SpriteRenderer>().color.a == 1);
            if (now != null && now != lit) sequence.Add(now);
            lit = now;
        }
        return sequence;
    }

    static void ClickBack(IEnumerable<GameObject> pieces)
    {
        foreach (var piece in pieces)
        {
            Click(piece.transform.position);
            // 0.6 s after each click, plus the two frames inside Click, leaves time for the game's
            // feedback before the next click.
            Frames(30);
        }
    }

    [Fact]
    public void SimonClickingTheShownSequenceBackWins()
    {
        Scenes.Build("Simon");
        var sequence = WatchSequence();
        Assert.Equal(3, sequence.Count);
        ClickBack(sequence.Take(2));
        AssertNotWon("Simon");
        ClickBack(sequence.Skip(2));
        AssertWon();
        Assert.Equal(3, Player.lifes);
    }

    [Fact]
    public void SimonWrongClickCostsALifeAndKeepsTheStep()
    {
        Scenes.Build("Simon");
        var sequence = WatchSequence();
        // The first piece in SimonPieces that is not sequence[0] is clicked. The full sequence is
        // then still accepted, so the wrong click costs a life without moving the step on.
        ClickBack(SimonPieces.Select(Find).Where(p => p != sequence[0]).Take(1));
        Assert.Equal(2, Player.lifes);
        ClickBack(sequence);
        AssertWon();
    }

    static void ThrowBubble()
    {
        Host.Run("mouse 0 -3");
        Host.Run("press");
        Frames(1);
        // The press starts at the spawn point (0, -3) and is pulled down by one unit, so the
        // bubble should fly upward.
        Host.Run("mouse 0 -4");
        Frames(1);
        Host.Run("release");
        Frames(1);
    }

    [Fact]
    public void ThrowBallBreakingBothTargetsWins()
    {
        Scenes.Build("ThrowBall");
        Frames(1);
        foreach (var target in new[] { "Target1", "Target2" })
        {
            ThrowBubble();
            Assert.True(Find("Bubble(Clone)").GetComponent<Rigidbody2D>().velocity.y > 0);
            AssertNotWon("ThrowBall");
            Host.Run($"touch {target} Bubble(Clone)");
            Assert.Equal("broken", Find(target).GetComponent<SpriteRenderer>().sprite.name);
            // The loop waits either for a new bubble clone or, after the last target, for the
            // scene to change.
            Until(() => Engine.Objects.Any(o => o.name == "Bubble(Clone)") || Scene != "ThrowBall");
        }
        AssertWon();
    }

    [Fact]
    public void ThrowBallBrokenTargetDoesNotCountTwice()
    {
        Scenes.Build("ThrowBall");
        Frames(1);
        ThrowBubble();
        Host.Run("touch Target1 Bubble(Clone)");
        Until(() => Engine.Objects.Any(o => o.name == "Bubble(Clone)"));
        Host.Run("touch Target1 Bubble(Clone)");
        Frames(1);
        // Touching an already broken target must not add a second bubble, which leaves exactly one
        // clone.
        Assert.Single(Engine.Objects, o => o.name == "Bubble(Clone)");
        AssertNotWon("ThrowBall");
    }

    /// <summary>Waits out the shown ball, the drop and the swaps; then clicks a cup.</summary>
    static void ChooseCup(bool withBall)
    {
        Scenes.Build("Trillero");
        // 400 frames is 8 s, covering the shown ball, the drop and the swaps. The 110 frames after
        // the click (2.2 s) let the result play out.
        Frames(400);
        var ball = Find("Ball").transform.position;
        // The ball's x is compared with each cup's x, and the first cup whose match equals
        // withBall is clicked.
        Click(Enumerable.Range(1, 3).Select(i => Find("Cup" + i).transform.position).First(cup => (cup.x == ball.x) == withBall));
        Frames(110);
    }

    [Fact]
    public void TrilleroClickingTheCupWithTheBallWins()
    {
        ChooseCup(true);
        AssertWon();
    }

    [Fact]
    public void TrilleroWrongCupCostsALifeAndLoadsNoScene()
    {
        ChooseCup(false);
        Assert.Equal(2, Player.lifes);
        AssertNotWon("Trillero");
    }
}
