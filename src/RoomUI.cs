/*
 * Animates a card's room image between its slot and an enlarged view, and builds a placement
 * preview from it. Select and Reset each set a toggle that Update serves every frame, stepping
 * currentDeg by speed and easing position and scale with its sine. MoveToShow lifts the image to a
 * higher ancestor before enlarging it, and ResetPosition returns it to its original parent.
 * CreateRoom turns the card's chosen entrances and effects into a new Room preview.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomUI : MonoBehaviour
{
    [SerializeField] private float maxScale = 4f;
    [SerializeField] private float speed = 1f;
    private Vector3 targetPosition = new Vector3(0, 100, 0);

    [HideInInspector] public GameObject roomPrefab;

    private GameObject cardReference;

    private Vector3 originalLocalPosition;
    private Vector3 targetLocalPosition;

    private Transform originalParent;

    private float originalWorldScale;
    private float originalLocalScale;
    private float targetScale;
    private float currentDeg = 0;

    private Vector3 toTargetVector;
    private Vector3 originalPositionNoRotation;

    private bool movetToShowToggle = false;
    private bool resetToggle = false;
    [SerializeField] private int cardType; //[0] = tiles, [1] = effects

    // Start is called before the first frame update
    void Start()
    {
        // The card object is the image's grandparent.
        cardReference = transform.parent.parent.gameObject;

        originalParent = this.transform.parent;
        originalLocalPosition = this.transform.localPosition;

        this.transform.parent = originalParent.parent.parent.parent;

        this.transform.parent = originalParent;

        toTargetVector = targetPosition - originalLocalPosition;

        // The image takes clicks only while enlarged; MoveToShow and ResetPosition switch this.
        gameObject.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
    }

    private void MoveToShow()
    {
        resetToggle = false;

        gameObject.GetComponent<UnityEngine.UI.Image>().raycastTarget = true;

        if (currentDeg == 0)
        {
            originalLocalScale = this.transform.localScale.x;
            // On the first step the image moves up four levels, so its start point, rotation and
            // scale are measured in that ancestor's space.
            this.transform.parent = this.transform.parent.parent.parent.parent;
            originalPositionNoRotation = this.transform.localPosition;
            this.transform.rotation = Quaternion.identity;
            originalWorldScale = this.transform.localScale.x;
        }

        if (currentDeg < 90)
        {
            currentDeg += speed;

            //x = sin (currentDeg)
            float sinT = Mathf.Sin(currentDeg * Mathf.Deg2Rad);

            // The start position, kept from the first frame, eases to toTargetVector.
            this.transform.localPosition = originalPositionNoRotation + sinT * (toTargetVector - originalPositionNoRotation);

            //Scale
            float scale = originalWorldScale + sinT * (maxScale - originalWorldScale);

            // With speed 1 the image reaches full size after 90 frames; at 30 degrees the sine is
            // 0.5, so position and scale are halfway.
            this.transform.localScale = new Vector3(scale,scale,scale);
        }

        // Only exact equality ends the animation, so currentDeg lands on 90 only when speed
        // divides 90, e.g. 1, 2 or 3.
        if (currentDeg == 90)
        {
            movetToShowToggle = false;
        }
    }
    
    private void ResetPosition()
    {
        movetToShowToggle = false;

        gameObject.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;

        // At the top, the image returns to its original parent, and its pose there becomes the
        // start of the return, since sin(90) = 1 selects targetLocalPosition.
        if (currentDeg == 90)
        {
            this.transform.parent = originalParent;
            targetLocalPosition = this.transform.localPosition;
            targetScale = this.transform.localScale.x;
        }

        if (currentDeg > 0)
        {
            currentDeg -= speed;

            //x = sin (currentDeg)
            float sinT = Mathf.Sin(currentDeg * Mathf.Deg2Rad);

            this.transform.localPosition = originalLocalPosition + sinT * (targetLocalPosition - originalLocalPosition);

            //Scale
            float scale = originalLocalScale + sinT * (targetScale - originalLocalScale);

            this.transform.localScale = new Vector3(scale,scale,scale);
        }

        // The same exact-equality rule as in MoveToShow applies here, counting down to 0.
        if (currentDeg == 0)
        {
            this.transform.parent = originalParent;
            this.transform.localRotation = Quaternion.identity;
            resetToggle = false;
        }
    }

    public void Select()
    {
        movetToShowToggle = true;
    }

    public void Reset()
    {
        resetToggle = true;
        
        // Every child of Entrance must carry an Entrance component.
        foreach (Transform entrance in this.transform.Find("Entrance"))
        {
            entrance.GetComponent<Entrance>().Reset();
        }
    }

    public void CreateRoom()
    {
        Transform cardEffects = cardReference.transform.Find("Effects");
        if (cardEffects.GetComponent<CardEffects>().AllEffectUsed() == false)
        {
            return;
        }

        GameObject.Find("RoomBuilder").GetComponent<RoomBuilderController>().HideUI();

        this.transform.parent = originalParent;
        cardEffects.GetComponent<CardEffects>().DeselectCard(); //Reference from card to deselecct

        GameObject newTile = Instantiate(roomPrefab);

        newTile.GetComponent<Room>().SetCardReference(this.transform.parent.parent.gameObject);

        // The room number is the first character of the instantiated name, e.g. a prefab named
        // 3Room yields 3; a non-digit makes int.Parse throw.
        newTile.GetComponent<Room>().SetRoomNumber(int.Parse(newTile.name[0].ToString()));

        // Entrances are matched to the new room's slots by child order, so the card's Entrance
        // children must follow the room prefab's Entrance array.
        int i = 0;
        foreach (Transform entrance in this.transform.Find("Entrance"))
        {
			if (entrance.GetComponent<Entrance>().IsActive()){
				newTile.GetComponent<Room>().SetEntrance(i);
			}
			else {
				newTile.GetComponent<Room>().RemoveEntrance(i);
			}

            i++;
        }

        foreach (Transform effect in this.transform.parent.parent.Find("Effects"))
        {
            // Each effect lands in the grid cell its UI reports, which SetEffects maps to a local
            // position.
            newTile.GetComponent<Room>().SetEffects(effect.gameObject, effect.GetComponent<EffectUI>().GetEffectPosition());
        }

        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        if (movetToShowToggle == true)
        {
            MoveToShow();
        } else if (resetToggle == true)
        {
            // MoveToShow wins when both toggles are set, and each method clears the other's
            // toggle.
            ResetPosition();
        }
    }

    public string CardType(){
        if (cardType == 0) return "Tiles";
        if (cardType == 1) return "Effects";

        return "Unknown";
    }
}
