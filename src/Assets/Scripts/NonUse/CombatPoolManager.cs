/*
 * Pools combat units with one empty container per prefab and side; pooled units wait as inactive
 * children of those containers. GetUnit reuses a child when one exists and otherwise instantiates
 * the prefab. RemoveUnit deactivates a unit and parks it under its type's container. Awake must
 * run before the first GetUnit because it builds the containers, and type indexes both the prefab
 * and container arrays.
 */
using UnityEngine;

public class CombatPoolManager : MonoBehaviour
{
    public GameObject[] RightUnitsPerfabs;
    public GameObject[] LeftUnitsPerfabs;
    private Transform[] rightUnitsContainers;
    private Transform[] leftUnitsContainers;
    public Transform RightUnitsStorage;
    public Transform LeftUnitsStorage;


    void Awake()
    {
        rightUnitsContainers = create(RightUnitsPerfabs, RightUnitsStorage, "right_container_");
        leftUnitsContainers = create(LeftUnitsPerfabs, LeftUnitsStorage, "left_container_");
    }

    /// <summary>
    /// Creates one named child container under storage for each prefab, such as right_container_0,
    /// so container i holds spare units of prefab i.
    /// </summary>
    private Transform[] create(GameObject[] perfabs, Transform storage, string name)
    {
        int length = perfabs.Length;
        var unitContainers = new Transform[length];

        for (int i = 0; i < length; i++)
        {
            var container = new GameObject();
            var transform = container.transform;
            unitContainers[i] = transform;
            transform.name = name + i;
            transform.SetParent(storage);
        }

        return unitContainers;
    }

    public void RemoveUnit(GameObject go, int type, bool right)
    {
        var containers = right ? rightUnitsContainers : leftUnitsContainers;

        go.SetActive(false);
        go.transform.SetParent(containers[type]);
    }

    public GameObject GetUnit(int type, bool right)
    {
        var containers = right ? rightUnitsContainers : leftUnitsContainers;

        int count = containers[type].childCount;
        if (count > 0)
        {
            // Reuses the first parked unit and moves it to the scene root, where the caller
            // reparents it.
            Transform tr = containers[type].GetChild(0);
            tr.SetParent(null);
            GameObject go = tr.gameObject;
            go.SetActive(true);
            return go;
        }

        var perfabs = right ? RightUnitsPerfabs : LeftUnitsPerfabs;
        var unit = Instantiate(perfabs[type]);
        unit.SetActive(true);
        return unit;
    }
}
