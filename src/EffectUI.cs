/*
 * Animates an effect icon off its card to an enlarged pose at a fixed target, and back again.
 * While enlarged, the icon can be dragged onto a grid cell whose name is its index. Select and
 * Reset only set toggles; Update serves one toggle per frame, with the move-out taking priority.
 * Moving out reparents the icon to its fourth ancestor to escape the card's rotation and scale,
 * while Reset restores the original parent at once. Both directions interpolate with the sine of
 * an angle stepped by speed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class EffectUI : MonoBehaviour
{
    public GameObject effectPrefab;
    /// <summary>
    /// Enlarged uniform scale; speed is the number of degrees stepped per frame.
    /// </summary>
    [SerializeField] float maxScale = 4;
    [SerializeField] float speed = 1;
    /// <summary>
    /// Destination in the space of the fourth ancestor.
    /// </summary>
    [SerializeField] Vector3 targetPosition = new Vector3(800,50,0);
    private Vector3 originalPosition;
    private Vector3 originalLocalPosition;
    private Vector3 targetLocalPosition;
    private Transform originalParent;
    private float originalWorldScale;
    private float originalLocalScale;
    private float targetScale;
    private float currentDeg = 0;
    private Vector3 toTargetVector;
    private Vector3 originalPositionNoRotation;
    private bool moveTosideToggle = false;
    private bool resetToggle = false;
    [SerializeField] float effectSpacing = 5;
    private bool startLatch;
    private Vector3 latchPosition;
    private int latchIndex = -1;
    private int effectType;
    // Start is called before the first frame update
    void Start()
    {
        originalParent = transform.parent;

        originalLocalPosition = transform.localPosition;
        // Temporarily reparents to read the position in the ancestor's space, then restores the
        // parent.
        transform.parent = transform.parent.parent.parent.parent;
        originalPosition = transform.localPosition;
        transform.parent = originalParent;

        // The stacked offset from CardEffects is multiplied by effectSpacing. For example, the
        // second effect at local (0,-40,0) becomes (0,-200,0), so it lands at (800,250,0).
        toTargetVector = targetPosition - originalLocalPosition * effectSpacing;
        gameObject.GetComponent<Image>().raycastTarget = false;
        // The prefab's name must parse as an int, or Start throws.
        effectType = int.Parse(effectPrefab.name);
    }

    public int GetEffectType()=> effectType;
    private void MoveToSide(){
        resetToggle = false;
        startLatch = false;
        gameObject.GetComponent<Image>().raycastTarget = true;
        // Reparenting happens only on the first step, where the start position is kept.
        if(currentDeg == 0) {
            originalLocalScale = transform.localScale.x;
            // Setting transform.parent keeps the world pose, so the position and scale read next
            // are expressed in the ancestor's space.
            transform.parent = transform.parent.parent.parent.parent;
            originalPositionNoRotation = transform.localPosition;

            transform.rotation = Quaternion.identity;
            originalWorldScale = transform.localScale.x;
        }

        if(currentDeg < 90) {
            currentDeg += speed;
            float sinT = Mathf.Sin(Mathf.Deg2Rad * currentDeg);
            // At 30° the sine is 0.5, so the icon is halfway to the target.
            transform.localPosition = originalPositionNoRotation + sinT * (toTargetVector - originalPositionNoRotation);
            float currentScale = originalWorldScale 
                + sinT * (maxScale - originalWorldScale);

            transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        }
        
        // This needs the angle to land exactly on 90, which holds when speed divides 90; with
        // speed 1 that takes 90 frames.
        if(currentDeg == 90){
            moveTosideToggle = false;
            // The latch starts at the enlarged pose, so a release away from the grid returns the
            // icon there.
            latchPosition = transform.position;
            startLatch = true;
        }
    }

    private void ResetPosition(){
        moveTosideToggle = false;
        startLatch = false;
        gameObject.GetComponent<Image>().raycastTarget = false;
        // Reset has already restored the original parent, so this pose is captured relative to the
        // card and becomes the start of the return.
        if(currentDeg == 90){
            targetLocalPosition = transform.localPosition;
            targetScale = transform.localScale.x;
        }

        if(currentDeg > 0) {
            currentDeg -= speed;
            float sinT = Mathf.Sin(Mathf.Deg2Rad * currentDeg);
            // The sine falls from 1 to 0, taking the icon from the captured pose back to its slot.
            transform.localPosition = originalLocalPosition + sinT * (targetLocalPosition - originalLocalPosition);
            float currentScale = originalLocalScale 
                + sinT * (targetScale - originalLocalScale);
            transform.localScale = new Vector3(currentScale, currentScale, currentScale);
        }
        
        if(currentDeg == 0){
            transform.parent = originalParent;
            // The rotation was cleared while moving out; restoring the local identity makes the
            // icon follow the card's tilt again.
            transform.localRotation = Quaternion.identity;
            resetToggle = false;
            }
    }

    public void Select(){
        moveTosideToggle = true;
    }

    public void Reset(){
        resetToggle = true;
        transform.parent = originalParent;
    }

    public void OnDrag(){
        // Sets the world position directly to the pointer's screen coordinates.
        transform.position = Input.mousePosition;
    }

    public void OnRelease()
    {
      transform.position = latchPosition;
    }

    void OnTriggerEnter2D(Collider2D other) {
      // Cells count only while fully enlarged and when their parent is named "Grid"; the cell's
      // name must parse as an int.
      if(other.transform.parent && other.transform.parent.name.Equals("Grid") && startLatch)
      {
        latchIndex = int.Parse(other.name);
        latchPosition = other.transform.position;
      }
    }

    /// <summary>
    /// Returns -1 until a grid cell has been latched.
    /// </summary>
    public int GetEffectPosition()=>latchIndex;

    // Update is called once per frame
    void Update()
    {
        if(moveTosideToggle) MoveToSide();
        else if(resetToggle) ResetPosition();
    }
}
