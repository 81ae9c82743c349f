/*
 * Keeps a running overlap score for a room's entrance or wall collider. A non-wall adds one for
 * each foreign entrance it touches and subtracts one for each wall, while a wall subtracts one for
 * each entrance. Exits undo these changes. Colliders from the same room are destroyed on entry.
 */
using UnityEngine;

public class EntranceMaker : MonoBehaviour
{
    private int overlapScore = 0;
    public bool isWall;


    void OnTriggerEnter2D(Collider2D other) {
        if(!isWall){
            if(SameParent(other)){
                // On exit, same-room colliders are excluded for non-walls, matching this branch,
                // so the score stays balanced.
                Destroy(other.gameObject);
            }else if(other.gameObject.tag == "entrance") {
                overlapScore++;
            } else if (other.gameObject.tag == "walls") {
                overlapScore--;
            }
        }
        else {
            if(other.gameObject.tag == "entrance")
                overlapScore--;
        }
        
    }

    void OnTriggerExit2D(Collider2D other) {

        if(!isWall && !SameParent(other)){
            if(other.gameObject.tag == "entrance") {
                overlapScore--;
            }
            else if (other.gameObject.tag == "walls") {
                overlapScore++;
            }
        }
        else if(isWall) {
            if(other.gameObject.tag == "entrance")
                overlapScore++;
        }
        
    }

    /// <summary>
    /// A negative score means a wall overlaps this entrance, or an entrance overlaps this wall.
    /// </summary>
    public bool IsValid() => overlapScore >= 0;
    public bool IsAttatchedToEntrance() => overlapScore == 1;
    /// <summary>
    /// True when both colliders share the same grandparent, which is treated as the room object.
    /// </summary>
    private bool SameParent(Collider2D other)=> other.transform.parent //If Not Wall
        && other.transform.parent.parent // Has room parent
        && other.transform.parent.parent 
            == gameObject.transform.parent.parent;
}
