/*
 * Plays game sound effects by SoundType. PlaySound picks a random clip from that type's list,
 * unless the game is muted or the type is still in its cooldown, and PlayClip plays it on an idle
 * pooled AudioSource, instantiating a new one from the prefab when all are busy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// One clip with its own playback volume from 0 to 1.
/// </summary>
[System.Serializable]
public class MyAudioClip
{
    [SerializeField]
    public AudioClip audioClip;
    [SerializeField, Range(0f, 1f)]
    public float volume = 1f;
}

/// <summary>
/// Clip variants for one sound type. delayTime is the minimum gap in seconds before that type may
/// play again.
/// </summary>
[System.Serializable]
public class MyAudioList
{
    [SerializeField]
    public List<MyAudioClip> list = new List<MyAudioClip>();
    [SerializeField, Range(0f, 2f)]
    public float delayTime;
}

public class SoundManager : MonoBehaviour
{
    public GameObject AudioSourse;

    public AudioClip[] clips;
    [SerializeField]
    public MyAudioList[] clipsByTypeAS;

    // имплементация одинчки - можно везде пользоваться =)
    public static SoundManager Instance;
    private List<AudioSource> sounds = new List<AudioSource>();
    /// <summary>
    /// One cooldown end time per SoundType value. clipsByTypeAS must be ordered the same way,
    /// because both are indexed by the enum value.
    /// </summary>
    private float[] soundsStartTime = new float[Enum.GetNames(typeof(SoundType)).Length];
    public void PlaySound(SoundType type)
    {
        int index = (int)type;
        float startTime = index < soundsStartTime.Length ? soundsStartTime[index] : 0;
        // Plays only when unmuted and the cooldown has passed. For example, with a delay of 0.5
        // played at time 10, the type is blocked until after 10.5.
        if (PlayerPrefs.GetInt("mute") == 0 && startTime < Time.time)
        {
            MyAudioList ClipAs = clipsByTypeAS[index];
            soundsStartTime[index] = Time.time + ClipAs.delayTime;
            // The integer overload excludes the upper bound, so every list entry can be chosen. An
            // empty list would make the indexing fail.
            int rnd = UnityEngine.Random.Range(0, ClipAs.list.Count);
            MyAudioClip audioC = ClipAs.list[rnd];
            PlayClip(audioC.audioClip, audioC.volume);
        }
    }

    private void PlayClip(AudioClip clip, float volume)
    {
        int _freeSound = -1;
        // ищем свободные звуки
        for (int i = 0; i < sounds.Count; i++)
        {
            // Reuses the first source that has finished, so the pool grows only to the largest
            // number of sounds playing at once.
            if (!sounds[i].isPlaying)
            {
                _freeSound = i;
                break;
            }
        }

        AudioSource actualSound;
        if (_freeSound > -1) // нашли свободный
        {
            actualSound = sounds[_freeSound];
        }
        else // иначе создаем его
        {
            actualSound = Instantiate(AudioSourse).GetComponent<AudioSource>();
            sounds.Add(actualSound);
        }
        actualSound.clip = clip;
        actualSound.volume = volume;
        actualSound.Play();
    }

    void Awake()
    {
        // Set in Awake so that scripts reading Instance in their Start, such as SlingShotAmmo,
        // find it.
        Instance = this;
    }
}
