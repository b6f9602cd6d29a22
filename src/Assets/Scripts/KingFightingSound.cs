/*
 * Plays a clip on this object's AudioSource unless the "mute" preference is 1: clips[0] on the
 * first call, and clips[1] on every call after that.
 */
using UnityEngine;

public class KingFightingSound : MonoBehaviour
{
    public AudioClip[] clips;
    private AudioSource myAudio;
    private bool first = true;

    void Start()
    {
        myAudio = GetComponent<AudioSource>();
        
    }
    private void PlaySound()
    {
        if (PlayerPrefs.GetInt("mute") == 1)
            return;
            if (first)
            {
                myAudio.clip = clips[0];
                myAudio.Play();
                first = false;
            }
            else
            {
                myAudio.clip = clips[1];
                myAudio.Play();
            }
    }
}
