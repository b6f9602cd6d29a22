using UnityEngine;

public class Cannon2Shooting : MonoBehaviour
{
    public static bool aimingMode;
}
