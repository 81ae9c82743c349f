using UnityEngine;

/// <summary>
/// Keeps effect visuals upright whatever the rotation of their parent card.
/// </summary>
public class Effects : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        transform.rotation = Quaternion.identity;
    }
}
