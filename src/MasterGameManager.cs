/*
 * Coordinates room building across the network and gives the two player objects to fixed client
 * ids. A placing client calls BuildRoomServerRpc, and the server checks the request and relays it
 * to every client. Each client other than excludePlayer instantiates the room prefab and marks it
 * as RPC-built. Over the following frames it then positions the room, opens or removes its
 * entrances, places its effects and strips its Room script.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MasterGameManager : NetworkBehaviour
{
    public GameObject DM;
    public GameObject P2; // Edit to add more players
	public GameObject[] roomPrefabs;
    public GameObject[] effectsUIPrefabs; 

    private void Start()
    {
        // Only the server may change ownership, so clients skip this; client 0 gets the DM object
        // and client 1 the P2 object.
        if (!IsServer) return;

        DM.GetComponent<NetworkObject>().ChangeOwnership(0ul);

        P2.GetComponent<NetworkObject>().ChangeOwnership(1ul);
    }

    [ServerRpc(RequireOwnership = false)]
    public void BuildRoomServerRpc (int roomNumber, bool[] exits, int[] effects, Vector2 roomPosition,ulong excludePlayer){
        if (NetworkManager == null || !NetworkManager.IsListening) return;
        if (!IsValidRoomRequest(roomNumber, exits, effects)) return;

        BuildRoomClientRpc(roomNumber, exits, effects, roomPosition,excludePlayer);
    }

    [ClientRpc]
    private void BuildRoomClientRpc(int roomNumber, bool[] exits, int[] effects, Vector2 roomPosition,ulong excludePlayer){
        if (NetworkManager == null || !NetworkManager.IsListening) return;

        BuildRoom(roomNumber, exits, effects, roomPosition,excludePlayer);
    }


	private void BuildRoom(int roomNumber, bool[] exits, int[] effects, Vector2 roomPosition,ulong excludePlayer) {
		// The placing client keeps its own preview tile as the placed room, so building another
		// copy there would duplicate it.
		if (NetworkManager.Singleton.LocalClientId == excludePlayer){
			return;
		}
        if (!IsValidRoomRequest(roomNumber, exits, effects)) return;
        GameObject newRoom = Instantiate(roomPrefabs[roomNumber]);
        newRoom.GetComponent<Room>().isRpcCreated = true;

        StartCoroutine(DelayCreation(newRoom, exits, effects, roomPosition));
    }

    private bool IsValidRoomRequest(int roomNumber, bool[] exits, int[] effects)
    {
        if (roomPrefabs == null || roomNumber < 0 || roomNumber >= roomPrefabs.Length) return false;
        if (exits == null || effects == null) return false;
        foreach (int effect in effects)
        {
            // -1 marks an empty effect slot; any other value must be a valid index into
            // effectsUIPrefabs.
            if (effect != -1 && (effect < 0 || effectsUIPrefabs == null || effect >= effectsUIPrefabs.Length)) return false;
        }
        return true;
    }

    IEnumerator DelayCreation(GameObject newRoom, bool[] exits, int[] effects, Vector2 roomPosition)
    {
        // Waiting gives Room.Start a chance to set entranceCount, which GetEntranceCount reports
        // as 0 until then.
        yield return new WaitForEndOfFrame();

        newRoom.transform.position = roomPosition;

        //assign Entrance
        int numberOfEntrance = newRoom.GetComponent<Room>().GetEntranceCount(); //Get Number of Entrances
		for (int i = 0; i < numberOfEntrance; i++) {
			// Exits beyond the sent array count as closed; e.g. an exits array of length 2 on a
			// four-entrance room calls RemoveEntrance for 2 and 3.
			if (i >= exits.Length || exits[i] == false){ //if chosen exit indext is false
				newRoom.GetComponent<Room>().RemoveEntrance(i); //then delete the entrance 
			}

			newRoom.GetComponent<Room>().SetEntrance(i); //assign entrance
		}

		//assign effects
		int numberOfEffects = effects.Length;
		for (int i = 0; i < numberOfEffects; i++) {
			if (effects[i] != -1) {
				newRoom.GetComponent<Room>().SetEffects(effectsUIPrefabs[effects[i]], i);
			}
		}

        // A frame later, once the entrances have opened the walls behind them, removes the Room
        // script and entrance anchors so the copy stays a static tile.
        yield return null;
        newRoom.GetComponent<Room>().DeleteScript();
	}
}
