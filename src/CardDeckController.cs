/*
 * Lays out a hand of Card instances in a fan and spreads the neighbours of a hovered card aside.
 * One second after the pointer leaves, it sinks the deck off-screen. It also runs turn handling
 * over Netcode. In Start the server plays as the one with default card count and play limits,
 * while a client starts with two cards and waits. EndTurn travels to the server, which broadcasts
 * a ClientRpc, and each receiver inverts its own turn flag. When a turn starts, every card decays,
 * the deck grows by two and the play limits reset. cardsReference is compacted on every rebuild,
 * so destroyed cards drop out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unity.Netcode;
using UnityEngine.SceneManagement;
using TMPro;

public class CardDeckController : NetworkBehaviour
{
    public int numberOfCards = 1;
    public GameObject cards;
    public GameObject lootCards;
    private GameObject[] cardsReference;
    private GameObject onHandReference;

    /// <summary>
    /// Horizontal gap between card centres; maxRotation is the fan tilt contributed per card, and
    /// heighDisplacement is the peak lift of the middle cards.
    /// </summary>
    private float spacing = 130f;
    private float maxRotation = 3f;
    private float heighDisplacement = 50f;
    /// <summary>
    /// Hide angle: at 0 the deck is fully shown, at 90 it is lowered by the full hideDeckPosition.
    /// </summary>
    private float currentDeg;

    private bool noCardsSelected = true;
    private bool hideDeck = false;
    private float hideDeckSpeed = 1.5f;
    private float hideDeckPosition = -300f;
    private float originalDeckPosition;

    private bool playerTurn = true;
    public int defaultTileCardsPlayable = 3;
    public int defaultEffectCardsPlayable = 3;
    private int tileCardsPlayable;
    private int effectCardsPlayable;

    IEnumerator coroutine;

    private bool isDM;

    public GameObject waitingScreen;

    // Start is called before the first frame update
    void Start()
    {
        // Starting the timer at once makes the deck sink one second after load unless a card is
        // hovered first.
        coroutine = HideDeck();
        StartCoroutine(coroutine);
        // An empty array gives CreateNewDeck a previous list to copy from on its first call.
        cardsReference = new GameObject[0];

        isDM = IsServer;

        if(!isDM)
        {
            // SetPlayerTurn(false) runs before any card exists, so it only shows the waiting
            // screen and notifies the "Player 2" object.
            numberOfCards = 2;
            SetPlayerTurn(false);
        }
        else 
            ResetPlayableCards();

        CreateNewDeck(numberOfCards);
        // Captured after the deck is built; Update offsets the deck's y from this value.
        originalDeckPosition = transform.localPosition.y;
    }

    void ResetPlayableCards(){
        tileCardsPlayable = defaultTileCardsPlayable;
        effectCardsPlayable = defaultEffectCardsPlayable;
        ShowPlayableCards();
    }

    public void CreateNewDeck(int setNumberOfCards){
        // Surviving (non-null) cards move to the front and the remaining slots get new instances.
        // For example, 3 survivors with CreateNewDeck(5) keep slots 0–2 and instantiate slots 3–4.
        // The new count must be at least the number of survivors.
        numberOfCards = setNumberOfCards;
        GameObject[] previousCards = cardsReference;
        cardsReference = new GameObject[numberOfCards];
        int j = 0;
        foreach(GameObject card in previousCards){
            if(card != null){
                cardsReference[j] = card;
                j++;
            }
        }

        for (int i = 0; i < cardsReference.Length; i++)
        {
            if(cardsReference[i] == null) cardsReference[i] = Instantiate(cards, transform);
        }
        DeckPositionReset();
    }

    // Update is called once per frame
    void Update()
    {
        // With nothing hovered, every card eases back to its resting x.
        if(noCardsSelected){
            foreach(GameObject card in cardsReference){
                if(card == null) continue;
                card.GetComponent<Card>().ResetPosition();
            }
        }

        // Sine easing: the offset is hideDeckPosition × sin(currentDeg), so at 90 the deck sits
        // 300 units lower.
        if(hideDeck && currentDeg < 90){
            currentDeg += hideDeckSpeed;
            
            transform.localPosition = new Vector3(
                transform.localPosition.x,
                originalDeckPosition + Mathf.Sin(Mathf.Deg2Rad * currentDeg) * hideDeckPosition,
                0
            );
        }

        if(!hideDeck && currentDeg > 0)
        {
            currentDeg -= hideDeckSpeed;
            
            transform.localPosition = new Vector3(
                transform.localPosition.x,
                originalDeckPosition + Mathf.Sin(Mathf.Deg2Rad * currentDeg) * hideDeckPosition,
                0
            );
        }
    }

    public void CardSelected(GameObject obj){
        noCardsSelected = false;
        hideDeck = false;
        // Cancels a pending hide so the deck stays up while a card is hovered.
        StopCoroutine(coroutine);
        bool beforeSelected = true;
        for(int i = 0; i < cardsReference.Length; i++){
            // Cards before the hovered one in the array shift left and cards after it shift right;
            // null slots are skipped.
            if(obj == cardsReference[i]) beforeSelected = false;
            else if(cardsReference[i] == null) continue;
            else if(beforeSelected) cardsReference[i].GetComponent<Card>().Move(Vector2.left);
            else cardsReference[i].GetComponent<Card>().Move(Vector2.right);
        }
    }

    public void NoCardsSelected(){
        noCardsSelected = true;
        // A finished or stopped IEnumerator cannot be restarted, so a fresh one is created each
        // time.
        coroutine = HideDeck();
        StartCoroutine(coroutine);
    }

    public void RemoveCard(GameObject card){
        numberOfCards--;
        // DestroyImmediate makes the card compare equal to null right away. Because of this, the
        // compaction inside DeckPositionReset drops it; a deferred Destroy would leave it in the
        // array until the end of the frame.
        DestroyImmediate(card);
        DeckPositionReset();
    }

    private void ShowPlayableCards(){
        transform.parent.Find("DM Energy").gameObject.GetComponent<TextMeshProUGUI>()
            .SetText("Tiles: " + tileCardsPlayable.ToString() + " | Effects: " + effectCardsPlayable.ToString());
    }

    private void DeckPositionReset(){
        // Example with 3 cards: the total tilt is 9 and the step is 4.5. The cards sit at x -130,
        // 0, 130, with y 0, 50, ~0 and z rotation 4.5, 0, -4.5.
        float maxRotationAngle = maxRotation * numberOfCards;
        float currentRotation = numberOfCards == 1 ? 0 : maxRotationAngle / (numberOfCards - 1);
        float currentPos = - spacing * (numberOfCards - 1) / 2;

        // The loop below reads numberOfCards entries, so after compaction every one of those slots
        // must hold a card.
        GameObject[] previousCards = cardsReference;
        cardsReference = new GameObject[numberOfCards];
        int j = 0;
        foreach(GameObject card in previousCards){
            if(card != null){
                cardsReference[j] = card;
                j++;
            }
        }

        for(int i = 0; i < numberOfCards; i++){
            float xPos = currentPos + spacing * i;
            float yPos = numberOfCards == 1 ? 0 :
            Mathf.Sin(Mathf.Deg2Rad * (180 / (numberOfCards - 1)) * i) * heighDisplacement;
            float zRot = (maxRotationAngle / 2) - currentRotation * i;
            cardsReference[i].GetComponent<Card>().SetPosition(new Vector3(xPos, yPos, 0));
            cardsReference[i].transform.rotation = Quaternion.Euler(new Vector3(0,0, zRot));
        }
    }

    IEnumerator HideDeck()
    {
        yield return new WaitForSeconds(1);
        hideDeck = true;
    }

    public bool IsPlayerTurn()=>playerTurn;

    public void SetPlayerTurn(bool playerTurn)
    {
        // "Player 2" is notified before any local state changes.
        GameObject.Find("Player 2").GetComponent<P2>().EndTurn(playerTurn);

        if(playerTurn)
        {
            // Decay runs before the rebuild: a card that hits zero lowers numberOfCards in
            // RemoveCard. For example, 4 cards with one expiring become 3 survivors plus 2 new
            // ones.
            foreach(GameObject card in cardsReference) 
            { 
                if(card == null) continue; 
                card.GetComponent<Card>().DecayCard(); 
            }
            waitingScreen.SetActive(false);
            CreateNewDeck(numberOfCards + 2);
            ResetPlayableCards();
        }
        else
            waitingScreen.SetActive(true);

        // The field is written last, so it still holds the previous turn value while the calls
        // above run.
        this.playerTurn = playerTurn;
    }

    public void EndTurn()
    {
        // Only the side whose turn it is can request the switch.
        if(!playerTurn) return;
        EndTurnServerRpc();
    }

    /// <summary>
    /// RequireOwnership = false lets a client that does not own this object still call it.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void EndTurnServerRpc()
    {
        EndTurnClientRpc();
    }

    [ClientRpc]
    private void EndTurnClientRpc()
    {
        // Any held object is destroyed on every receiver before the turn flag is inverted.
        DeleteOnHand();
        SetPlayerTurn(!IsPlayerTurn());
    }

    public bool CanPlayTilesCard()=>  tileCardsPlayable > 0;
    public bool CanPlayEffectCard()=> effectCardsPlayable > 0;

    public void PlayTilesCard()
    {
        // There is no lower-bound check here; CanPlayTilesCard is the guard that Card.PointerClick
        // uses.
        tileCardsPlayable--;
        ShowPlayableCards();
    }
    public void PlayEffectsCard()
    {
        effectCardsPlayable--;
        ShowPlayableCards();
    }

    public void SetOnHandReferenct(GameObject obj) {
        onHandReference = obj;
    }

    public void DeleteOnHand(){
        if(onHandReference != null)
            Destroy(onHandReference);
    }
}
