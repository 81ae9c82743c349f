using Xunit;
using UnityEngine;

public class LobbyTests
{
    [Fact]
    public void TheHostStartsTheGameOnceASecondClientIsConnected()
    {
        var manager = Play.Load("Lobby", clients: 1);
        float turned = GameObject.Find("lobby").GetComponent<Rigidbody2D>().rotation;
        Engine.RunFrames(10);
        Assert.Equal("Lobby", Play.ActiveScene);
        Assert.NotEqual(turned, GameObject.Find("lobby").GetComponent<Rigidbody2D>().rotation);

        manager.ConnectClient();
        Engine.RunFrame();
        Assert.Equal("Game", Play.ActiveScene);
    }
}
