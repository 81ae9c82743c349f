using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Unity.Netcode;

// Does Unity's part: builds each scene when SceneManager.sceneLoaded names it, with the objects,
// names, hierarchy and fields that the scenes and prefabs would set.
public static class Scenes
{
    // The middle of each side of a tile 1.5 wide: right, up, left, down.
    static readonly float[] sideX = { 0.75f, 0, -0.75f, 0 }, sideY = { 0, 0.75f, 0, -0.75f };

    // Rooms, entrances and Player 2 are on this layer, which Player 2's raycast skips.
    const int IgnoreRaycast = 2;

    public static void Register()
    {
        SceneManager.sceneLoaded -= Build;
        SceneManager.sceneLoaded += Build;
    }

    static void Build(Scene scene, LoadSceneMode mode)
    {
        switch (scene.name)
        {
            case "Intro": Intro(); break;
            case "MainMenu": MainMenu(); break;
            case "Lobby": Lobby(); break;
            case "Game": Game(); break;
        }
    }

    // Kept through scene loads, as the Intro scene's NetworkManager is.
    public static NetworkManager NewNetworkManager()
    {
        GameObject manager = New("NetworkManager");
        Object.DontDestroyOnLoad(manager);
        return manager.AddComponent<NetworkManager>();
    }

    static void Intro()
    {
        NewNetworkManager();
        GameObject intro = New("Intro");
        intro.AddComponent<Intro>().introSequence = new[] { "Slide 1", "Slide 2" }.Select(name =>
        {
            GameObject slide = New(name, intro.transform);
            slide.AddComponent<Image>();
            return slide;
        }).ToArray();
    }

    static void MainMenu()
    {
        GameObject menu = New("Esc Menu");
        menu.tag = "Esc";
        GameObject back = New("Back To Main", menu.transform);
        back.SetActive(false);
        menu.AddComponent<EscMenu>().backToMain = back;
    }

    static void Lobby()
    {
        GameObject lobby = New("lobby");
        lobby.AddComponent<Rigidbody2D>();
        lobby.AddComponent<Lobby>();
        New("lobby 2").AddComponent<Rigidbody2D>();
        New("Scene Manager").AddComponent<SceneManage>();
    }

