/*
 * Shows mana as "mana / max" text and scales the bar's width by their ratio.
 */
using UnityEngine;
using TMPro;

public class HeroUI : MonoBehaviour
{
    private float originalScale;

    // Start is called before the first frame update
    void Start()
    {
        originalScale = transform.localScale.x;
    }

    public void SetMana(int mana,int maxMana)
    {
        transform.Find("board").gameObject.GetComponent<TextMeshProUGUI>().SetText(mana.ToString() + " / " + maxMana.ToString());
        // Float division: for example, 3 of 6 gives the bar half of originalScale in x.
        transform.Find("bar").localScale = new Vector3(((float)mana/maxMana)*originalScale,originalScale,originalScale);
    }
}
