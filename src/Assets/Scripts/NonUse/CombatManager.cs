/*
 * Runs a background battle: units spawn on several depth planes on alternating sides, walk toward
 * the opposite edge, and pair up to fight when close. Awake builds per-plane unit lists, scales
 * and engage ranges from Scales, then starts the Spawner and FightChecker coroutines, unless the
 * Graph preference is 1 or Scales is empty. Units come from and return to a CombatPoolManager, and
 * each CombatUnit moves and attacks by itself. Arrays indexed by plane (Scales,
 * OffsetBetweenPlanesY, CombatDistribution) must have matching lengths, and CombatDistribution
 * values index the corner and background-layer arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CombatManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently woken manager is the one units report to.
    /// </summary>
    private static CombatManager _Instance;

    public Transform[] LeftCorner;
    public Transform[] RightCorner;
    public float[] Scales;
    public float[] OffsetBetweenPlanesY;
    private Vector3[] ScaleVectors;
    
    public float cornerUpdateTime;
    public float fightCheckerUpdateTime;
    /// <summary>
    /// Maps a plane number to the index of the corner pair and background layer that plane uses.
    /// </summary>
    public int[] CombatDistribution;
    public Transform[] BackgroundLayers;
    public Transform GameLeftCornerTransform;
    public Transform GameRightCornerTransform;

    public enum Side { Right, Left }
    public enum Type { Swordsman, Spearman, GuardianSpearman, GuardianSwordsman }
    /// <summary>
    /// Pairs a unit's transform with its CombatUnit so the fight checks avoid repeated GetComponent
    /// calls.
    /// </summary>
    public class UnitInfo
    {
        public Transform transform;
        public CombatUnit combatUnit;

        public UnitInfo(Transform tr, CombatUnit cu)
        {
            transform = tr;
            combatUnit = cu;
        }
    }

    public CombatPoolManager PoolManager;

    /// <summary>
    /// One list per plane for each side; units are only matched against enemies on the same plane.
    /// </summary>
    private List<UnitInfo>[] activeRightUnits;
    private List<UnitInfo>[] activeLeftUnits;
    private bool leftSide;
    public float spawnEvery;
    /// <summary>
    /// Descending probability thresholds used to choose a unit type for each spawn (see
    /// getRandomFromPropocium).
    /// </summary>
    public float[] asd;
    private float[] engageRanges;
    private int planesCount;

    //Combat checker-------------
    const float engageRange = 7f;
    const float tooCloseRange = 2.0f;
    /// <summary>
    /// Engages a free unit with the first free enemy that lies at least tooCloseRange to its left
    /// and closer than the plane's engage range. With scale 1 (range 7), a unit at x=10 engages an
    /// enemy at 5 (distance 5) but skips one at 9. A plane scale below about 0.29 makes the range
    /// smaller than 2, so no pair on that plane can ever engage.
    /// </summary>
    void checkUnit(UnitInfo unit, List<UnitInfo> enemyList, int plane)
    {
        if(unit.combatUnit.Engaged == false)
        {
            Vector2 unitPos = unit.transform.position;
            for(int i = 0; i < enemyList.Count; i++)
            {
                UnitInfo enemyUnit = enemyList[i];
                if(enemyUnit.combatUnit.Engaged)
                {
                    continue;
                }

                Vector2 enemyPos = enemyUnit.transform.position;
                // Skips enemies less than 2 units away or already past this unit.
                if(unitPos.x < enemyPos.x + tooCloseRange)
                {
                    continue;
                }

                float distance = unitPos.x - enemyPos.x;
                if(distance < engageRanges[plane])
                {
                    // Both units are marked engaged together, so neither is picked by a later
                    // check; break limits the unit to one opponent.
                    enemyUnit.combatUnit.EngageWith(unit.combatUnit);
                    unit.combatUnit.EngageWith(enemyUnit.combatUnit);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Every spawnEvery seconds, spawns on a random plane (the integer Range excludes planesCount)
    /// with a type chosen from asd, on the side that leftSide currently points to.
    /// </summary>
    private IEnumerator Spawner()
    {
        while(true)
        {
            yield return new WaitForSeconds(spawnEvery);
            Spawn(Random.Range(0, planesCount), leftSide, (Type)getRandomFromPropocium(asd));
        }
    }
    /// <summary>
    /// Returns the first index whose threshold is at or below a random value in 0..1. With {0.7,
    /// 0.3, 0}, a roll of 0.8 gives 0, 0.5 gives 1 and 0.1 gives 2. If nothing matches, the last
    /// index is used; the result is cast to the four-value Type enum.
    /// </summary>
    private int getRandomFromPropocium(float[] prorcium)
    {
        float rand = Random.value;
        for(int i = 0; i < prorcium.Length; i++)
        {
            if(rand >= prorcium[i])
            {
                return i;
            }
        }
        return prorcium.Length - 1;
    }
    /// <summary>
    /// Moves and attacks a whole list of units in one loop: moving units step toward the opposite
    /// side and disappear past EdgeX, and stopped units attack once their cooldown has passed.
    /// </summary>
    private void MoveOrFight(List<CombatUnit> units)
    {
        float deltaTime = Time.deltaTime;
        float time = Time.time;
        for (int i = 0; i < units.Count; i++)
        {
            var unit = units[i];
            if (unit.enabled == false)
                continue;

            if (unit.Moving)
            {
                Vector3 pos = unit.transform.position;
                // Right-side units move toward decreasing x and left-side units toward increasing
                // x.
                pos.x += deltaTime * unit.MovingSpeed * (unit.IsRightSide ? -1 : 1);
                unit.transform.position = pos;
                if (unit.IsRightSide)
                {
                    if (pos.x < unit.EdgeX)
                    {
                        unit.Disappear();
                    }
                }
                else
                {
                    if (pos.x > unit.EdgeX)
                    {
                        unit.Disappear();
                    }
                }
            }
            else
            {
                unit = units[i];
                if (unit.AttackedTime < time)
                {

                    float seed = base.transform.position.x;
                    // Reseeds the global generator from the fractional part of this object's x;
                    // x=3.47 gives |(3-3.47)*100| = 47.
                    UnityEngine.Random.seed = Mathf.Abs((int)(((int)seed - seed) * 100));
                    // r lies within plus or minus AttackCooldownOffset, so attack intervals vary
                    // around AttackCooldown.
                    var r = UnityEngine.Random.Range(-unit.AttackCooldownOffset, unit.AttackCooldownOffset);

                    float cooldown = unit.AttackCooldown;
                    cooldown += r;

                    unit.AttackedTime = time + cooldown; 
                    unit.Attack();
                }
            }
        }
    }
    //--------------------------------
    
    private void spawnButtons(int lineNumber, float xPos, bool isRight, int count)
    {
        // Draws count stacked 150x50 IMGUI buttons at xPos, so it only works inside OnGUI; button
        // i spawns Type i on plane lineNumber.
        for (int i = 0; i < count; i++)
        {
            float buttonHeight = 50;
            Rect button = new Rect(xPos, buttonHeight * i, 150, buttonHeight);
            if (GUI.Button(button, "spawn_" + i))
            {
                Spawn(lineNumber, isRight, (Type)i);
            }
        }
    }

    public static CombatManager Instance { get { return _Instance; } }

    void Awake()
    {
        _Instance = this;

        // With the Graph preference at 1, nothing is initialised and no coroutines start, so the
        // battle stays off.
        if (PlayerPrefs.GetInt("Graph") == 1)
            return;

        planesCount = Scales.Length;
        if (planesCount == 0)
        {
            return;
        }

        activeRightUnits = new List<UnitInfo>[planesCount];
        activeLeftUnits = new List<UnitInfo>[planesCount];

        ScaleVectors = new Vector3[planesCount];
        engageRanges = new float[planesCount];
        for (int i = 0; i < planesCount; i++)
        {
            activeRightUnits[i] = new List<UnitInfo>();
            activeLeftUnits[i] = new List<UnitInfo>();

            float scaleValue = Scales[i];
            ScaleVectors[i] = new Vector3(scaleValue, scaleValue, 1);
            // The engage range scales with plane depth: scale 0.5 gives 7 * 0.5 = 3.5.
            engageRanges[i] = engageRange * scaleValue;
        }
        StartCoroutine(FightChecker());
        StartCoroutine(Spawner());
    }

    /// <summary>
    /// Every fightCheckerUpdateTime seconds, checks each right-side unit on every plane against
    /// that plane's left-side units. Only right units start a check, and checkUnit engages both
    /// sides.
    /// </summary>
    private IEnumerator FightChecker()
    {
        while (true)
        {
            for (int i = 0; i < planesCount; i++)
            {
                var activeRight = activeRightUnits[i];
                var activeLeft = activeLeftUnits[i];
                for (int j = 0; j < activeRight.Count; j++)
                {
                    checkUnit(activeRight[j], activeLeft, i);
                }
            }
            yield return new WaitForSeconds(fightCheckerUpdateTime);
        }
    }

    /// <summary>
    /// Per-plane variant that waits timeOffset seconds before starting, so planes could run on
    /// staggered timers; Awake starts only the parameterless version.
    /// </summary>
    private IEnumerator FightChecker(int planeNum, float timeOffset)
    {
        yield return new WaitForSeconds(timeOffset);

        var activeRight = activeRightUnits[planeNum];
        var activeLeft = activeLeftUnits[planeNum];
        while (true)
        {
            for (int j = 0; j < activeRight.Count; j++)
            {
                checkUnit(activeRight[j], activeLeft, planeNum);
            }
            yield return new WaitForSeconds(fightCheckerUpdateTime);
        }
    }

    /// <summary>
    /// Takes a unit from the pool and places it at the corner of the plane's background layer,
    /// offset by the plane. It then registers the unit in its side's list, parents it to that
    /// layer, and sets its edge, side, plane, handedness and speed before calling Setup.
    /// </summary>
    private void Spawn(int plane, bool rightSide, Type type)
    {
        int CombatDistributionId = CombatDistribution[plane];

        // Toggling leftSide here makes consecutive Spawner calls alternate sides, and spawns from
        // the buttons also flip it.
        leftSide = !leftSide;

        Vector3 rightPosLvl0 = RightCorner[CombatDistributionId].position;
        Vector3 leftPosLvl0 = LeftCorner[CombatDistributionId].position;

        var position = rightSide ? rightPosLvl0 : leftPosLvl0;
        position.y += OffsetBetweenPlanesY[plane];
        // z moves by a tenth of the y offset, so an offset of 2 moves the unit 0.2 in z.
        position.z += OffsetBetweenPlanesY[plane] / 10;

        var unit = getUnit(type, rightSide, position);
        var tr = unit.transform;
        var cu = unit.GetComponent<CombatUnit>();
        if (rightSide)
        {
            activeRightUnits[plane].Add(new UnitInfo(tr, cu));
        }
        else
        {
            activeLeftUnits[plane].Add(new UnitInfo(tr, cu));
        }
        // SetParent keeps the world transform by default, so the unit stays where it was placed
        // under the layer.
        tr.localScale = ScaleVectors[plane];
        tr.SetParent(BackgroundLayers[CombatDistributionId]);

        // EdgeX is the opposite corner in the layer's local space, which CombatUnit.Move compares
        // with its localPosition; right-side units head for the left corner.
        cu.EdgeX = rightSide ? LeftCorner[CombatDistributionId].localPosition.x : RightCorner[CombatDistributionId].localPosition.x;
        cu.Type = (int)type;
        cu.PlaneNumber = plane;
        cu.IsRightSide = rightSide;

        // Each spawned unit gets a 50/50 chance of being right-handed.
        cu.RightHanded = Random.Range(0, 2) == 0;

        // Nearer or farther planes move proportionally faster or slower: scale 0.5 with normal
        // speed 4 gives 2.
        cu.MovingSpeed = Scales[plane] * cu.NormalMovingSpeed;
        cu.Setup();
    }

    private GameObject getUnit(Type type, bool right, Vector3 position)
    {
        var unit = PoolManager.GetUnit((int)type, right);
        unit.transform.position = position;
        return unit;
    }

    /// <summary>
    /// Returns the unit at index i to the pool and removes it from the given list.
    /// </summary>
    private void removeUnit(List<UnitInfo> units, int i)
    {
        var unitInfo = units[i];
        var cu = unitInfo.combatUnit;
        PoolManager.RemoveUnit(unitInfo.transform.gameObject, cu.Type, cu.IsRightSide);
        units.RemoveAt(i);
    }

    /// <summary>
    /// Called by CombatUnit.Disappear. It returns the object to the pool first, then removes the
    /// matching entry from the unit's plane and side list by comparing transforms; if nothing
    /// matches, the list is left unchanged.
    /// </summary>
    public void removeUnit(CombatUnit unit)
    {
        PoolManager.RemoveUnit(unit.transform.gameObject, unit.Type, unit.IsRightSide);
        var units = unit.IsRightSide ? activeRightUnits[unit.PlaneNumber] : activeLeftUnits[unit.PlaneNumber];
        for (int i = 0; i < units.Count; i++)
        {
            if(units[i].transform == unit.transform)
            {
                units.RemoveAt(i);
                break;
            }
        }
    }
}
