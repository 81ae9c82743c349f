using UnityEngine;
using Unity.Netcode;

public class Lobby : MonoBehaviour
{
    private Rigidbody2D rb;
    private Rigidbody2D childRb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        childRb = GameObject.Find("lobby 2").GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        rb.rotation -= 0.1f;
        childRb.rotation += 0.2f;
        // Only the host starts the game, once a second client has connected; this is checked every
        // frame until the scene changes.
        if(NetworkManager.Singleton.IsServer && NetworkManager.Singleton.ConnectedClientsIds.Count > 1)
        {
            GameObject.Find("Scene Manager").GetComponent<SceneManage>().StartGame();
        }
    }
}
