/*
 * Lets the player pick a unit by clicking it, but only on that unit's side's turn and only while
 * nothing is flying. A static delegate that every unit joins in Start tells the others to drop
 * their selection, and the static sight flag records whether any unit is currently picked.
 * Releasing the mouse, or the start of flight, clears the selection.
 */
using System;
using UnityEngine;

/// <summary>
/// OnMouseDown and OnMouseUp need a collider to receive clicks.
/// </summary>
[RequireComponent(typeof(CircleCollider2D))]
public class Units : MonoBehaviour
{
    bool _selected;
    bool selectedByClick;

    public bool selected
    {
        get
        {
            return _selected;
        }
        set
        {
            _selected = value;
        }
    }

    void Update()
    {
        // Checked every frame, so a selection made earlier is dropped once flight begins.
        if (Singleton.instance.flyNotFly)
        {
            selected = false;
            sight = false;
        }
        lockedAngle = false;
        choseDirection = false;
    }
    void OnLevelWasLoaded(int level)
    {
        // The static delegate outlives the scene. Clearing it drops the subscriptions left by the
        // previous scene's units.
        onSelectStatic = null;
    }
    private bool lockedAngle = false;
    private bool choseDirection = false;

    private void OnSelect(Transform tr)
    {
        // Receives every broadcast. The unit that was clicked ignores its own broadcast and keeps
        // its selection.
        if (tr != transform)
        {
            selected = false;
        }
    }

    public static bool sight = false;

    Vector3 moveToDest = Vector3.zero;

    void UpdateMove()
    {
        // A zero destination counts as having no destination.
        if (moveToDest != Vector3.zero)
        {
            if (transform.position != this.moveToDest)
            {
                Vector3 delta = moveToDest - transform.position;
                Vector3 direction = delta.normalized;
                direction.y = 0;
                if (!lockedAngle && !choseDirection && direction.x < 0)
                {
                    choseDirection = true;
                }
            }
        }
    }
    public static Action<Transform> onSelectStatic; //выделение мышкой

    void Start()
    {
        onSelectStatic += OnSelect;
    }

    public bool right;
    void OnMouseDown()
    {
        if (!Singleton.instance.flyNotFly && gameObject.layer != 15)
        {


            // Units without right answer on the left side's turn, and units with right answer on
            // the right side's turn. Layer 15 units never respond.
            if (!right && Singleton.instance.leftToShot)
            {
                onSelectStatic(transform);
                selectedByClick = true;
                this.selected = true;
                sight = true;
            }

            if (right && !Singleton.instance.leftToShot)
            {
                onSelectStatic(transform);
                selectedByClick = true;
                this.selected = true;
                sight = true;
            }


        }
    }

    void OnMouseUp()
    {
        // Only a click selection is undone, but sight is cleared in every case.
        if (selectedByClick)
            selected = false;
        selectedByClick = false;
        sight = false;
    }

}
