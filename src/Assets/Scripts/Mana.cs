/*
 * Holds a mana count, starting at three, that ManaDecreser lowers by one.
 */
using UnityEngine;

public class Mana : MonoBehaviour
{
    public int mana = 3;

    public void ManaDecreser()
    {
        mana--;
    }
}
