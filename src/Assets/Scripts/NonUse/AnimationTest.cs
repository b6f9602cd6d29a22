/*
 * Plays a short scripted animation: one second after start it fires the Magician trigger, then
 * after a further sec seconds (4 here) it sets superPower to true.
 */
using System.Collections;
using UnityEngine;

public class AnimationTest : MonoBehaviour
{
    private Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        StartCoroutine(SuperMagic(4f));
    }

    private IEnumerator SuperMagic(float sec)
    {
        yield return new WaitForSeconds(1f);
        anim.SetTrigger("Magician");
        yield return new WaitForSeconds(sec);
        anim.SetBool("superPower", true);
    }
}
