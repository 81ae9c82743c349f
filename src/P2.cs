/*
 * Drives a player pawn on a half-unit grid during its turn. On a non-host instance, Update turns a
 * held WASD key into a server request. The server relays it as a ClientRpc, and every client runs
 * Move on its own copy. SetPlayerTurn grants a move budget that Move spends on each unblocked
 * step, and MoveCooldown limits requests to one per 0.5 s. Trigger contacts are counted so that a
 * win is logged once the pawn has left all of them.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class P2 : NetworkBehaviour
{
    public int energy = 100;
    private bool canMove = false;

    private bool isDM = false; //Assumes host is always DM

    private float moveCD = 0.5f;

    public LayerMask excludeMask;
    private int winCondition = 0;
    public int defaultMoveableAmoung = 3;
    private int currentMoveAmount;
    private Animator anim;
    private bool playerTurn = false;
    // Start is called before the first frame update
    void Start()
    {
        anim = this.gameObject.GetComponent<Animator>();
        SetPlayerTurn(false);

        // The host is treated as the DM, so its copy never reads movement keys.
        isDM = IsServer;
    }

    

    // Update is called once per frame
    void Update()
    {
        if (playerTurn == false) { return; }
        if (canMove == false) { return; }
        if (isDM == true) { return; }
        if (currentMoveAmount <= 0) { return; }

        if (Input.GetKey(KeyCode.W))
        {
            RequestMoveServerRpc(Vector2.up);
            // StartCoroutine runs MoveCooldown up to its first yield at once, so canMove is
            // already false on the next frame and a held key sends one request per cooldown.
            StartCoroutine(MoveCooldown());
        }
        else if (Input.GetKey(KeyCode.A))
        {
            RequestMoveServerRpc(Vector2.left);
            StartCoroutine(MoveCooldown());
        }
        else if (Input.GetKey(KeyCode.S))
        {
            RequestMoveServerRpc(Vector2.down);
            StartCoroutine(MoveCooldown());
        }
        else if (Input.GetKey(KeyCode.D))
        {
            RequestMoveServerRpc(Vector2.right);
            StartCoroutine(MoveCooldown());
        }
    }

    [ServerRpc(RequireOwnership=false)]
    private void RequestMoveServerRpc(Vector2 direction)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) return;
        MoveClientRpc(direction);
    }

    [ClientRpc]
    private void MoveClientRpc(Vector2 direction)
    {
        if (NetworkManager == null || !NetworkManager.IsListening) return;
        Move(direction);
    }

    private void Move(Vector2 direction)
    {
        // The ray length matches the half-unit step below, and ~excludeMask hits every layer
        // except those in excludeMask; e.g. from (1,1) moving right with a clear ray, the pawn
        // lands on (1.5,1).
        RaycastHit2D hit = Physics2D.Raycast(transform.position, direction,0.5f,~excludeMask);
        if (hit.collider == null)
        {
            currentMoveAmount--;
            Debug.DrawRay(transform.position, direction * 0.5f, Color.green,0.5f);
            transform.position += new Vector3(direction.x/2, direction.y/2, 0.0f);
        }

        // The facing is updated even when the step was blocked.
        if (direction == Vector2.down)
        {
            anim.SetInteger("direction", 0); //Front
        }
        else if (direction == Vector2.right)
        {
            anim.SetInteger("direction", 1); //Right
        }
        else if (direction == Vector2.up)
        {
            anim.SetInteger("direction", 2); //Back
        }
        else if (direction == Vector2.left)
        {
            anim.SetInteger("direction", 3); //Left
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        winCondition += 1;
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        winCondition -= 1;

        StartCoroutine(CheckWin());
    }

    IEnumerator MoveCooldown() //Temporary moveCD
    {
        canMove = false;

        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);

        yield return new WaitForSeconds(moveCD);

        canMove = true;

        gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
    }

    IEnumerator CheckWin()
    {
        // Waiting until the end of the frame lets an enter reported in the same physics step be
        // counted before the zero check.
        yield return new WaitForEndOfFrame();

        if (winCondition == 0)
        {
            Debug.Log("WIN");
        }
    }

    public void SetEnergy(int energy)
    {
        this.energy = energy;
    }
    public int GetEnergy()
    {
        return this.energy;
    }

    public bool IsPlayerTurn()
    {
        return playerTurn;
    }

    public void SetPlayerTurn(bool playerTurn)
    {
        this.playerTurn = playerTurn;
        canMove = playerTurn;
        if (playerTurn) {
            currentMoveAmount = defaultMoveableAmoung;
        } else {
            currentMoveAmount = 0;
        }
    }

    public void EndTurn(bool playerTurn) {
        SetPlayerTurn(playerTurn);

    }
}
