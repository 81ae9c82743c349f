/*
 * Fades each intro image in and out along a sine curve. Space or a left click skips to the next
 * image, and the last one loads MainMenu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    public GameObject[] introSequence;
    private float currentDeg;
    private int index;
    
    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space)  || Input.GetMouseButtonDown(0)) SwapIntro();
        // At 0.1° per frame, a full fade-in and fade-out spans 1800 frames.
        currentDeg += 0.1f;
        float opacity = Mathf.Sin(Mathf.Deg2Rad * currentDeg);
        introSequence[index].GetComponent<Image>().color = new Color(1,1,1,opacity);
        if(currentDeg >= 180) SwapIntro();

    }

    private void SwapIntro()
    {
        introSequence[index].GetComponent<Image>().color = new Color(1,1,1,0);
        currentDeg = 0;
        // On the final image, the main menu loads instead of advancing.
        if(index >= introSequence.Length - 1)
            SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
        else index ++;
    }
}
