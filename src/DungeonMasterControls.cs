/*
 * Zooms the orthographic main camera with the scroll wheel, clamped between 0.5 and 6.5. While the
 * right button is held, it pans with the mouse, scaled by the current size.
 */
using UnityEngine;

public class DungeonMasterControls : MonoBehaviour
{
    private GameObject cam;
    private float orthographicSizeMax = 6.5f;
    private float orthographicSizeMin = 0.5f;
    private float panSpeed = 10f;

    // Start is called before the first frame update
    void Start()
    {
        cam = GameObject.FindWithTag("MainCamera");
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetAxis("Mouse ScrollWheel") != 0f)
        {
            // Scrolling up gives a positive axis value, which shrinks the size and zooms in.
            cam.GetComponent<Camera>().orthographicSize -= Input.GetAxis("Mouse ScrollWheel");
            if(cam.GetComponent<Camera>().orthographicSize < orthographicSizeMin)
                cam.GetComponent<Camera>().orthographicSize = orthographicSizeMin;
            else if (cam.GetComponent<Camera>().orthographicSize > orthographicSizeMax)
            cam.GetComponent<Camera>().orthographicSize = orthographicSizeMax;
        }

        if(Input.GetMouseButton(1)){
            Vector3 vector = new Vector3();
            // Multiplying by orthographicSize moves the camera further per mouse movement when
            // zoomed out. The translation is negated so the view follows the drag.
            vector.x = Input.GetAxis("Mouse X") * panSpeed * cam.GetComponent<Camera>().orthographicSize * Time.deltaTime;
            vector.y = Input.GetAxis("Mouse Y") * panSpeed * cam.GetComponent<Camera>().orthographicSize * Time.deltaTime;
            cam.transform.Translate(-vector);
        }
    }
}
