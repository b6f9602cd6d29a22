/*
 * Keeps two catapult band lines stretched from fixed anchors to a point just beyond this object.
 * Start takes the back LineRenderer from cataFront and the front one from its first child,
 * replacing whatever the inspector held. It then pins each band's first point at its own anchor
 * and sets their sorting. Update moves both bands' second point every frame, while DestroyLines
 * and ActiveLInes only hide or show them.
 */
using UnityEngine;

public class LineRendererViev : MonoBehaviour {

    public GameObject cataFront;
    public LineRenderer catapultLineFront;
    public LineRenderer catapultLineBack;

    private Ray leftCatapultToProjectile;
    private float width;


    void Start ()
    {
        // Sprite width plus one; half of it is added past the object so the bands reach behind it.
        width = GetComponent<SpriteRenderer>().bounds.size.x + 1;
        catapultLineBack = cataFront.GetComponent<LineRenderer>();
        catapultLineFront = cataFront.transform.GetChild(0).GetComponent<LineRenderer>();

        catapultLineFront.enabled = true;
        catapultLineBack.enabled = true;
        leftCatapultToProjectile = new Ray(catapultLineFront.transform.position, Vector3.zero);
        LineRendererSetup();
    }

    void Update()
    {
        LineRendererUpdate();
    }

    public void DestroyLines()
    {
        catapultLineBack.enabled = false;
        catapultLineFront.enabled = false;
    }

    public void ActiveLInes()
    {
        catapultLineBack.enabled = true;
        catapultLineFront.enabled = true;
    }

    private void LineRendererSetup()
    {
        Vector3 posZero;
        posZero = catapultLineFront.transform.position;
        catapultLineFront.SetPosition(0, posZero);
        posZero = catapultLineBack.transform.position;
        catapultLineBack.SetPosition(0, posZero);
        catapultLineFront.sortingLayerName = "Foreground";
        catapultLineBack.sortingLayerName = "Foreground";
        catapultLineFront.sortingOrder = 16;
        catapultLineBack.sortingOrder = 14;
    }

    private void LineRendererUpdate()
    {
        Vector2 catapultToProjectile = transform.position - catapultLineFront.transform.position;
        leftCatapultToProjectile.direction = catapultToProjectile;
        // Example: an object 3 units from the front anchor with width 2 gives a point 4 units
        // along the ray.
        Vector3 holdPoint = leftCatapultToProjectile.GetPoint(catapultToProjectile.magnitude + width / 2);

        holdPoint.z = 0f;
        catapultLineFront.SetPosition(1, holdPoint);
        catapultLineBack.SetPosition(1, holdPoint);
    }

}
