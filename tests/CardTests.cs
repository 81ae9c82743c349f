/*
 * Checks the host's hand of cards in the Game scene: the fan layout, hovering, opening the room
 * builder by clicking a tile card, latching effects to grid cells, entrance markers and tile-play
 * energy. Each test starts from Play.Load, then makes pointer calls on Card, EffectUI and Entrance
 * and runs counted Engine frames, so the frame counts set how far each animation has run. Program
 * supplies the hand, a card's effects and layout, and the energy text.
 */
using System.Linq;
using Xunit;
using UnityEngine;

public class CardTests
{
    [Fact]
    public void TheHandIsFannedAndHoveringACardGrowsItAndParts()
    {
        Play.Load("Game");
        Card[] hand = Play.Hand;
        Transform deck = Play.Deck.transform;
        // The opening hand has five cards spread evenly around the centre, with the outer two at
        // -260 and 260.
        Assert.Equal(-260, hand[0].transform.localPosition.x, 2);
        Assert.Equal(260, hand[4].transform.localPosition.x, 2);
        // The middle card sits more than 40 higher than the first, so the fan curves upwards.
        Assert.True(hand[2].transform.localPosition.y > hand[0].transform.localPosition.y + 40);
        // These read the quaternion's z part, so only the sign matters: the leftmost card is
        // turned one way and the rightmost the other.
        Assert.True(hand[0].transform.rotation.z > 0.05f && hand[4].transform.rotation.z < -0.05f);
        Assert.Equal("Tiles: 3 | Effects: 3", Program.Energy());

        // With no card hovered for a second the deck slides down.
        Engine.RunFrames(130);
        Assert.Equal(-700, deck.localPosition.y, 2);

        // Hovering the middle card for 61 frames grows it past 1.4, pushes its neighbours out
        // beyond ±300 and raises the deck back to -400.
        hand[2].PointerEnter();
        Engine.RunFrames(61);
        Assert.True(hand[2].transform.localScale.x > 1.4f);
        Assert.True(hand[1].transform.localPosition.x < -300 && hand[3].transform.localPosition.x > 300);
        Assert.Equal(-400, deck.localPosition.y, 2);
    }

    [Fact]
    public void ClickingATileCardOpensTheBuilderOnOnesOwnTurnAndARightClickCancels()
    {
        Play.Load("Game");
        // A card with exactly two effects, so the preview and two effects all move together.
        Card card = Play.Hand.First(c => Play.Effects(c).Length == 2);
        Transform canvas = GameObject.Find("Canvas").transform, home = card.transform.Find("Effects");
        RoomUI preview = Play.Layout(card).GetComponent<RoomUI>();
        EffectUI[] effects = Play.Effects(card);
        Transform[] moving = effects.Select(e => e.transform).Append(preview.transform).ToArray();
        // The preview and the effects set off from where they are, with no jump.
        card.PointerClick();
        // The first frame applies the click, and the next one must already move each object by no
        // more than 40.
        Engine.RunFrame();
        AssertMovesLittle(moving, Engine.RunFrame);
        // 89 more frames make 91 in all, the same wait Play.Open uses, by which time the builder
        // is open.
        Engine.RunFrames(89);
        Assert.True(Play.BuilderOpen);
        Assert.Same(canvas, preview.transform.parent);
        // The preview is shown at four times its size above the canvas centre, and the effects
        // park far to the right.
        Assert.Equal(4, preview.transform.localScale.x, 2);
        Assert.Equal("(0.00, 100.00, 0.00)", preview.transform.localPosition.ToString());
        Assert.All(effects, e => Assert.True(e.transform.parent == canvas && e.transform.position.x > 1700));

        // They ease back from the side, with no jump.
        AssertMovesLittle(effects.Select(e => e.transform).ToArray(), () => Play.Click(1));
        // Play.Click(1) ran two frames inside that step; by then the builder is closed and each
        // effect is back under the card's Effects holder.
        Assert.False(Play.BuilderOpen);
        Assert.All(effects, e => Assert.Same(home, e.transform.parent));

        // After End Turn it is not this player's turn, so a click opens no builder.
        Play.Deck.EndTurn();
        card.PointerClick();
        Engine.RunFrame();
        Assert.False(Play.BuilderOpen);
    }

