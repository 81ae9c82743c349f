/*
 * Marks an entrance as active by making its image opaque white; a click toggles between opaque and
 * transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Entrance : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Reset();
    }

    public void OnClick()
    {
        // Any color other than opaque white counts as inactive, so the click makes it opaque.
        if(gameObject.GetComponent<Image>().color == new Color(1,1,1,1)){
            gameObject.GetComponent<Image>().color = new Color(1,1,1,0);
        } else {
            gameObject.GetComponent<Image>().color = new Color(1,1,1,1);
        }
    }

    public bool IsActive()=>gameObject.GetComponent<Image>().color == new Color(1,1,1,1);

    public void Reset(){
        gameObject.GetComponent<Image>().color = new Color(1,1,1,0);
    }
}
