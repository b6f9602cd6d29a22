/*
 * Picks which shooter gets the next turn by setting one static MyTurn flag from a roll of 1 to
 * 100. Rolls up to 30 give the turn to ProjectileDragging2, and higher rolls prefer SlingShot2 or
 * CannonShooting depending on the Cata and Cannon flags.
 */
using UnityEngine;

public class AIShootingManager : MonoBehaviour
{
    public bool Cata;
    public bool Cannon;

    public void Fate()
    {
        int rnd = Random.Range(1, 101);

        if (rnd <= 30)
        {
            ProjectileDragging2.MyTurn = true;
        }
        if (rnd > 30 && rnd <= 65)
        {
            if (Cata == true)
            {
                SlingShot2.MyTurn = true;
                return;
            }

            if (Cannon == true)
            {
                CannonShooting.MyTurn = true;
                return;
            }

            ProjectileDragging2.MyTurn = true;

        }
        // Above 65 the cannon is tried before the catapult, the reverse of the middle band; with
        // neither flag set, ProjectileDragging2 still gets the turn.
        if (rnd > 65)
        {
            if (Cannon == true)
            {
                CannonShooting.MyTurn = true;
                return;
            }

            if (Cata == true)
            {
                SlingShot2.MyTurn = true;
                return;
            }

            ProjectileDragging2.MyTurn = true;

        }
    }
}
