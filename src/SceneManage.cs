using UnityEngine;
using Unity.Netcode;
using UnityEngine.SceneManagement;

public class SceneManage : MonoBehaviour
{
    public void StartGame()
    {
        // Loaded through Netcode's scene manager so the connected client follows the host.
        NetworkManager.Singleton.SceneManager.LoadScene("Game", LoadSceneMode.Single);
    }
}
