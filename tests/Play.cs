using System.Linq;
using Xunit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;

// The stand-in's world is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene of example/ as the game reaches it, and plays the user's part between frames.
static class Play
{
    // clients: 0 plays the client, else the host with that many clients connected.
    public static NetworkManager Load(string scene, int clients = 2)
    {
        Engine.Clear();
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        NetworkManager manager = Scenes.NewNetworkManager();
        if (clients == 0) manager.StartClient();
        else manager.StartHost();
        for (int i = 1; i < clients; i++) manager.ConnectClient();
        SceneManager.LoadScene(scene);
        Engine.RunFrames(2);
        return manager;
    }

    public static string ActiveScene => SceneManager.GetActiveScene().name;
    public static CardDeckController Deck => GameObject.Find("Deck Controller").GetComponent<CardDeckController>();
    public static Card[] Hand => Program.Hand(Deck);
    public static bool BuilderOpen => GameObject.Find("Grid") != null;

    public static EffectUI[] Effects(Card card) => Program.Effects(card);
    public static Transform Layout(Card card) => Program.Layout(card);

    // The other player's End Turn reaches this one.
    public static void OtherPlayerEndsTurn()
    {
        NetworkManager.Singleton.ReceiveRpc(Deck, "EndTurnClientRpc");
        Engine.RunFrame();
    }

    // Clicks the card and waits until its room preview and effects have moved out.
    public static (RoomUI preview, EffectUI[] effects) Open(Card card)
    {
        RoomUI preview = Layout(card).GetComponent<RoomUI>();
        EffectUI[] effects = Effects(card);
        card.PointerClick();
        Engine.RunFrames(91);
        return (preview, effects);
    }

    public static void ClickEntrances(RoomUI preview, params int[] entrances)
    {
        foreach (int entrance in entrances)
            preview.transform.Find("Entrance").Cast<Transform>().ElementAt(entrance).GetComponent<Entrance>().OnClick();
    }

    // Drags the effect onto a grid cell and releases it.
    public static void Latch(EffectUI effect, int cell)
    {
        Input.mousePosition = GameObject.Find("Grid").transform.Find(cell.ToString()).position;
        effect.OnDrag();
        Engine.RunFrame();
        effect.OnRelease();
    }

    // Opens the card, turns the given entrances on and latches its effects to cells 0, 4 and 8.
    public static RoomUI Prepare(Card card, params int[] entrances)
    {
        (RoomUI preview, EffectUI[] effects) = Open(card);
        ClickEntrances(preview, entrances);
        for (int i = 0; i < effects.Length; i++) Latch(effects[i], i * 4);
        return preview;
    }

    // Create Room: the tile made from the card, carried at (x, y).
    public static GameObject Create(float x, float y)
    {
        GameObject.Find("RoomBuilder").GetComponent<RoomBuilderController>().CreateRoom();
        GameObject tile = GameObject.FindGameObjectsWithTag("room").Single(r => r.GetComponent<Room>() != null);
        Carry(x, y);
        return tile;
    }

    public static void Carry(float x, float y)
    {
        Program.MoveMouse(x, y);
        Engine.RunFrames(2);
    }

    public static GameObject Place(Card card, float x, float y, params int[] entrances)
    {
        Prepare(card, entrances);
        GameObject tile = Create(x, y);
        Click(0);
        return tile;
    }

    public static void Click(int button, int frames = 1)
    {
        Input.SetMouseButton(button, true);
        Engine.RunFrames(frames);
        Input.SetMouseButton(button, false);
        Engine.RunFrame();
    }

    public static void Press(KeyCode key, int frames = 1)
    {
        Input.SetKey(key, true);
        Engine.RunFrames(frames);
        Input.SetKey(key, false);
        Engine.RunFrame();
    }

    public static bool IsWhite(GameObject tile) => tile.GetComponent<SpriteRenderer>().color == new Color(1, 1, 1, 1);
}
