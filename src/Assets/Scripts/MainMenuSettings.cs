/*
 * ButtonsON alternates between two coroutines: one slides the sound and backGround objects up, the
 * other slides them back down. Both move the objects a small amount every 0.01 seconds, and the
 * sound object moves three step units for each two of the background.
 */
using System.Collections;
using UnityEngine;

//This large class was made to hide settings buttons in men and appear them smooth and mud more catchy.
public class MainMenuSettings : MonoBehaviour
{
    public GameObject sound;
    public GameObject backGround;

    private bool buttonsAppeared;
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ButtonsON()
    {
        if (!buttonsAppeared)
        {
            StartCoroutine(SmooveButtonsAppear());
            buttonsAppeared = true;
        }
        else
        {
            StartCoroutine(ButtonsHide());
            buttonsAppeared = false;
        }
    }

    IEnumerator SmooveButtonsAppear()
    {
        float step = 0.01f;
        // Screen.height / 8 is integer division. With a height of 800, dist is 100, the appear run
        // takes about 10 steps with yStep 10, and sound rises about 300 while backGround rises
        // about 200.
        float dist = Screen.height / 8;
        float time = 0.1f;
        float times = time / step;
        float yStep = dist / times;

        for (int i = 0; i < times; i++)
        {
            yield return new WaitForSeconds(step);
            sound.transform.position = new Vector3(sound.transform.position.x, sound.transform.position.y + yStep * 3);
            backGround.transform.position = new Vector2(backGround.transform.position.x, backGround.transform.position.y + yStep * 2);
        }
    }

    IEnumerator ButtonsHide()
    {
        float step = 0.01f;
        float dist = Screen.height / 8;
        // Hiding takes twice as long with half the step, so it covers the same distance back down.
        float time = 0.2f;
        float times = time / step;
        float yStep = dist / times;

        for (int i = 0; i < times; i++)
        {
            yield return new WaitForSeconds(step);
            sound.transform.position = new Vector3(sound.transform.position.x, sound.transform.position.y - yStep * 3);
            backGround.transform.position = new Vector2(backGround.transform.position.x, backGround.transform.position.y - yStep * 2);


        }
    }
}
