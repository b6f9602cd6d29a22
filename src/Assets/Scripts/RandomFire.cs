/*
 * Holds four inspector-set floats: minimum and maximum X and Y bounds.
 */
using UnityEngine;

public class RandomFire : MonoBehaviour
{

    public float minX;
    public float maxX;
    public float minY;
    public float maxY;
}
