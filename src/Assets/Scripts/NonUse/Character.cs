/*
 * Holds a sprite array set in the inspector and has no behaviour of its own.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    public Sprite[] sprites;               
}
