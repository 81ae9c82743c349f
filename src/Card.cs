/*
 * Picks one random room layout for this hand card on start and destroys the unchosen ones, then
 * shows a decay counter on the card. While hovered, Update eases the card's scale up along a sine
 * curve and eases it back down once the pointer leaves. The parent CardDeckController slides the
 * card sideways through Move and ResetPosition, using an angle whose sine is the horizontal
 * offset. A click during the player's turn on a "Tiles" room, with tile plays left, opens the room
 * builder and selects the room and its effects. DecayCard lowers the counter and asks the deck to
 * remove the card at zero.
 */
using UnityEngine;
using TMPro;

public class Card : MonoBehaviour
{
    private bool isSelected = false;
    /// <summary>
    /// Degrees added to the scale angle per frame; at 1.5 the card reaches full size after 60
    /// frames.
    /// </summary>
    [SerializeField] float scaleSpeed = 1.5f;
    [SerializeField] float maxScale = 0.5f;
    /// <summary>
    /// Starting the scale phase at 0 and the move phase at 180 means the card begins at sin = 0,
    /// so there is no extra scale or offset.
    /// </summary>
    private float currentScaleDeg = 0;
    /// <summary>
    /// Uniform resting scale, read from localScale.x in Start; the hover growth is added on top of
    /// it.
    /// </summary>
    private float originalScale;

    /// <summary>
    /// Move keeps this between 90 and 270. At 180 the sine is 0 and the card sits at rest, at 90 it
    /// is shifted +maxPosition, and at 270 it is shifted -maxPosition.
    /// </summary>
    private float currentDeg = 180;
    [SerializeField] float maxPosition = 200f;
    [SerializeField] float moveSpeed = 1.5f;
    /// <summary>
    /// Base x that the sine offset is added to; SetPosition overwrites it when the deck lays the
    /// cards out again.
    /// </summary>
    private float originalPosition;

    public GameObject[] roomLayout;
    private GameObject currentRoom;
    private int roomNumber;

    /// <summary>
    /// Counts down once each time the deck starts the player's turn; the card is removed when it
    /// reaches zero.
    /// </summary>
    private int decay = 3;

    // Start is called before the first frame update
    void Start()
    {
        originalScale = transform.localScale.x;
        originalPosition = transform.localPosition.x;

        //Shuffle Room
        foreach (GameObject room in roomLayout)
        {
            room.SetActive(false);
        }

        // The int overload of Random.Range excludes the upper bound, so the index is always valid.
        // roomLayout must hold at least one entry.
        roomNumber = Random.Range(0,roomLayout.Length);
        currentRoom = roomLayout[roomNumber];

        currentRoom.SetActive(true);

        // Only the chosen room is active at this point, so this destroys every other layout.
        foreach (GameObject room in roomLayout) {
            if (!room.activeSelf)
            {
                Destroy(room);
            }
        }

        // The remaining entries point at destroyed objects, so the array is dropped.
        roomLayout = null;

        UpdateDecay();
    }

    void UpdateDecay()
    {
        transform.Find("Decay").GetComponent<TextMeshProUGUI>().SetText(decay.ToString());
    }

    public void SetPosition(Vector3 newPos){
        transform.localPosition = newPos;
        // Re-centres the sideways offsets on the new slot, so Move and ResetPosition swing around
        // the new layout position.
        originalPosition = transform.localPosition.x;
    }

    public void PointerEnter(){
        isSelected = true;
    }
    
    public void PointerExit(){
        // Restarts the deck's hide timer. If the pointer lands on another card, that card's Update
        // calls CardSelected again and cancels the timer.
        transform.parent.gameObject.GetComponent<CardDeckController>().NoCardsSelected();
        isSelected = false;
    }

    public void PointerClick()
    {
    	//If not Player Turn, Return
        if(!transform.parent.GetComponent<CardDeckController>().IsPlayerTurn()) return;
        //If Tiles Card
        if(currentRoom.GetComponent<RoomUI>().CardType() == "Tiles" && transform.parent.GetComponent<CardDeckController>().CanPlayTilesCard()){
            GameObject.Find("RoomBuilder").GetComponent<RoomBuilderController>().ShowUI(gameObject);
            currentRoom.GetComponent<RoomUI>().Select();
            transform.Find("Effects").gameObject.GetComponent<CardEffects>().SelectCard();
        }
    }

    void Update()
    {
        if(isSelected){
            // This runs every frame while hovered, so the deck keeps pushing the neighbours aside
            // and keeps the hide coroutine stopped.
            transform.parent.gameObject.GetComponent<CardDeckController>().CardSelected(gameObject);
            // The hovered card itself eases back to its centre offset.
            ResetPosition();
            if(currentScaleDeg < 90){
                currentScaleDeg += scaleSpeed;
                // Example: with scaleSpeed 1.5, after 30 frames the angle is 45, so scale =
                // originalScale + 0.707 × 0.5.
                float newScale = originalScale + Mathf.Sin(Mathf.Deg2Rad * currentScaleDeg) * maxScale;
                transform.localScale = new Vector3(newScale, newScale, newScale);
            }
        } else {
            if(currentScaleDeg > 0){
                currentScaleDeg -= scaleSpeed;
                float newScale = originalScale + Mathf.Sin(Mathf.Deg2Rad * currentScaleDeg) * maxScale;
                transform.localScale = new Vector3(newScale, newScale, newScale);
            }
        }
    }

    public void Move(Vector2 direction){
        // Compares exactly against the x of Vector2.right or Vector2.left. Right lowers the angle
        // toward 90 and shifts the card by a positive offset; left raises it toward 270.
        if(direction.x == 1){
            if(currentDeg > 90)
                currentDeg -= moveSpeed;
        } else if (direction.x == -1){
            if(currentDeg < 270)
                currentDeg += moveSpeed;
        }

        transform.localPosition = new Vector3(
            originalPosition + Mathf.Sin(Mathf.Deg2Rad * currentDeg) * maxPosition,
            transform.localPosition.y,
            0
        );
    }

    public void ResetPosition(){
        // Steps the angle by moveSpeed toward 180, where the offset is zero.
        if(currentDeg > 180){
             currentDeg -= moveSpeed;
        } else if (currentDeg < 180){
            currentDeg += moveSpeed;
        }
        transform.localPosition = new Vector3(
            originalPosition + Mathf.Sin(Mathf.Deg2Rad * currentDeg) * maxPosition,
            transform.localPosition.y,
            0
        );
    }

    public void CreateRoom()
    {
        currentRoom.GetComponent<RoomUI>().CreateRoom();
    }

    public void CancleSelect()
    {
        transform.Find("Effects").GetComponent<CardEffects>().DeselectCard();
        currentRoom.GetComponent<RoomUI>().Reset();
        GameObject.Find("RoomBuilder").GetComponent<RoomBuilderController>().HideUI();
    }

    public string CardType()=> currentRoom.GetComponent<RoomUI>().CardType();
    public void DecayCard()
    {
        // The counter is decremented before the text is refreshed, so the label shows the new
        // value even when the card is about to be removed.
        decay --;
        UpdateDecay();
        if(decay <= 0)
            transform.parent.GetComponent<CardDeckController>().RemoveCard(gameObject);
    }
}
