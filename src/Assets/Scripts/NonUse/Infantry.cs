/*
 * Attacks by firing one of the base class's randomly chosen attack triggers on its animator.
 */
using UnityEngine;

public class Infantry : CombatUnit
{
    public override void Attack()
    {
        CombatAnimator.SetTrigger(GetAttackId());
    }
}
