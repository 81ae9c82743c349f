/*
 * Loads scenes, steps frames and presses keys, then checks the active scene and component state:
 * intro fading and skipping, the escape menu's back panel, and the lobby starting the game.
 */
using Xunit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneTests
{
    [Fact]
    public void TheIntroFadesItsSlidesAndSpaceSkipsToTheMainMenu()
    {
        Engine.Clear();
        Scenes.Register();
        SceneManager.LoadScene("Intro");
        Engine.RunFrames(100);
        Intro intro = GameObject.Find("Intro").GetComponent<Intro>();
        // After 100 frames the first slide's alpha lies between 0.1 and 0.2, partway through its
        // fade.
        Assert.InRange(intro.introSequence[0].GetComponent<Image>().color.a, 0.1f, 0.2f);

        Play.Press(KeyCode.Space);
        // The first Space press zeroes the slide's alpha but stays in Intro; only the second
        // leaves for MainMenu.
        Assert.Equal(0, intro.introSequence[0].GetComponent<Image>().color.a);
        Assert.Equal("Intro", Play.ActiveScene);
        Play.Press(KeyCode.Space);
        Assert.Equal("MainMenu", Play.ActiveScene);
    }

    [Fact]
    public void EscapeTogglesTheBackPanelInEverySceneButTheMainMenu()
    {
        Play.Load("MainMenu");
        GameObject back = GameObject.Find("Esc Menu").GetComponent<EscMenu>().backToMain;
        Play.Press(KeyCode.Escape);
        Assert.False(back.activeSelf);

        // A second menu, loaded with the main menu again, removes itself.
        SceneManager.LoadScene("MainMenu");
        // Two frames let the duplicate menu run its startup before the Esc-tagged objects are
        // counted.
        Engine.RunFrames(2);
        Assert.Single(GameObject.FindGameObjectsWithTag("Esc"));

        SceneManager.LoadScene("Game");
        Engine.RunFrames(2);
        Play.Press(KeyCode.Escape);
        // back was fetched in MainMenu, so toggling it here shows that menu carried into Game.
        Assert.True(back.activeSelf);
        Play.Press(KeyCode.Escape);
        Assert.False(back.activeSelf);
    }

    [Fact]
    public void TheHostStartsTheGameOnceASecondClientIsConnected()
    {
        var manager = Play.Load("Lobby", clients: 1);
        float turned = GameObject.Find("lobby").GetComponent<Rigidbody2D>().rotation;
        Engine.RunFrames(10);
        Assert.Equal("Lobby", Play.ActiveScene);
        // With one client the scene stays Lobby while the lobby body keeps turning.
        Assert.NotEqual(turned, GameObject.Find("lobby").GetComponent<Rigidbody2D>().rotation);

        manager.ConnectClient();
        Engine.RunFrame();
        Assert.Equal("Game", Play.ActiveScene);
    }
}
