using UnityEngine;
using Unity.Netcode;
using UnityEngine.SceneManagement;

public class EscMenu : MonoBehaviour
{
    public GameObject backToMain;
    // Start is called before the first frame update
    void Awake()
    {
        // The duplicate check runs in Awake, so a menu reloaded with a scene removes itself and
        // the persistent one stays.
        if(GameObject.FindGameObjectsWithTag("Esc").Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(SceneManager.GetActiveScene().name != "MainMenu")
            {
                // The back-to-main panel is never toggled in the main menu scene.
                backToMain.SetActive(!backToMain.activeSelf);
            }
        }
    }
}
