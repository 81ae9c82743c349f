/*
 * Checks room tiles from the builder to the board: that Create Room waits until every effect is
 * latched, where a tile's entrances and effects land, how a carried tile turns red or white, and
 * placing and dropping it. It also checks how the client builds a room sent with
 * BuildRoomServerRpc. Tile layouts are compared as whole lists of names with world positions taken
 * from Children.
 */
using System.Linq;
using Xunit;
using UnityEngine;
using Unity.Netcode;

public class RoomTests
{
    /// <summary>
    /// Lists only active children, each as its name and world position, so closed entrances and
    /// opened walls are left out.
    /// </summary>
    static string[] Children(GameObject room, string holder) =>
        room.transform.Find(holder).Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.name + " " + c.position).ToArray();

    [Fact]
    public void CreateRoomWaitsForEveryEffectThenMakesATileWithTheChosenEntrancesAndEffectSlots()
    {
        Play.Load("Game");
        Card card = Play.Hand.First(c => Play.Effects(c).Length == 2);
        (RoomUI preview, EffectUI[] effects) = Play.Open(card);
        // Entrances 1 and 2 are turned on, and only the first of two effects is latched, to cell
        // 0.
        Play.ClickEntrances(preview, 1, 2);
        Play.Latch(effects[0], 0);
        RoomBuilderController builder = GameObject.Find("RoomBuilder").GetComponent<RoomBuilderController>();
        // With one effect still free, Create Room builds nothing and the builder stays open.
        builder.CreateRoom();
        Engine.RunFrame();
        Assert.True(Play.BuilderOpen);
        Assert.Null(GameObject.Find(preview.roomPrefab.name + "(Clone)"));

        Play.Latch(effects[1], 8);
        // Play.Create carries the new tile to (0, 3). Entrance 1 lands 0.75 above its centre and
        // entrance 2 lands 0.75 to its left. In the 3 × 3 grid, cell 0 puts its effect at (-0.5,
        // +0.5) from the centre and cell 8 puts its effect at (+0.5, -0.5).
        GameObject tile = Play.Create(0, 3);
        Assert.False(Play.BuilderOpen);
        Assert.Equal(new[] { "Entrance 1 (0.00, 3.75, 0.00)", "Entrance 2 (-0.75, 3.00, 0.00)" }, Children(tile, "Entrances"));
        Assert.Equal(new[] { $"{effects[0].GetEffectType()}(Clone) (-0.50, 3.50, 0.00)", $"{effects[1].GetEffectType()}(Clone) (0.50, 2.50, 0.00)" },
            Children(tile, "Effects"));
    }

    [Fact]
    public void AValidTileIsPlacedWhereItIsClickedAndItsCardLeavesTheHand()
    {
        Play.Load("Game");
        // Clicked at (1.4, 0.1), the tile ends at (1.5, 0) and no longer has a Room component.
        GameObject tile = Play.Place(Play.Hand[0], 1.4f, 0.1f, 2);
        Assert.Null(tile.GetComponent<Room>());
        Assert.Equal(4, Play.Hand.Length);
        Assert.Equal("Tiles: 2 | Effects: 3", Program.Energy());
        // The host sent it, so it builds no second copy.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("room").Length);

        // Moving the mouse afterwards leaves the placed tile where it is.
        Play.Carry(0, 3);
        Assert.Equal("(1.50, 0.00, 0.00)", tile.transform.position.ToString());
    }

    [Fact]
    public void ACarriedTileIsRedUnlessAnEntranceMeetsAnotherAndNothingElseIsInTheWay()
    {
        Play.Load("Game");
        // The tile has entrances 2 (left) and 3 (bottom) and starts red at (0, 3).
        Play.Prepare(Play.Hand[0], 2, 3);
        GameObject tile = Play.Create(0, 3);
        Room room = tile.GetComponent<Room>();
        EntranceMaker left = room.Entrance[2].GetComponent<EntranceMaker>(), bottom = room.Entrance[3].GetComponent<EntranceMaker>();
        Assert.False(Play.IsWhite(tile));

        // At (1.5, 0) its left entrance meets the start room's entrance, so it turns white; at (0,
        // 0) it overlaps the start room and turns red.
        Play.Carry(1.5f, 0);
        Assert.True(left.IsAttatchedToEntrance());
        Assert.True(Play.IsWhite(tile));

        Play.Carry(0, 0);
        Assert.False(Play.IsWhite(tile));

        // Its bottom entrance on the start room's top wall.
        Play.Carry(0, 1.5f);
        Assert.False(bottom.IsValid());
        Assert.False(Play.IsWhite(tile));

        // Turned once, the bottom entrance faces the start room's entrance; twice, its right wall.
        Play.Carry(1.5f, 0);
        // R turns the tile; the rotation is later compared by size because its sign may be either.
        Play.Press(KeyCode.R);
        Assert.True(bottom.IsAttatchedToEntrance() && !left.IsAttatchedToEntrance());
        Assert.True(Play.IsWhite(tile));
        Play.Press(KeyCode.R);
        Assert.Equal(180, System.Math.Abs(tile.GetComponent<Rigidbody2D>().rotation), 2);
        Assert.False(room.Walls[0].GetComponent<EntranceMaker>().IsValid());
        Assert.False(Play.IsWhite(tile));
    }

    [Fact]
    public void AQuickRightClickDropsTheCarriedTileAndALongOneDoesNot()
    {
        Play.Load("Game");
        Play.Prepare(Play.Hand[0], 2);
        GameObject tile = Play.Create(1.5f, 0);
        // Holding the right button for 12 frames keeps the tile; a one-frame click drops it, and
        // the card stays in a hand of five.
        Play.Click(1, frames: 12);
        Engine.RunFrames(10);
        Assert.True(tile);

        Play.Click(1);
        Engine.RunFrames(10);
        Assert.False(tile);
        Assert.Equal(5, Play.Hand.Length);
    }

    [Fact]
    public void TheOtherPlayersRoomIsBuiltWhereItWasPlacedWithItsEntrancesAndEffects()
    {
        Play.Load("Game");
        // On the host, DM belongs to client 0 and Player 2 to client 1.
        Assert.Equal(0ul, GameObject.Find("DM").GetComponent<NetworkObject>().OwnerClientId);
        Assert.Equal(1ul, GameObject.Find("Player 2").GetComponent<NetworkObject>().OwnerClientId);

        Play.Load("Game", clients: 0);
        MasterGameManager master = GameObject.Find("MasterGameManager").GetComponent<MasterGameManager>();
        // Nine cells, with -1 for an empty one: effect 2 is in cell 0 and effect 1 is in cell 8.
        int[] effects = { 2, -1, -1, -1, -1, -1, -1, -1, 1 };
        // Room 1 has entrances 0 and 3 at (0, -1.5). Its last argument is 0, while the call below
        // with 1 is the client's own room.
        master.BuildRoomServerRpc(1, new[] { true, false, false, true }, effects, new Vector2(0, -1.5f), 0);
        // No room 2, no effect 3, and the client's own room: none is built.
        master.BuildRoomServerRpc(2, new[] { true }, effects, new Vector2(3, 0), 0);
        master.BuildRoomServerRpc(0, new[] { true }, new[] { 3 }, new Vector2(3, 0), 0);
        master.BuildRoomServerRpc(0, new[] { true }, effects, new Vector2(3, 0), 1);
        Engine.RunFrames(2);

        // The room is named after its room index; without a Room component it cannot be carried.
        GameObject room = GameObject.Find("1 Room(Clone)");
        Assert.Null(room.GetComponent<Room>());
        // Entrance 0 sits 0.75 right of the centre and entrance 3 sits 0.75 below it; the effects
        // follow cells 0 and 8 as in the builder.
        Assert.Equal(new[] { "Entrance 0 (0.75, -1.50, 0.00)", "Entrance 3 (0.00, -2.25, 0.00)" }, Children(room, "Entrances"));
        Assert.Equal(new[] { "2(Clone) (-0.50, -1.00, 0.00)", "1(Clone) (0.50, -2.00, 0.00)" }, Children(room, "Effects"));
        // Its entrances open the walls behind them, so Player 2 can walk through.
        Assert.Equal(new[] { "Wall 1 (0.00, -0.75, 0.00)", "Wall 2 (-0.75, -1.50, 0.00)" }, Children(room, "Walls"));
        // None of the refused calls built room 0.
        Assert.Null(GameObject.Find("0 Room(Clone)"));
    }
}