    static void Game()
    {
        // Prefabs are kept under an inactive holder, out of play as Unity's assets are.
        GameObject prefabs = New("Prefabs");
        prefabs.SetActive(false);
        GameObject[] effectUIs = Enumerable.Range(0, 3).Select(type =>
        {
            GameObject effect = New(type.ToString(), prefabs.transform);
            effect.AddComponent<SpriteRenderer>();
            GameObject ui = Box(New("Effect " + type, prefabs.transform), 10, 10);
            ui.AddComponent<Image>();
            ui.AddComponent<EffectUI>().effectPrefab = effect;
            return ui;
        }).ToArray();
        GameObject[] rooms = Enumerable.Range(0, 2).Select(number => RoomPrefab(number + " Room", prefabs.transform)).ToArray();
        GameObject card = CardPrefab(rooms, effectUIs, prefabs.transform);

        // An overlay canvas: a UI object's position is its screen pixel.
        GameObject canvas = New("Canvas", null, 960, 540);
        GameObject deck = New("Deck Controller", canvas.transform, 0, -400);
        New("DM Energy", canvas.transform, -800, 450).AddComponent<TextMeshProUGUI>();
        GameObject waiting = New("Waiting", canvas.transform);
        waiting.SetActive(false);
        CardDeckController deckController = deck.AddComponent<CardDeckController>();
        deckController.cards = card;
        deckController.numberOfCards = 5;
        deckController.waitingScreen = waiting;

        GameObject builder = New("RoomBuilder", canvas.transform);
        GameObject background = New("Background", builder.transform);
        GameObject grid = New("Grid", background.transform, 0, -100);
        for (int cell = 0; cell < 9; cell++) Box(New(cell.ToString(), grid.transform, (cell % 3 - 1) * 80, (1 - cell / 3) * 80), 60, 60);
        GameObject button = New("Create Room", builder.transform, 300, -100);
        RoomBuilderController roomBuilder = builder.AddComponent<RoomBuilderController>();
        roomBuilder.background = background;
        roomBuilder.button = button;
        background.SetActive(false);
        button.SetActive(false);

        // The start room, laid, with one entrance on its right for the first tile to meet.
        Tile("Start Room", null, out GameObject[] startEntrances, out _);
        startEntrances[0].SetActive(true);

        GameObject dm = New("DM");
        dm.AddComponent<NetworkObject>();
        dm.AddComponent<DungeonMasterControls>();
        GameObject player = Box(New("Player 2"), 0.2f, 0.2f);
        player.layer = IgnoreRaycast;
        player.AddComponent<Animator>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<NetworkObject>();
        player.AddComponent<P2>().excludeMask = 1 << IgnoreRaycast;
        MasterGameManager master = New("MasterGameManager").AddComponent<MasterGameManager>();
        master.DM = dm;
        master.P2 = player;
        master.roomPrefabs = rooms;
        master.effectsUIPrefabs = effectUIs;

        GameObject camera = New("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        GameObject hero = New("Hero UI");
        hero.AddComponent<HeroUI>();
        New("board", hero.transform).AddComponent<TextMeshProUGUI>();
        New("bar", hero.transform);
    }

    // A tile: "Entrances" (off until chosen) and "Walls" at the middle of each side, "Effects".
    static GameObject Tile(string name, Transform parent, out GameObject[] entrances, out GameObject[] walls)
    {
        GameObject tile = Box(New(name, parent), 1.4f, 1.4f);
        tile.tag = "room";
        tile.layer = IgnoreRaycast;
        tile.AddComponent<SpriteRenderer>();
        GameObject entranceHolder = New("Entrances", tile.transform), wallHolder = New("Walls", tile.transform);
        New("Effects", tile.transform);
        entrances = new GameObject[4];
        walls = new GameObject[4];
        for (int side = 0; side < 4; side++)
        {
            GameObject entrance = Box(New("Entrance " + side, entranceHolder.transform, sideX[side], sideY[side]), 0.2f, 0.2f);
            entrance.tag = "entrance";
            entrance.layer = IgnoreRaycast;
            entrance.AddComponent<EntranceMaker>();
            entrance.SetActive(false);
            entrances[side] = entrance;
            bool upright = side % 2 == 0;
            GameObject wall = Box(New("Wall " + side, wallHolder.transform, sideX[side], sideY[side]), upright ? 0.2f : 1.3f, upright ? 1.3f : 0.2f);
            wall.tag = "walls";
            wall.AddComponent<EntranceMaker>().isWall = true;
            walls[side] = wall;
        }
        return tile;
    }

    static GameObject RoomPrefab(string name, Transform parent)
    {
        GameObject room = Tile(name, parent, out GameObject[] entrances, out GameObject[] walls);
        room.AddComponent<Rigidbody2D>();
        Room script = room.AddComponent<Room>();
        script.Entrance = entrances;
        script.Walls = walls;
        script.Doors = new GameObject[0];
        return room;
    }

    static GameObject CardPrefab(GameObject[] rooms, GameObject[] effectUIs, Transform parent)
    {
        GameObject card = New("Card", parent);
        Card script = card.AddComponent<Card>();
        New("Decay", card.transform, 0, 80).AddComponent<TextMeshProUGUI>();
        GameObject effects = New("Effects", card.transform, -40, 40);
        effects.AddComponent<CardEffects>().effects = effectUIs;
        effects.AddComponent<Effects>();
        GameObject layouts = New("Rooms", card.transform);
        script.roomLayout = rooms.Select(room =>
        {
            GameObject layout = New(room.name, layouts.transform);
            layout.AddComponent<Image>();
            layout.AddComponent<RoomUI>().roomPrefab = room;
            GameObject markers = New("Entrance", layout.transform);
            for (int side = 0; side < 4; side++)
            {
                GameObject marker = New("Entrance " + side, markers.transform, sideX[side] * 40, sideY[side] * 40);
                marker.AddComponent<Image>();
                marker.AddComponent<Entrance>();
            }
            return layout;
        }).ToArray();
        return card;
    }

    static GameObject New(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject made = new GameObject(name);
        if (parent) made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static GameObject Box(GameObject target, float width, float height)
    {
        target.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return target;
    }
}
