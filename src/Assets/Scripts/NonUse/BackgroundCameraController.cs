/*
 * Moves background layers for parallax by mapping the camera's x within the play area to a
 * position for each layer, so wider and narrower layers slide by different amounts. Awake reads
 * the corners and layers from a CombatManager on the same object, so that component must be
 * present. SetPosition is then called with each new camera position.
 */
using UnityEngine;

public class BackgroundCameraController : MonoBehaviour
{
    private Transform[] LeftCorners;
    private Transform[] RightCorners;
    private Transform[] BackgroundLayers;
    private Vector3 GameLeftCorner;
    private Vector3 GameRightCorner;
    public float cameraSize;

    private float centerX;
    private float[] length;
    private float gameLenght;

    void Awake ()
    {
        var combatManager = GetComponent<CombatManager>();
        LeftCorners = combatManager.LeftCorner;
        RightCorners = combatManager.RightCorner;
        BackgroundLayers = combatManager.BackgroundLayers;
        GameLeftCorner = combatManager.GameLeftCornerTransform.position;
        GameRightCorner = combatManager.GameRightCornerTransform.position;

        gameLenght = GameRightCorner.x - GameLeftCorner.x;
        centerX = (GameRightCorner.x + GameLeftCorner.x) / 2;

        length = new float[RightCorners.Length];

        for (int i = 0; i < RightCorners.Length; i++)
        {
            length[i] = RightCorners[i].position.x - LeftCorners[i].position.x;   
        }
    }

    public void SetPosition(Vector2 position)
    {
        // relativeX is rescaled from 0..1 to -1..1; with corners at 0 and 20, a camera at x=15
        // gives 0.75 and then 0.5.
        float relativeX = (position.x - GameLeftCorner.x) / gameLenght;
        relativeX = 2 * relativeX - 1f;

        for (int i = 0; i < RightCorners.Length; i++)
        {
            // Each layer moves up to half its displacement either side of centerX. With gameLenght
            // 20, cameraSize 10 and a 25-wide layer, displacement is 5, so at relativeX 0.5 the
            // layer sits 1.25 right of centre.
            float displacement = gameLenght + cameraSize - length[i];
            float recalculatedX = centerX + relativeX * (displacement/2);
            BackgroundLayers[i].position = new Vector3(recalculatedX, BackgroundLayers[i].position.y, BackgroundLayers[i].position.z);
        }

    }

}
