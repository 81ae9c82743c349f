// Stand-in for Netcode for GameObjects (Unity.Netcode), which can't be had outside Unity. There is
// no network: a host or a client runs alone, and an RPC method runs where it is called, as a
// host's own call does. ConnectClient and ReceiveRpc stand in for what another peer would do.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        readonly List<ulong> clients = new List<ulong>();

        public static NetworkManager Singleton { get; internal set; }

        public bool IsServer { get; private set; }
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; private set; }
        public IReadOnlyList<ulong> ConnectedClientsIds => clients;
        public NetworkSceneManager SceneManager { get; } = new NetworkSceneManager();

        void Awake() => Singleton = this;

        public bool StartHost()
        {
            IsServer = IsListening = true;
            LocalClientId = 0;
            clients.Add(0);
            return true;
        }

        public bool StartClient()
        {
            IsListening = true;
            LocalClientId = 1;
            return true;
        }

        // Another client connects to this host and gets the next id.
        public void ConnectClient() => clients.Add((ulong)clients.Count);

        // An RPC sent by the other peer arrives here and runs on the target.
        public void ReceiveRpc(NetworkBehaviour target, string rpcName, params object[] args) => Engine.Call(target, rpcName, args);
    }

    public class NetworkSceneManager
    {
        // The clients follow the host: here, the one process loads it.
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode) =>
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, loadSceneMode);
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public bool IsServer => NetworkManager && NetworkManager.IsServer;
    }

    public class NetworkObject : MonoBehaviour
    {
        public ulong OwnerClientId { get; private set; }

        public void ChangeOwnership(ulong newOwnerClientId) => OwnerClientId = newOwnerClientId;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }
}
