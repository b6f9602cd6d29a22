/*
 * Base class for one battle unit: each frame it either walks toward EdgeX or, when stopped,
 * attacks on a randomised cooldown, and subclasses decide how Attack plays. CombatManager sets the
 * edge, side, plane and speed, then calls Setup. EngageWith stops the unit against an opponent,
 * and KickEnemyAss deals damage to it. Health and damage are bytes, so they range from 0 to 255.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class CombatUnit : MonoBehaviour
{
    //Generic
    public float EdgeX;
    public int PlaneNumber;
    public int Type;

    //Combat
    public byte AttackDamage;

    public bool Engaged;

    //Health
    public byte MaxHealthPoints;
    public byte CurrentHealthPoints;
    private bool death;

    //Where Unit will move. To left or to right
    public bool IsRightSide;

    //Moving-------
    public float MovingSpeed;
    public float NormalMovingSpeed;
    private static readonly int deathTriggerId = Animator.StringToHash("death");
    private static readonly int movingTriggerId = Animator.StringToHash("moving");
    public bool _moving;

    //Attacking----
    public float AttackCooldown;                      
    public float AttackCooldownOffset;
    public float AttackedTime;
    public Animator CombatAnimator;
    private static readonly int rightHandedTriggerId = Animator.StringToHash("right_hander");
    protected static int attackTriggerId_0 = Animator.StringToHash("attack_0");
    protected static int attackTriggerId_1 = Animator.StringToHash("attack_1");
    protected int attackTriggerId;

    
    public bool RightHanded;

    //AttackId---
    public byte AttackTypesNumber;
    private int index = 0;
    //-----------
    


    public void Disappear()
    {
        CombatManager.Instance.removeUnit(this);
    }

    /// <summary>
    /// Damage at or above current health triggers death and stops the unit without lowering health,
    /// so the byte never wraps. Otherwise health drops, for example from 10 to 6 after 4 damage.
    /// </summary>
    public void ApplyDamage(byte damage)
    {
        if(CurrentHealthPoints <= damage)
        {
            CombatAnimator.SetTrigger(deathTriggerId);
            death = true;
            Moving = false;
        }
        else
        {
            CurrentHealthPoints -= damage;
        }
    }

    private void Move()
    {
        Vector3 pos = transform.position;
        // Right-side units move toward decreasing x and left-side units toward increasing x.
        pos.x += Time.deltaTime * MovingSpeed * (IsRightSide ? -1 : 1);
        transform.position = pos;
        if (IsRightSide)
        {
            // The edge check uses local space because EdgeX comes from the corner's localPosition
            // under the same background layer.
            if (transform.localPosition.x < EdgeX)
            {
                Disappear();
            }
        }
        else
        {
            if (transform.localPosition.x > EdgeX)
            {
                Disappear();
            }
        }
    }

    public bool Moving
    {
        get
        {
            return _moving;
        }

        set
        {
            // The animator is only updated when the value actually changes.
            if(_moving != value)
            {
                _moving = value;
                CombatAnimator.SetBool(movingTriggerId, _moving);
            }
        }
    }

    private void Fight()
    {
        if (AttackedTime < Time.time)
        {
            // One random value drives both the cooldown offset and the animation speed. For r in
            // 0..1 the offset is -Offset + 2*Offset*r, so Offset 0.5 with r 0.25 gives -0.25 and
            // an animation speed of 0.9.
            float random01Range = ThreadSafeRandom.Next();
            float cooldownOffset = (-AttackCooldownOffset + (AttackCooldownOffset + AttackCooldownOffset) * random01Range);

            float cooldown = AttackCooldown;
            cooldown += cooldownOffset;

            CombatAnimator.speed = 0.8f + 0.4f * random01Range; // attack animation busy when speed initilazed to zero

            AttackedTime = Time.time + cooldown;
            Attack();
        }
    }

    private void Update()
    {
        if(Moving)
        {
            Move();
        }
        else
        {
            Fight();
        }
    }

    public void Setup()
    {
        // Resets state for pooled reuse: moving, not engaged, alive and at full health.
        Moving = true;
        Engaged = false;
        death = false;
        CurrentHealthPoints = MaxHealthPoints;

        CombatAnimator.SetBool("moving", Moving);
        if (RightHanded)
        {
            CombatAnimator.SetBool(rightHandedTriggerId, true);
        }
        else
        {
            CombatAnimator.SetBool(rightHandedTriggerId, false);
        }

        // Left-side units are mirrored in x. Spawn sets localScale just before each Setup, so a
        // reused unit starts from a positive scale and is flipped only once.
        if (!IsRightSide)
        {
            Vector3 scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
        }
    }

    public abstract void Attack();
    /// <summary>
    /// Picks a random attack index below AttackTypesNumber; only 0 and 1 map to triggers, and any
    /// other index yields 0.
    /// </summary>
    protected int GetAttackId()
    {
        index = Random.Range(0, AttackTypesNumber);
        int trigerId = 0;
        switch(index)
        {
            case 0:
                trigerId = attackTriggerId_0;
                break;

            case 1:
                trigerId = attackTriggerId_1;
                break;
        }

        index = index >= AttackTypesNumber - 1 ? 0 : ++index;
        return trigerId;
    }

    //attack AI
    public void EngageWith(CombatUnit unit)
    {
        // Stopping movement makes Update call Fight instead of Move.
        engagedUnit = unit;
         Engaged = true;
        Moving = false;
    }

    public CombatUnit engagedUnit;
    /// <summary>
    /// Deals AttackDamage to the engaged unit. If the blow will kill it and this unit is alive,
    /// this unit first goes back to walking. The check mirrors the &lt;= rule in ApplyDamage, so 5
    /// health against 5 damage counts as a kill.
    /// </summary>
    public void KickEnemyAss()
    {
        if (engagedUnit.CurrentHealthPoints <= AttackDamage && !death)
        {
            Engaged = false;
            Moving = true;
        }

        engagedUnit.ApplyDamage(AttackDamage);
    }
}
