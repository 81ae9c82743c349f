using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Unity.Netcode;

// The start: plays the host's part, as Unity and the dungeon master would, from the Intro to a
// placed room and End Turn, and prints what the scripts computed at each step.
public static class Program
{
    public static int Main()
    {
        UnityEngine.Random.InitState(3);
        Scenes.Register();
        SceneManager.LoadScene("Intro");
        Engine.RunFrames(60);
        Say($"Slide 1 fades in: alpha {GameObject.Find("Slide 1").GetComponent<UnityEngine.UI.Image>().color.a:F2}");
        for (int slide = 0; slide < 5 && ActiveScene() == "Intro"; slide++)
        {
            Input.SetKey(KeyCode.Space, true);
            Engine.RunFrame();
            Input.SetKey(KeyCode.Space, false);
            Engine.RunFrame();
            Say("Space");
        }

        // The main menu's Host button.
        NetworkManager.Singleton.StartHost();
        SceneManager.LoadScene("Lobby");
        Engine.RunFrames(10);
        Say("Host");
        NetworkManager.Singleton.ConnectClient();
        Engine.RunFrames(3);
        Say("A client connects");
        if (ActiveScene() != "Game") return 1;

        CardDeckController deck = GameObject.Find("Deck Controller").GetComponent<CardDeckController>();
        Say($"{Energy()}; {Hand(deck).Length} cards in hand; my turn: {deck.IsPlayerTurn()}");
        Card card = Hand(deck)[0];
        Transform layout = Layout(card);
        EffectUI[] effects = Effects(card);
        Engine.RunFrames(120);
        Say($"No card hovered for a second: the deck slides down to y {deck.transform.localPosition.y:F0}");
        card.PointerEnter();
        Engine.RunFrames(61);
        Say($"Hover card 1: its scale {card.transform.localScale.x:F2}; the deck back at y {deck.transform.localPosition.y:F0}");
        card.PointerClick();
        card.PointerExit();
        Engine.RunFrames(91);
        Say($"Click card 1: room builder open: {GameObject.Find("Grid") != null}; {effects.Length} effects sent to the side");

        Entrance marker = layout.Find("Entrance").Cast<Transform>().ElementAt(2).GetComponent<Entrance>();
        marker.OnClick();
        Say($"Click the left entrance marker: on: {marker.IsActive()}");
        Transform grid = GameObject.Find("Grid").transform;
        for (int i = 0; i < effects.Length; i++)
        {
            Input.mousePosition = grid.Find((i * 4).ToString()).position;
            effects[i].OnDrag();
            Engine.RunFrame();
            effects[i].OnRelease();
            Say($"Drag effect {effects[i].GetEffectType()} to cell {i * 4}: latched to cell {effects[i].GetEffectPosition()}");
        }

        GameObject.Find("RoomBuilder").GetComponent<RoomBuilderController>().CreateRoom();
        GameObject tile = GameObject.Find(layout.GetComponent<RoomUI>().roomPrefab.name + "(Clone)");
        MoveMouse(0, 3);
        Engine.RunFrames(2);
        Say($"Create Room, mouse away: {Describe(tile)}");
        MoveMouse(1.4f, 0.1f);
        Engine.RunFrames(2);
        Say($"Mouse beside the start room's entrance: {Describe(tile)}");
        Input.SetMouseButton(0, true);
        Engine.RunFrame();
        Input.SetMouseButton(0, false);
        Engine.RunFrame();
        Say($"Click: placed: {tile.GetComponent<Room>() == null}; {Energy()}; {Hand(deck).Length} cards in hand");

        deck.EndTurn();
        Engine.RunFrame();
        Say($"End Turn: my turn: {deck.IsPlayerTurn()}; waiting screen shown: {deck.waitingScreen.activeSelf}");
        return 0;
    }

    static string ActiveScene() => SceneManager.GetActiveScene().name;

    static void Say(string step) => Console.WriteLine($"[{ActiveScene()}] {step}");

    public static string Energy() => GameObject.Find("DM Energy").GetComponent<TextMeshProUGUI>().text;

    public static Card[] Hand(CardDeckController deck) => deck.transform.Cast<Transform>().Select(c => c.GetComponent<Card>()).ToArray();

    // The card's room layout, while it is still on the card.
    public static Transform Layout(Card card) => card.transform.Find("Rooms").Cast<Transform>().Single();

    public static EffectUI[] Effects(Card card) =>
        card.transform.Find("Effects").Cast<Transform>().Select(e => e.GetComponent<EffectUI>()).ToArray();

    static string Describe(GameObject tile)
    {
        Color color = tile.GetComponent<SpriteRenderer>().color;
        return $"tile at {tile.transform.position}, {(color == new Color(1, 1, 1, 1) ? "white (valid)" : "red (invalid)")} {color}";
    }

    // Points the mouse at a world position through the main camera.
    public static void MoveMouse(float x, float y)
    {
        Camera camera = Camera.main;
        float pixels = Screen.height / (2 * camera.orthographicSize);
        Vector3 centre = camera.transform.position;
        Input.mousePosition = new Vector3(Screen.width / 2f + (x - centre.x) * pixels, Screen.height / 2f + (y - centre.y) * pixels, 0);
    }
}
