using UnityEngine;

//This class is responsible of a prediction path which is drawing real-timw during player pulles cata throwing arm
public class MarkSpots : MonoBehaviour
{
    private float dely = 0.1f;
    private bool AI;

    private bool inFire = true;

    private int markCounter = 0;
    public GameObject[] point; //Two different arrays of containers. One for each team. Also shot direction vectors have different rotation and 
    //we need directionaly different containers to represent them on the monuscrion properly.
    public GameObject[] redPoint;

    void Start()
    {
        
        // Decided once at Start. When the right side shoots from a layer 15 catapult, no marks are
        // drawn at all.
        if (!Singleton.instance.leftToShot && GameObject.Find("CatapultFrontSprite2").layer == 15)
        {
            AI = true;
        }
    }

    void Update()
    {
        if (AI)
            return;
        if (Singleton.instance.flyNotFly)
        {
            // The countdown runs only while a shot is in flight.
            dely -= Time.deltaTime;
            Painting();
        }
        else
            inFire = false;
    }

    void Painting()
    {

        if (inFire && dely <= 0)
        {
            if (Singleton.instance.leftToShot)
            {
                Instantiate(point[markCounter], transform.position, transform.rotation);
            }
            else
            {
                Instantiate(redPoint[markCounter], transform.position, transform.rotation);
            }
            markCounter++;
            // The index wraps when either array is exhausted, so the shorter array sets the cycle.
            if (markCounter >= point.Length || markCounter >= redPoint.Length)
                markCounter = 0;

            //Next checks if the shell is going in the fastly. If it does, prediction path will be drawings nore pieces.

            Rigidbody2D missileRigidbody = GetComponent<Rigidbody2D>();
            if (missileRigidbody.velocity.magnitude > 30)
            {
                dely = 0.1f; //Each 0.1 seconds path renders a next piece
            }
            else {
                // Slower shells get a mark only every 0.21 s.
                dely = 0.21f;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision) //Stop render on collider which will let know the function that it's not possitive to continue the rendering path anymore.
        //Point will stay next to the object.
    {
        inFire = false;
    }

}
