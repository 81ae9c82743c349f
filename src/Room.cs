/*
 * Serves both as the preview tile a player drags into place and as the static copy that other
 * clients build from a network request. A preview (isRpcCreated false) registers with the deck
 * controller, follows the mouse and is tinted by whether it may be placed. On left click it sends
 * its room number, open exits and effect types to MasterGameManager, then removes its own script.
 * RPC-built copies skip Update; SetEntrance, RemoveEntrance and SetEffects configure them before
 * DeleteScript strips the script.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class Room : NetworkBehaviour
{
    [SerializeField] private GameObject cardReference;
    /// <summary>
    /// One slot per cell of the 3×3 effect grid; -1 means empty, and only previews fill it in, for
    /// sending with the build request.
    /// </summary>
    [SerializeField] private int[] effectsType = { -1, -1, -1, -1, -1, -1, -1, -1, -1};

    [SerializeField] public GameObject[] Entrance;
    [SerializeField] private int entranceCount = 0;

    [SerializeField] public GameObject[]Walls;

    [SerializeField] public GameObject[] Doors;

    /// <summary>
    /// SetEntrance sets the entry for each opened entrance to true, and this array is sent as the
    /// exits of the build request.
    /// </summary>
    [SerializeField] private bool[] exitIndex = new bool [12];

    private int roomOverlaps = 0;

    private int roomNumber = 0;

    private bool coroutineRunning;
    private bool requestDelete;
    private float deleteGracePeriod = 0.15f;

    public bool isRpcCreated;
    // Start is called before the first frame update
    void Start()
    {
        //Create tile without using card
        if (isRpcCreated == false){
            GameObject.Find("Deck Controller").GetComponent<CardDeckController>().SetOnHandReferenct(this.gameObject);
        }

        // Counts every entrance slot, including ones that RemoveEntrance destroys.
        entranceCount = this.Entrance.Length;
    }

    public void SetRoomNumber(int roomNumber)
    {
        this.roomNumber = roomNumber;
    }
    public int GetEntranceCount() {
        return entranceCount;
    }
    

    public void SetEntrance(int index)
    {
        if (this.Entrance.Length > index){
            exitIndex[index] = true;
            this.Entrance[index].SetActive(true);
        }
    }

    public void RemoveEntrance(int index)
    {
        if (this.Entrance.Length > index){
            // Destroyed entrances leave null entries in Entrance, which is why the loops below
            // skip nulls.
            Destroy(this.Entrance[index]);
        }
    }

    public void SetDoors(int index)
    {
        if (Doors.Length > index)
        {
            Doors[index].SetActive(true);
        }
    }

    public void SetEffects(GameObject effect, int index)
    {
        if (isRpcCreated == false)
        {
            // Only a preview records the type; a copy has already received it in the build
            // request.
            effectsType[index] = effect.GetComponent<EffectUI>().GetEffectType();
        }

        //Instantiate
        GameObject newEffect = Instantiate(effect.GetComponent<EffectUI>().effectPrefab, this.transform,false);

        //Set position (0-off set from Room pivot) + column*(half column width) + column (offset base on column using floor function) * half row height 
        //* use 0.5f as half width as card shouldn't be rectangle
        float halfWidth = 0.5f;
        // The index runs row by row over a 3×3 grid with 0.5 spacing; e.g. index 5 is column 2,
        // row 1, giving local (0.5, 0).
        newEffect.transform.localPosition = new Vector3(-halfWidth + (index % 3) * 0.5f, halfWidth - (index / 3) * 0.5f, 0.0f);

        //Set parent
        newEffect.transform.parent = this.transform.Find("Effects");
    }

    public void SetCardReference(GameObject cardReference)
    {
        this.cardReference = cardReference;
    }

    // Update is called once per frame
    void Update()
    {
        //If activated by RPC
        if (isRpcCreated == true) { return; }

        //Move position to mouse, with 0.5 round off
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Rounding x/0.5 snaps to the nearest half unit; e.g. 1.3 becomes round(2.6)*0.5 = 1.5.
        transform.position = new Vector3((float) Math.Round(transform.position.x / 0.5) * 0.5f, (float)Math.Round(transform.position.y / 0.5) * 0.5f, 0);

        //Rotate 90 degree when R is pressed
        if (Input.GetKeyDown(KeyCode.R)) {
            gameObject.GetComponent<Rigidbody2D>().rotation += -90;
        }

        //Check if right click is pressed to deleteroom
        if (Input.GetMouseButtonDown(1))
        {
            StartCoroutine(DeleteRoom());
        }

        // A release while DeleteRoom is still waiting marks the click as a delete; holding past
        // the grace period cancels it.
        if (Input.GetMouseButtonUp(1) && coroutineRunning){
            requestDelete = true;
        }

        // Check if the tiles are inside area
        bool entrancesValid = true;
        int connectCount = 0;
        foreach (GameObject entrance in this.Entrance) {
            if (entrance == null){
                continue;
            }
            entrancesValid = entrancesValid && entrance.GetComponent<EntranceMaker>().IsValid();
            // Entrance connection
            if (entrance.GetComponent<EntranceMaker>().IsAttatchedToEntrance()){ connectCount++; }
        }
        // A tile with no entrance attached to an existing one cannot be placed.
        if (connectCount == 0) { entrancesValid = false; }

        bool wallsValid = true;
        foreach (GameObject wall in Walls)
        {
            if (wall == null)
            {
                continue;
            }
            wallsValid = wallsValid && wall.GetComponent<EntranceMaker>().IsValid();
        }
        //Set color at current position
        if ((roomOverlaps == 0) && entrancesValid && wallsValid)
        {
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 1f);
        }
        else
        {
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1.0f, 0.5f, 0.5f, 0.7f);
        }

        //Send to place
        if (Input.GetMouseButton(0) && (roomOverlaps == 0) && entrancesValid && wallsValid)
        {
            GameObject.Find("Deck Controller").GetComponent<CardDeckController>().SetOnHandReferenct(null);

            //Instantiate new prefab and destory the entrance anchors
            foreach (GameObject entrance in this.Entrance)
            {
                if (entrance == null){
                    continue;
                }
                Destroy(entrance.GetComponent<EntranceMaker>());
            }

            for (int i = 0; i < effectsType.Length; i++){
                Debug.Log(effectsType[i]);
            }

            //Build new RPC deliever, include room type and entrance type
            GameObject.Find("MasterGameManager").GetComponent<MasterGameManager>().BuildRoomServerRpc(roomNumber, exitIndex, effectsType, new Vector2(gameObject.transform.position.x, gameObject.transform.position.y),NetworkManager.Singleton.LocalClientId);

            //Remove self
            GameObject.Find("Deck Controller").GetComponent<CardDeckController>().RemoveCard(cardReference);
            GameObject.Find("Deck Controller").GetComponent<CardDeckController>().PlayTilesCard();
            // Only this script is destroyed; the GameObject stays on this client as the placed
            // tile, which is why MasterGameManager skips this client id.
            Destroy(this);
        }
    }

    public void DeleteScript()
    {
        //Instantiate new prefab and destory the entrance anchors
        foreach (GameObject entrance in this.Entrance)
        {
            if (entrance == null)
            {
                continue;
            }
            Destroy(entrance.GetComponent<EntranceMaker>());
        }

        Destroy(this);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag != "room")
        {   return; }

        // Only room-tagged triggers count, and the tile can be placed only while this is 0.
        roomOverlaps += 1;
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag != "room")
        { return; }

        roomOverlaps -= 1;
    }

    IEnumerator DeleteRoom()
    {
        coroutineRunning = true;
        yield return new WaitForSeconds(deleteGracePeriod);

        if (requestDelete)
        {
            // Deselects the card this preview came from, then removes the whole preview tile.
            cardReference.transform.Find("Effects").gameObject.GetComponent<CardEffects>().DeselectCard(); //Reference deselect card
            Destroy(gameObject);
        }
        coroutineRunning = false;
    }
}
