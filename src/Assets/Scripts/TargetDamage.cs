/*
 * Gives a physics object hit points that hard collisions, blasts and DecreseHP calls wear down. At
 * zero the object becomes a score, a replacement prefab, an explosion or the end of the level,
 * depending on its name, tag, layer and flags. OnCollisionEnter2D turns the gap between this
 * object's velocity, cached each Update, and the other body's momentum into damage, updates the
 * damage sprite and calls Kill. Kill runs independent branches; the changed, boom and died flags
 * keep the replacement, explosion, castle and enemy branches from repeating. Every instance shares
 * the static score, score2 and finish; once the level end sets finish, all collisions are ignored
 * until some instance's Awake clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TargetDamage : MonoBehaviour
{
    /// <summary>
    /// НАЧАЛО блока переменных
    /// </summary>
    public float hitPoints = 4f;
    /// <summary>
    /// Chooses the Rock or the Wood break sound when a non-exploding castle piece dies.
    /// </summary>
    public bool Rock;
    /// <summary>
    /// Indexed by spriteNumber. Indexes at or past the end are skipped, so the last sprite stays on
    /// screen.
    /// </summary>
    public Sprite[] damagedSprite;
    /// <summary>
    /// Starts at hitPoints. It can drop below zero, and it rises above the maximum when DecreseHP
    /// gets a negative amount.
    /// </summary>
    float currentHitPoints;
    /// <summary>
    /// Relative impact speed below this is ignored; puppets lower it to 2. The squared value is
    /// compared with sqrMagnitude, so no square root is taken.
    /// </summary>
    private float damageImpactSpeed = 3.5f;
    private float damageImpactSpeedSqr;
    private SpriteRenderer spriteRenderer;
    public GameObject doll;
    public GameObject particles;
    public bool canBlow;
    /// <summary>
    /// Whole hit points lost, recomputed after the sprite is applied. Each hit therefore shows the
    /// sprite earned by the hit before it.
    /// </summary>
    private int spriteNumber;
    /// <summary>
    /// Set in Awake from the "Bot" tag. It stays false on puppets because their Awake returns
    /// before that line.
    /// </summary>
    public bool isTagEqualsToBot { get; private set; }
    public bool puppet;
    /// <summary>
    /// Seconds EndLevel waits before freezing the camera and running the end-of-level call.
    /// </summary>
    private float lastSec = 7f;
    private Animator childAnim;
    /// <summary>
    /// Static, so every instance adds to the same totals. Within this class, score holds castle2
    /// and crushedForGood2 points and score2 holds castle1, crushedForGood and royalCrushed points.
    /// </summary>
    static float ScoreLastChangeTime; static int _score;
    static float ScoreLastChangeTime2; static int _score2;
    public GameObject secDoll;
    Animator anim;
    /// <summary>
    /// Static switch that gates the castle1 points and most score2 popups.
    /// </summary>
    public static bool SecondPlayer;
    public bool secPlayer;
    /// <summary>
    /// Static. Set seven seconds after a royal target dies, it makes every instance ignore
    /// collisions; any Awake clears it.
    /// </summary>
    static bool finish;
    /// <summary>
    /// КОНЕЦ блока переменных
    /// </summary>
    public static float TimeFromLastChange()
    {
        // Seconds since score was last given a non-zero value. Before any such assignment the
        // stamp is 0, so this returns Time.time.
        return Time.time - ScoreLastChangeTime;
    }
    public static int score
    {
        get { return _score; }

        set
        {
            // A reset to zero leaves the timestamp alone. Any non-zero assignment refreshes it,
            // even one that keeps the same value.
            if (value != 0)
            {
                ScoreLastChangeTime = Time.time;
            }
            _score = value;
        }
    }

    public static float TimeFromLastChange2()
    {
        // Same measure as TimeFromLastChange, but for score2.
        return Time.time - ScoreLastChangeTime2;
    }
    public static int score2
    {
        get { return _score2; }

        set
        {
            // Same rule as score: only non-zero assignments refresh the timestamp.
            if (value != 0)
            {
                ScoreLastChangeTime2 = Time.time;
            }
            _score2 = value;
        }
    }
    //spawn
    void Awake()
    {
        // The collision code, Blow and Kill all use myRigidbody, so the object needs a
        // Rigidbody2D.
        myRigidbody = GetComponent<Rigidbody2D>();
        finish = false;
        
        if (canBlow)
        {
            anim = GetComponent<Animator>();
        }
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Puppets start the periodic limb kicks, lower the impact threshold to 2 (squared 4) and
        // take the animator from a child. They then return early, skipping the time-scale reset,
        // the score reset and the Bot tag check.
        if (puppet)
        {
            StartCoroutine(Convulsions());
            currentHitPoints = hitPoints;
            damageImpactSpeed = 2f;
            damageImpactSpeedSqr = damageImpactSpeed * damageImpactSpeed;
            childAnim = GetComponentInChildren<Animator>();
            return;
        }
        currentHitPoints = hitPoints;
        damageImpactSpeedSqr = damageImpactSpeed * damageImpactSpeed;
        // Every non-puppet instance restores normal game speed when it wakes.
        Time.timeScale = 1f;
        // Objects on layer 17 leave the totals alone. Every other non-puppet instance zeroes both
        // scores on Awake, and that includes objects instantiated mid-game.
        if (gameObject.layer != 17)
        {
            score = 0;
            score2 = 0;
        }

        isTagEqualsToBot = gameObject.tag == "Bot";
    }
    /// <summary>
    /// Swaps the sprite on child 5, which must have a SpriteRenderer. A non-puppet is then replaced
    /// by the doll prefab, which keeps this object's pose, remaining hit points and velocity.
    /// </summary>
    public void Blow()
    {
        SpriteRenderer sr = transform.GetChild(5).GetComponent<SpriteRenderer>();
        if (spriteNumber < damagedSprite.Length)
        {
            sr.sprite = damagedSprite[spriteNumber];
        }
        if (!puppet)
        {
            GameObject clone = Instantiate(doll, gameObject.transform.position, gameObject.transform.rotation);
            SoundManager.Instance.PlaySound(SoundType.HumanOhh);
            // A negative decrease adds hit points. A clone child with hitPoints 4 and this object
            // at 1.5 ends at 5.5. If this object is already at -2, the child drops to 2, and a
            // drop to zero or below kills it at once.
            clone.transform.GetChild(5).GetComponent<TargetDamage>().DecreseHP(-currentHitPoints);
            Vector2 velocity = myRigidbody.velocity;

            // Loops over the prefab's child count, which matches the clone's. Each of those
            // children needs a Rigidbody2D.
            for (int i = 0; i < doll.transform.childCount; ++i)
            {
                clone.transform.GetChild(i).GetComponent<Rigidbody2D>().velocity = velocity;
            }
            Destroy(gameObject);
        }
    }

    void EndLevel()
    {
        // The coroutine is tied to this object, so if the object is destroyed or deactivated
        // before lastSec passes, the end-of-level step never runs.
        StartCoroutine(endGameExecutor(lastSec));
    }
    IEnumerator endGameExecutor(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Every caller freezes the camera. Only the two royal tags then report the outcome to Gui
        // and set finish.
        FollowCam.S.FreeseCamera = true;

        if (gameObject.tag == "royalCrushed")
        {
            Gui.Instance.LostEnd();
            finish = true;
        }
        if (gameObject.tag == "royalCrushed2")
        {
            Gui.Instance.endLevel = true;
            finish = true;
        }
    }
    public Vector2 velocity;
    public Rigidbody2D myRigidbody;
    public bool pufer;
    public GameObject puffHit;
    void Update()
    {
        // OnCollisionEnter2D uses this cached value, taken in the last frame's Update, so damage
        // comes from the speed before the current contact changed it.
        velocity = myRigidbody.velocity;
    }
    IEnumerator Convulsions()
    {
        // Needs a parent whose children 0 and 1 each have a first child with a Rigidbody2D.
        Rigidbody2D member = transform.parent.GetChild(0).GetChild(0).GetComponent<Rigidbody2D>();
        Rigidbody2D member2 = transform.parent.GetChild(1).GetChild(0).GetComponent<Rigidbody2D>();
        // Every 6 seconds both limbs get a random velocity of 0 to 10 on each axis, so they only
        // ever kick up and to the right. This lasts as long as the coroutine runs.
        while (true)
        {
            member.velocity = new Vector3(UnityEngine.Random.value * 10, UnityEngine.Random.value * 10, 0);
            member2.velocity = new Vector3(UnityEngine.Random.value * 10, UnityEngine.Random.value * 10, 0);
            yield return new WaitForSeconds(6f);
        }
    }
    public void DecreseHP(float dercese)
    {
        // A negative argument heals. Unlike the collision path, no name or tag exemption applies
        // here: any result at or below zero calls Kill, and later calls call it again.
        currentHitPoints -= dercese;
        if (currentHitPoints <= 0)
        {
            Kill();
        }
    }
    // Обработка столкновений
    public bool Staff;
    public bool Chest;
    public bool Borrow;
    public bool Box;
    /// <summary>
    /// changed makes the crushed-tag replacement run once. died does the same for the castle and
    /// layer 19 and 20 branches of Kill.
    /// </summary>
    private bool changed;
    private bool died;
    float Sq(float f)
    {
        return f * f;
    }
    //страшно подумать, что тут творится
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Set by the level end, so nothing is handled after that, not even the camera flag below.
        if (finish == true)
        {
            return;
        }


        string str = gameObject.tag;
        
        // Runs before the speed threshold, so even a soft touch by a Damager that is not named
        // "old" or "MagikAsteroid(Clone)" clears the camera's WhatchingFire flag.
        if (collision.gameObject.tag == "Damager" && collision.gameObject.name != "old" && collision.gameObject.name != "MagikAsteroid(Clone)")
        {

            FollowCam.S.WhatchingFire = false;
        }
        // Example: a relative speed of 3 gives 9, which is below 12.25 (3.5 squared), so the
        // contact is ignored.
        if (collision.relativeVelocity.sqrMagnitude < damageImpactSpeedSqr) return;

        // Only castle pieces play the hit sound, and only when the relative speed exceeds sqrt(40)
        // times 3.5, about 22.1.
        if (collision.relativeVelocity.sqrMagnitude > damageImpactSpeedSqr * 40f)
        {
            if (str == "castle1" || str == "castle2")
            {
                SoundManager.Instance.PlaySound(SoundType.Hit);
            }
        }

        //Обработка урона для врагов
        float dmg = 0;

       
        // Divides momentum-sized magnitudes down to hit points.
        const float TIME_COEFF = 500;


        // Against another rigidbody, damage is the difference of two momentum-like vectors divided
        // by 500.
        if (collision.rigidbody != null)
        {
            // Own velocity is scaled by the mass when the mass exceeds 1, otherwise by 8; bots
            // always use 20. Example: a block of mass 2 at (1,0) gives (2,0). A ball of mass 10 at
            // (-30,0) gives (-300,0), so the delta is (302,0) and the damage is 302/500, about
            // 0.6.
            Vector2 myVelocity = str != "Bot" ? (myRigidbody.mass > 1f ? velocity * myRigidbody.mass : velocity * 8f) : velocity * 20f;
            
            Vector2 himVelocity = collision.rigidbody.velocity * collision.rigidbody.mass;
            
            Vector2 delta = myVelocity - himVelocity;

            dmg = delta.magnitude / TIME_COEFF;



            //Добавка в физику. Если снаряд кастенулся в камень, он будет слегка отскакивать от него.
            //Очень слабое влияние, но скорость падает при столкновении
            if (dmg > currentHitPoints)
            {
                // Overkill outside the layer-1 pair triggers a velocity exchange. It solves A v² +
                // B v + C = 0, where A is m² for a moving body, B is -4 m times the dot of its
                // direction with myVelocity, and C is |myVelocity|² minus (HP·500)², and it takes
                // the larger root. Example: self at rest with 0.1 HP, hit by mass 1 at (60,0), so
                // the damage is 0.12. Then A=1, B=0 and C=-2500, so v1 is 50. The other body slows
                // to (10,0) and this one takes (50,0).
                if (!((collision.gameObject.layer == 1) && (gameObject.layer == 1)))
                {
                    float m = collision.rigidbody.mass;

                    Vector2 vN = collision.rigidbody.velocity.normalized;

                    float vNx = vN.x * m;
                    float vNy = vN.y * m;

                    float A = Sq(vNx) + Sq(vNy);
                    float B = -4 * (vNx * myVelocity.x + vNy * myVelocity.y);
                    float C = Sq(myVelocity.y) + Sq(myVelocity.x);
                    float D = Sq(currentHitPoints * TIME_COEFF);
                    C -= D;

                    // A negative discriminant skips the exchange, so both velocities are kept.
                    float underRoot = B * B - 4 * A * C;

                    if (!(underRoot < 0))
                    {
                        float root = Mathf.Sqrt(underRoot);
                        float v1 = (-B + root) / (2 * A); //Не 100% уверенность в знаке +-
                        float absV1 = v1;

                        Vector2 newVelocity = absV1 * vN;
                        // The exchange runs only if v1 squared does not exceed the other body's
                        // squared speed. A body at rest has a zero direction, so A is 0 and v1
                        // comes out NaN. The comparison is then false, so this branch is entered
                        // and the NaN check below zeroes that body.
                        if (!(absV1 * absV1 > collision.rigidbody.velocity.sqrMagnitude))
                        {
                            if (float.IsNaN(newVelocity.x))
                            {
                                collision.rigidbody.velocity = Vector2.zero;

                            }
                            else
                            {
                                // The other body loses v1 along its direction, and this body takes
                                // exactly that velocity, replacing whatever it had.
                                collision.rigidbody.velocity -= absV1 * vN;
                                myRigidbody.velocity = absV1 * vN;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Without a rigidbody on the other side, only the cached own velocity counts: scaled
            // by the mass if the mass exceeds 1, otherwise by 5, and by 25 for bots. Example: a
            // bot at speed 10 takes 250/500 = 0.5.
            if (str != "Bot")
            {
                if (myRigidbody.mass > 1f)
                {
                    dmg = (velocity * myRigidbody.mass).magnitude / TIME_COEFF;
                }
                else
                {
                    dmg = (velocity * 5).magnitude / TIME_COEFF;
                }
            }
            else
            {
                dmg = (velocity * 25).magnitude / TIME_COEFF;
            }
        }

        currentHitPoints -= dmg;

        //////// Handle Child Tag Part

        if (isTagEqualsToBot)
        {
            // A bot that passes the speed threshold swaps its child-5 sprite, however small the
            // damage. A non-puppet bot is then replaced by a doll, as in Blow. Destroy is deferred
            // to the end of the frame, so the rest of this method still runs for it.
            SpriteRenderer sr = transform.GetChild(5).GetComponent<SpriteRenderer>();
            if (spriteNumber < damagedSprite.Length)
            {
                sr.sprite = damagedSprite[spriteNumber];
            }

            if (!puppet)
            {
                SoundManager.Instance.PlaySound(SoundType.HumanOhh);
                GameObject clone = Instantiate(doll, gameObject.transform.position, gameObject.transform.rotation);
                TargetDamage td = clone.transform.GetChild(5).GetComponent<TargetDamage>();
                td.DecreseHP(-currentHitPoints);
                Vector2 velocity = myRigidbody.velocity;

                for (int i = 0; i < doll.transform.childCount; ++i)
                {
                    clone.transform.GetChild(i).GetComponent<Rigidbody2D>().velocity = velocity;
                }
                Destroy(gameObject);
            }
        }

        // Objects on layers 16, 19 and 20, and bots, keep their sprite; the rest show the damage
        // sprite indexed by the previous hit.
        if (gameObject.layer != 16 && gameObject.layer != 19 && gameObject.layer != 20)
        {
            if (!isTagEqualsToBot)
            {
                if (spriteNumber < damagedSprite.Length)
                {
                    spriteRenderer.sprite = damagedSprite[spriteNumber];
                }
            }
        }

        // Example: hitPoints 4 and 1.3 left gives |1.3 - 4| = 2.7, so index 2. A healed value of
        // 5.5 also gives 1, because the difference is taken as an absolute value.
        spriteNumber = (int)Mathf.Abs(currentHitPoints - hitPoints);
        // Objects named Target or Target2, and objects tagged Damager, survive a collision at zero
        // or below. DecreseHP can still kill them.
        if (currentHitPoints <= 0 && gameObject.name != "Target" && gameObject.name != "Target2" && gameObject.tag != "Damager")
        {
            Kill();
        }
    }
    /// <summary>
    /// Set on bots caught in a barrel blast, so that Kill destroys them.
    /// </summary>
    public bool blowed;
    void SelfDestroyAfter()
    {
        // Moves the object from layer 8 to layer 1, and from any other layer to layer 2. It also
        // freezes the body and disables its colliders, so the dead piece stops colliding before it
        // disappears.
        gameObject.layer = gameObject.layer == 8 ? 1 : 2;

        myRigidbody.isKinematic = true;
        Collider2D[] cs = GetComponents<Collider2D>();
        foreach (Collider2D c in cs)
        {
            c.enabled = false;
        }

        // Called 0.1 s after a castle piece dies, so the object is deactivated about 0.6 s after
        // death.
        this.Invoke("TurnObjectOff", 0.5f);
    }

    void TurnObjectOff()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps a barrel from exploding twice.
    /// </summary>
    public bool boom;
    void BarrowBlow()
    {
        // The mask takes layer 9 on the left side's turn and layer 8 otherwise, and always adds
        // layers 16, 17, 19 and 20.
        int LAYER = 1 << (Singleton.instance.leftToShot ? 9 : 8);
        LAYER |= (1 << 16);
        LAYER |= (1 << 17);
        LAYER |= (1 << 19);
        LAYER |= (1 << 20);
        // Collects hits from a circle of radius 15 around this object, limited to the layers in
        // the mask.
        var hits = Physics2D.CircleCastAll(transform.position, 15, Vector2.zero, 9f, LAYER);
        for (int i = 0; i < hits.Length; ++i)
        {
            Vector2 delta = (Vector2)hits[i].transform.position - (Vector2)transform.position;
            float dist = Vector2.Distance(hits[i].transform.position, transform.position);

            // Clamping the distance to at least 1 keeps the push and damage finite for very close
            // hits.
            if (dist < 1)
                dist = 1;

            // The push falls off with distance. A body 8 units away is thrown at 400/8 = 50, and
            // one within 1 unit at 400.
            Vector2 v = delta.normalized * 400 / dist;
            hits[i].rigidbody.velocity = v;
            TargetDamage td = hits[i].transform.GetComponent<TargetDamage>();
            if (td)
            {
                //Bots
                if (hits[i].transform.gameObject.tag == "Bot")
                {
                    // Bots take no hit points here; they are only marked, so their own Kill
                    // destroys them.
                    td.blowed = true;
                    hits[i].rigidbody.velocity = v;
                }
                else
                {
                    hits[i].rigidbody.velocity = v;
                    // Other damageable bodies lose 42/dist hit points: 5.25 at a distance of 8,
                    // and 42 at a distance of 1 or less.
                    hits[i].transform.gameObject.GetComponent<TargetDamage>().DecreseHP(42 / dist);
                }
            }
        }
    }
    /// <summary>
    /// The branches are separate if statements, so one call can run several of them: for example a
    /// bot tag together with layer 19.
    /// </summary>
    void Kill()
    {
        //Цель


        if (gameObject.name == "Target")
        {
            // Target is not destroyed. Its Walking component, the colliders on children 5 and 0
            // and all child sprites are switched off.
            GetComponent<Walking>().enabled = false;
            SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
            transform.GetChild(5).GetComponent<CircleCollider2D>().enabled = false;
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
            for (int i = 0; i < srs.Length; ++i)
            {
                srs[i].enabled = false;
            }
        }

        if (gameObject.tag == "crushed" || gameObject.tag == "crushed2"
        || gameObject.tag == "crushedForGood" || gameObject.tag == "crushedForGood2")
        {

            if (gameObject.tag == "crushed" || gameObject.tag == "crushed2")
            {
                // Replaces the whole parent with secDoll once. Child 6 of the parent is detached
                // first so it outlives the parent. If the parent has no child 6, GetChild throws
                // and the catch still destroys the parent.
                if (!changed)
                {
                    changed = true;
                    GameObject clone = Instantiate(
                                                                secDoll,
                                                                transform.position,
                                                                transform.rotation);
                    clone.transform.GetChild(5).GetComponent<TargetDamage>().DecreseHP(-currentHitPoints);

                    try
                    {
                        gameObject.transform.parent.GetChild(6).parent = null;
                        Destroy(gameObject.transform.parent.gameObject);
                    }
                    catch
                    {
                        Destroy(gameObject.transform.parent.gameObject);
                    }
                }
            }

            if (gameObject.tag == "crushedForGood")
            {
                {
                    // Indexes follow GetComponentsInChildren order from the parent, and every
                    // renderer except the ones at positions 5 and 6 is hidden.
                    SpriteRenderer[] srs = gameObject.transform.parent.GetComponentsInChildren<SpriteRenderer>();
                    for (int i = 0; i < srs.Length; ++i)
                    {
                        if (i != 5 && i != 6)
                        {
                            srs[i].enabled = false;
                        }
                    }
                    CircleCollider2D[] cs = GetComponents<CircleCollider2D>();
                    for (int i = 0; i < cs.Length; ++i)
                    {
                        cs[i].enabled = false;
                    }
                    // The 5000 points and their popup go to score2 only when SecondPlayer is set.
                    if (SecondPlayer)
                    {
                        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 10);
                        Singleton.instance.ShowScore(pos, 5000);
                        score2 += 5000;
                    }
                    // Uses childAnim, which Awake fills only on puppets. The parent is removed 0.3
                    // s later, giving the Puff animation time to play.
                    childAnim.SetTrigger("Puff");
                    myRigidbody.isKinematic = true;
                    SoundManager.Instance.PlaySound(SoundType.Poof);
                    Destroy(gameObject.transform.parent.gameObject, 0.3f);
                }
            }

            if (gameObject.tag == "crushedForGood2")
            {
                {
                    SpriteRenderer[] srs = gameObject.transform.parent.GetComponentsInChildren<SpriteRenderer>();
                    for (int i = 0; i < srs.Length; ++i)
                    {
                        if (i != 5 && i != 6)
                        {
                            srs[i].enabled = false;
                        }
                    }
                    // Unlike crushedForGood, this branch always shows the popup and adds 5000 to
                    // score.
                    Vector3 pos = new Vector3(transform.position.x, transform.position.y + 10);
                    Singleton.instance.ShowScore(pos, 5000);
                    score += 5000;
                    childAnim.SetTrigger("Puff");
                    myRigidbody.isKinematic = true;
                    SoundManager.Instance.PlaySound(SoundType.Poof);
                    CircleCollider2D[] cs = GetComponents<CircleCollider2D>();
                    for (int i = 0; i < cs.Length; ++i)
                    {
                        cs[i].enabled = false;
                    }
                    Destroy(gameObject.transform.parent.gameObject, 0.3f);
                }
            }
        }

        // Bots and blast-marked objects are queued for destruction. The checks below still run in
        // this call.
        if (isTagEqualsToBot || blowed)
        {
            Destroy(gameObject);
        }
        //Замки с обычными ядрами
        if (!died)
        {
            // A castle piece dies once, through the died flag. A plain piece hides its sprite,
            // turns on its particles and plays the rock or wood sound. A piece with canBlow
            // instead explodes once.
            if (gameObject.tag == "castle1" || gameObject.tag == "castle2")
            {
                if (!canBlow)
                {
                    spriteRenderer.enabled = false;
                    particles.SetActive(true);
                    if (Rock)
                    {
                        SoundManager.Instance.PlaySound(SoundType.Rock);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySound(SoundType.Wood);
                    }
                }
                else
                {
                    if (!boom)
                    {
                        boom = true;
                        anim.SetTrigger("blow");
                        SoundManager.Instance.PlaySound(SoundType.Blow);
                        myRigidbody.mass = 80f;
                        // The blast hits nearby bodies through BarrowBlow. anim is only set in
                        // Awake when canBlow is true, and this branch runs only in that case.
                        BarrowBlow();
                    }
                }

                EllipsoidParticleEmitter[] emitters = GetComponentsInChildren<EllipsoidParticleEmitter>();

                // castle1 pieces pay score2 only when SecondPlayer is set. castle2 pieces below
                // always pay score.
                if (gameObject.tag == "castle1" && SecondPlayer)
                {
                    if (!Staff)
                    {
                        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 5);
                        // Example: hitPoints 4.9 is cast to 4 before multiplying, giving 80
                        // points.
                        Singleton.instance.ShowScore(pos, (int)hitPoints * 20);
                        score2 += (int)hitPoints * 20;
                    }
                    else
                    {
                        // The flags add up: a piece with both Chest and Box gives 1100 points and
                        // two popups.
                        if (Chest || Box || Borrow)
                        {
                            if (Chest)
                            {
                                Vector3 pos = new Vector3(transform.position.x, transform.position.y + 10);
                                Singleton.instance.ShowScore(pos, 1000);

                                score2 += 1000;
                            }
                            if (Borrow)
                            {
                                Vector3 pos = new Vector3(transform.position.x, transform.position.y + 7.5f);
                                Singleton.instance.ShowScore(pos, 500);

                                score2 += 500;
                            }

                            if (Box)
                            {
                                Vector3 pos = new Vector3(transform.position.x, transform.position.y + 5);
                                Singleton.instance.ShowScore(pos, 100);

                                score2 += 100;
                            }

                        }
                    }
                }

                if (gameObject.tag == "castle2")
                {
                    if (!Staff)
                    {
                        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 5);
                        Singleton.instance.ShowScore(pos, (int)hitPoints * 20);
                        score += (int)hitPoints * 20;
                    }

                    else
                    {
                        if (Box)
                        {
                            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 5);
                            Singleton.instance.ShowScore(pos, 100);

                            score += 100;
                        }
                        if (Chest)
                        {
                            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 10);
                            Singleton.instance.ShowScore(pos, 1000);

                            score += 1000;
                        }
                        if (Borrow)
                        {
                            Vector3 pos = new Vector3(transform.position.x, transform.position.y + 10);
                            Singleton.instance.ShowScore(pos, 500);

                            score += 500;
                        }
                    }
                }
                // Particles drift at half the body's speed as it breaks.
                for (int i = 0; i < emitters.Length; ++i)
                {
                    emitters[i].worldVelocity = myRigidbody.velocity / 2;
                }
                Invoke("SelfDestroyAfter", 0.1f);
                died = true;
            }
        }
        //Враги
        if (gameObject.layer == 19)
        {
            // Layer 19 dies once. Any tag other than royalCrushed is swapped for secDoll, as in
            // the crushed branch. royalCrushed adds 10000 to score2 even when no popup is shown,
            // hides all renderers but index 5, starts the 7-second EndLevel and stops the game.
            if (!died)
            {
                if (gameObject.tag != "royalCrushed")
                {
                    GameObject clone = Instantiate(
                                            secDoll,
                                            transform.position,
                                            transform.rotation);
                    clone.transform.GetChild(5).GetComponent<TargetDamage>().DecreseHP(-currentHitPoints);


                    try
                    {
                        gameObject.transform.parent.GetChild(6).parent = null;
                        Destroy(gameObject.transform.parent.gameObject);
                    }
                    catch
                    {
                        Destroy(gameObject.transform.parent.gameObject);
                    }
                }
                else
                {
                    Vector3 pos = new Vector3(transform.position.x, transform.position.y + 15);
                    if (SecondPlayer)
                    {
                        Singleton.instance.ShowScore(pos, 10000);
                    }
                    score2 += 10000;
                    SoundManager.Instance.PlaySound(SoundType.Poof);
                    FollowCam.S.setPoi("205", gameObject);
                    FollowCam.S.EndGame = true;
                    SpriteRenderer[] srs = transform.parent.GetComponentsInChildren<SpriteRenderer>();
                    myRigidbody.isKinematic = true;
                    CircleCollider2D[] cs = GetComponents<CircleCollider2D>();
                    for (int i = 0; i < cs.Length; ++i)
                    {
                        cs[i].enabled = false;
                    }

                    for (int i = 0; i < srs.Length; ++i)
                    {
                        if (i != 5)
                            srs[i].enabled = false;
                    }
                    childAnim.SetTrigger("died");

                    // After lastSec, the royalCrushed tag makes endGameExecutor call
                    // Gui.Instance.LostEnd.
                    EndLevel();
                    Singleton.instance.StopGame = true;
                }
                died = true;
            }
        }

        // Layer 20 mirrors layer 19 for royalCrushed2, which always shows the popup, adds to
        // score, zeroes its velocity and records the scene's build index through SaveRecords
        // before the level ends.
        if (gameObject.layer == 20)
        {
            if (!died)
            {
                if (gameObject.tag != "royalCrushed2")
                {
                    GameObject clone = Instantiate(
                                            secDoll,
                                            transform.position,
                                            transform.rotation);
                    clone.transform.GetChild(5).GetComponent<TargetDamage>().DecreseHP(-currentHitPoints);


                    try
                    {
                        gameObject.transform.parent.GetChild(6).parent = null;
                        Destroy(gameObject.transform.parent.gameObject);
                    }
                    catch
                    {
                        Destroy(gameObject.transform.parent.gameObject);
                    }
                }
                else
                {
                    Vector3 pos = new Vector3(transform.position.x, transform.position.y + 15);
                    Singleton.instance.ShowScore(pos, 10000);
                    SoundManager.Instance.PlaySound(SoundType.Poof);
                    score += 10000;
                    FollowCam.S.setPoi("206", gameObject);
                    FollowCam.S.EndGame = true;
                    SpriteRenderer[] srs = transform.parent.GetComponentsInChildren<SpriteRenderer>();
                    myRigidbody.isKinematic = true;
                    CircleCollider2D[] cs = GetComponents<CircleCollider2D>();
                    for (int i = 0; i < cs.Length; ++i)
                    {
                        cs[i].enabled = false;
                    }
                    myRigidbody.velocity = Vector2.zero;
                    myRigidbody.isKinematic = true;
                    for (int i = 0; i < srs.Length; ++i)
                    {
                        if (i != 5)
                            srs[i].enabled = false;
                    }
                    childAnim.SetTrigger("died");

                    EndLevel();
                    SaveRecords.CastelConcured(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
                    Singleton.instance.StopGame = true;
                }
                died = true;
            }
        }
    }
}