    /// <summary>
    /// Sums the x and y movement of each transform across the step and ignores z; for example, a
    /// move of (30, 15) gives 45 and fails the limit of 40.
    /// </summary>
    static void AssertMovesLittle(Transform[] moving, System.Action step)
    {
        Vector3[] before = moving.Select(t => t.position).ToArray();
        step();
        for (int i = 0; i < moving.Length; i++)
            Assert.InRange(System.Math.Abs(moving[i].position.x - before[i].x) + System.Math.Abs(moving[i].position.y - before[i].y), 0, 40);
    }

    [Fact]
    public void ASelectedEffectLatchesOntoTheGridCellItIsDraggedTo()
    {
        Play.Load("Game");
        Card card = Play.Hand.First(c => Play.Effects(c).Length > 0);
        EffectUI effect = Play.Effects(card)[0];
        card.PointerClick();
        // Ten frames after the click the effect is still on its way to the side, so latching
        // leaves its position at -1.
        Engine.RunFrames(10);
        // Still flying to the side: it does not latch yet.
        Play.Latch(effect, 5);
        Assert.Equal(-1, effect.GetEffectPosition());

        // This makes 101 frames in all, past the 91 of Play.Open.
        Engine.RunFrames(91);
        Play.Latch(effect, 5);
        Assert.Equal(5, effect.GetEffectPosition());
        // Latching snaps the effect onto the cell's world x.
        Assert.Equal(GameObject.Find("Grid").transform.Find("5").position.x, effect.transform.position.x);
    }

    [Fact]
    public void ClickingAnEntranceMarkerTurnsItOnAndOff()
    {
        Play.Load("Game");
        // The first marker under the card layout's Entrance holder; markers start off.
        Entrance marker = Play.Layout(Play.Hand[0]).Find("Entrance").Cast<Transform>().First().GetComponent<Entrance>();
        Assert.False(marker.IsActive());
        marker.OnClick();
        Assert.True(marker.IsActive());
        marker.OnClick();
        Assert.False(marker.IsActive());
    }

    [Fact]
    public void ACardsEffectsStayUprightWhileTheCardIsTilted()
    {
        Play.Load("Game");
        Transform card = Play.Hand[0].transform;
        Assert.True(card.rotation.z > 0.05f);
        // The effects holder's world rotation stays at zero while the card is tilted.
        Assert.Equal(0, card.Find("Effects").rotation.z, 5);
    }

    [Fact]
    public void NoCardShowsOneEffectTwice()
    {
        Play.Load("Game");
        // Each of eight rounds checks every card in the hand for a repeated effect type, then ends
        // both players' turns to deal the next hand.
        for (int turn = 0; turn < 8; turn++)
        {
            foreach (Card card in Play.Hand)
            {
                int[] types = Play.Effects(card).Select(e => e.GetEffectType()).ToArray();
                Assert.Equal(types.Distinct().Count(), types.Length);
            }
            Play.Deck.EndTurn();
            Play.OtherPlayerEndsTurn();
        }
    }

    [Fact]
    public void ThreeTilesUseUpTheTurnsTilePlays()
    {
        Play.Load("Game");
        // Tiles chain to the right of the start room: the first two have entrances 0 and 2 at x
        // 1.5 and 3, and the third has only entrance 2 at 4.5, so each left entrance meets the
        // previous right one.
        Play.Place(Play.Hand[0], 1.5f, 0, 0, 2);
        Play.Place(Play.Hand[0], 3, 0, 0, 2);
        Play.Place(Play.Hand[0], 4.5f, 0, 2);
        // Each placed tile costs one tile play and leaves the hand, taking tiles from 3 to 0 and
        // the hand from five cards to two.
        Assert.Equal("Tiles: 0 | Effects: 3", Program.Energy());
        Assert.Equal(2, Play.Hand.Length);

        // With no tile plays left, clicking a card opens no builder.
        Play.Hand[0].PointerClick();
        Engine.RunFrame();
        Assert.False(Play.BuilderOpen);
    }
}
