/*
 * When an object tagged Damager hits it, sets static goalMet and makes its material fully opaque.
 */
using UnityEngine;

public class Goal : MonoBehaviour
{
    public static bool goalMet = false;
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Damager")
        {
            Debug.Log("INGOAL");
            goalMet = true;
            Color c = GetComponent<Renderer>().material.color;
            c.a = 1;
            GetComponent<Renderer>().material.color = c;
        }
    }
}
