/*
 * A separate mana count starting at three; each ManaDecreser call subtracts one.
 */
using UnityEngine;

public class Mana2 : MonoBehaviour
{
    public int mana = 3;

    public void ManaDecreser()
    {
        mana--;
    }
}
