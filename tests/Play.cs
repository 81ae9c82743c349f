using Xunit;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.Netcode;

// The stand-in's world is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene of example/ as the game reaches it, and plays input between frames.
static class Play
{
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
}
