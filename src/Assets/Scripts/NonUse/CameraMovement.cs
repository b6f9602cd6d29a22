/*
 * Drags the camera with the left mouse button and passes each new position to the background
 * parallax controller.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public BackgroundCameraController controller;

    private Camera mainCamera;
    private Vector3 startPos;
    private Vector3 clickPos;

    void Awake()
    {
        mainCamera = GetComponent<Camera>();
    }
    
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            clickPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }
        else if (Input.GetMouseButtonUp(0))
        {
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 pos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            // clickPos stays fixed from the press, so each frame the camera shifts until the world
            // point under the cursor matches where the drag began.
            Vector3 move = clickPos - pos;
            transform.position += move;
            controller.SetPosition(transform.position);
        }
    }

}
