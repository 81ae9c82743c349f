/*
 * Checks turns, Player 2's stepping, the win message, the camera's zoom and pan, and the hero's
 * mana display. Each test starts from Play.Load, either as the host with two clients or, with
 * clients: 0, as the client. The other player's End Turn is simulated with
 * Play.OtherPlayerEndsTurn, and Step moves Player 2 by one key press.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;
using TMPro;

public class GameTests
{
    /// <summary>
    /// Looked up on each use, so it finds the Player 2 of the latest Play.Load.
    /// </summary>
    static P2 Player => GameObject.Find("Player 2").GetComponent<P2>();

    // A key pressed for a frame, then the move's cooldown.
    static Vector3 Step(KeyCode key)
    {
        // Press holds the key for one frame and runs one more; the 30 frames after that let the
        // step finish before the position is read.
        Play.Press(key);
        Engine.RunFrames(30);
        return Player.transform.position;
    }

    [Fact]
    public void EndTurnWaitsForTheOtherPlayerAndANewTurnDecaysAndDealsCards()
    {
        Play.Load("Game");
        CardDeckController deck = Play.Deck;
        // One tile is placed and one card prepared, with its tile carried when the turn ends; the
        // carried tile is gone after that.
        Play.Place(Play.Hand[0], 1.5f, 0, 2);
        Play.Prepare(Play.Hand[0], 2);
        GameObject carried = Play.Create(0, 3);
        deck.EndTurn();
        Engine.RunFrame();
        Assert.False(carried);
        Assert.True(deck.waitingScreen.activeSelf);
        Assert.False(deck.IsPlayerTurn() || Player.IsPlayerTurn());
        // Not its turn: ignored.
        deck.EndTurn();
        Assert.False(deck.IsPlayerTurn());

        // The hand size is read each time the other player's End Turn arrives; from the second
        // round on, this player ends its turn first.
        int[] hands = new int[3];
        for (int turn = 0; turn < 3; turn++)
        {
            if (turn > 0) deck.EndTurn();
            Play.OtherPlayerEndsTurn();
            hands[turn] = Play.Hand.Length;
        }
        Assert.Equal(new[] { 6, 8, 6 }, hands);
        Assert.False(deck.waitingScreen.activeSelf);
        Assert.True(deck.IsPlayerTurn() && Player.IsPlayerTurn());
        Assert.Equal("Tiles: 3 | Effects: 3", Program.Energy());
    }

    [Fact]
    public void PlayerTwoStepsOnTheClientInItsTurn()
    {
        Play.Load("Game", clients: 0);
        // Before its turn the client does not move; in its turn, W moves it up half a unit.
        Assert.Equal(0, Step(KeyCode.W).y);
        Play.OtherPlayerEndsTurn();
        Assert.Equal(0.5f, Step(KeyCode.W).y);
    }

    [Fact]
    public void PlayerTwoTurnsAtAWallKeepingItsStepAndStopsAfterThreeSteps()
    {
        Play.Load("Game", clients: 0);
        Play.OtherPlayerEndsTurn();
        Animator animator = Player.GetComponent<Animator>();
        Assert.Equal("(0.00, 0.50, 0.00)", Step(KeyCode.W).ToString());
        Assert.Equal("(-0.50, 0.50, 0.00)", Step(KeyCode.A).ToString());
        // A wall blocks the second W: the player stays put but faces direction 2, and the blocked
        // try does not use up a step.
        Assert.Equal("(-0.50, 0.50, 0.00)", Step(KeyCode.W).ToString());
        Assert.Equal(2, animator.GetInteger("direction"));
        Assert.Equal("(0.00, 0.50, 0.00)", Step(KeyCode.D).ToString());
        // After the three steps W, A and D, S moves nothing but still turns the player to
        // direction 1.
        Assert.Equal("(0.00, 0.50, 0.00)", Step(KeyCode.S).ToString());
        Assert.Equal(1, animator.GetInteger("direction"));

        // On the host it never moves, even in its turn.
        Play.Load("Game");
        Play.Deck.EndTurn();
        Play.OtherPlayerEndsTurn();
        Assert.True(Player.IsPlayerTurn());
        Assert.Equal(0, Step(KeyCode.W).y);
    }

    [Fact]
    public void LeavingEveryRoomLogsWin()
    {
        // As the client in its turn, two steps right take Player 2 from x 0 to 0.5 and then to 1,
        // and only the second logs WIN.
        Play.Load("Game", clients: 0);
        Play.OtherPlayerEndsTurn();
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Step(KeyCode.D);
            Assert.DoesNotContain("WIN", log.ToString());
            Assert.Equal(1, Step(KeyCode.D).x);
            Assert.Contains("WIN", log.ToString());
        }
        finally
        {
            // Restores the console even when an assertion throws, so later tests write to it
            // again.
            Console.SetOut(console);
        }
    }

    [Fact]
    public void TheScrollWheelZoomsTheCameraWithinItsLimitsAndTheRightButtonPans()
    {
        Play.Load("Game");
        Camera camera = Camera.main;
        // Each scroll value is set for one frame: 1 zooms in to 4, and 10 and -10 end at 0.5 and
        // 6.5, the limits the test name refers to.
        float[] sizes = new[] { 1f, 10, -10 }.Select(scroll =>
        {
            Input.SetAxis("Mouse ScrollWheel", scroll);
            Engine.RunFrame();
            return camera.orthographicSize;
        }).ToArray();
        Assert.Equal(new[] { 4, 0.5f, 6.5f }, sizes);

        // Holding the right button with Mouse X at 1 for a frame moves the camera left by 10 × 6.5
        // / 60, about 1.083, so panning scales with the zoom size.
        Input.SetMouseButton(1, true);
        Input.SetAxis("Mouse X", 1);
        Engine.RunFrame();
        Assert.Equal(-10 * 6.5f / 60, camera.transform.position.x, 4);
    }

    [Fact]
    public void SetManaWritesTheManaAndScalesTheBar()
    {
        Play.Load("Game");
        HeroUI hero = GameObject.Find("Hero UI").GetComponent<HeroUI>();
        // With 3 of 10 mana, the text reads 3 / 10 and the bar's x scale is 3 / 10 = 0.3.
        hero.SetMana(3, 10);
        Assert.Equal("3 / 10", hero.transform.Find("board").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(0.3f, hero.transform.Find("bar").localScale.x, 5);
    }
}
