using System.Linq;
using Xunit;
using UnityEngine;

public class CardTests
{
    [Fact]
    public void NoCardShowsOneEffectTwice()
    {
        Play.Load("Game");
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
        Play.Place(Play.Hand[0], 1.5f, 0, 0, 2);
        Play.Place(Play.Hand[0], 3, 0, 0, 2);
        Play.Place(Play.Hand[0], 4.5f, 0, 2);
        Assert.Equal("Tiles: 0 | Effects: 3", Program.Energy());
        Assert.Equal(2, Play.Hand.Length);

        Play.Hand[0].PointerClick();
        Engine.RunFrame();
        Assert.False(Play.BuilderOpen);
    }
}
