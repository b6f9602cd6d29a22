using UnityEngine;

public class CannonShooting : MonoBehaviour
{
    public static bool aimingMode;
    public static bool MyTurn;
    public bool redy;
}
