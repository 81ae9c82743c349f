/*
 * Spawns a random set of distinct effect prefabs under the card on start, stacked downward, and
 * forwards select and deselect to each EffectUI. AllEffectUsed reports whether every spawned
 * effect has latched to a grid cell.
 */
using UnityEngine;

public class CardEffects : MonoBehaviour
{
    public GameObject[] effects;
    private GameObject[] effectReference;
    public int maxNumberOfEffects = 3;
    private int heighDisplacement = 40;

    public bool[] include;

    // Start is called before the first frame update
    void Start()
    {
        include = new bool[effects.Length];
        // The int overload of Random.Range excludes the maximum, so with 3 this yields 0, 1 or 2
        // effects.
        int numberOfEffects = Random.Range(0, maxNumberOfEffects);
        effectReference = new GameObject[numberOfEffects];
        for(int i = 0; i < numberOfEffects; i++){
            int index = Random.Range(0,effects.Length);
            //id effect id already included, decrease count and loop back
            if(include[index]){
              i--;
              continue;
            } else {
                include[index] = true;
                effectReference[i] = Instantiate(effects[index], transform, false);
                // Each effect sits 40 units below the previous one; for example, i = 2 gives y =
                // -80.
                effectReference[i].transform.localPosition = new Vector3(0,-heighDisplacement*i,0);
            }
        }
    }

    public void SelectCard(){
        foreach(GameObject effect in effectReference){
            effect.GetComponent<EffectUI>().Select();
        }
    }

    public void DeselectCard(){
        foreach(GameObject effect in effectReference){
            effect.GetComponent<EffectUI>().Reset();
        }
    }

    /// <summary>
    /// A latch index of -1 means the effect has not been placed. With zero effects this returns
    /// true.
    /// </summary>
    public bool AllEffectUsed(){
      bool allIsUsed = true;
      foreach(GameObject effect in effectReference){
        allIsUsed = allIsUsed && effect.GetComponent<EffectUI>().GetEffectPosition() != -1;
      }
      return allIsUsed;
    }
}
