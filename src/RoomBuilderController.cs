/*
 * Shows the room builder overlay for one selected card and forwards its button to that card's
 * Card.CreateRoom; a right click while the overlay is shown cancels the selection.
 */
using UnityEngine;

public class RoomBuilderController : MonoBehaviour
{
    private GameObject cardReference;
    public GameObject background, button;
    public void ShowUI(GameObject card)
    {
        cardReference = card;
        background.SetActive(true);
        button.SetActive(true);
    }
    public void HideUI()
    {
        background.SetActive(false);
        button.SetActive(false);
    }

    public void CreateRoom()
    {
        cardReference.GetComponent<Card>().CreateRoom();
    }

    private void Update()
    {
        if (background.activeSelf == true && Input.GetMouseButtonDown(1)){
            cardReference.GetComponent<Card>().CancleSelect();
        }
    }
}
