/*
 * Keeps one background music player alive across scene loads and restarts its AudioSource when the
 * music has stopped, but only outside scene 0 and while the game is not paused.
 */
using UnityEngine.SceneManagement;
using UnityEngine;


public class BackSoundManager : MonoBehaviour
{
    public AudioSource myAudio;
    public static BackSoundManager Instance;
    float dely;

    /// <summary>
    /// The first instance survives scene loads, and any later copy destroys itself, so only one
    /// player exists.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start()
    {
        myAudio = GetComponent<AudioSource>();
    }

    void Play()
    {
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            if (!myAudio.isPlaying)
            {
                myAudio.Play();
            }
        }
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            if (!myAudio.isPlaying)
            {
                if (!Singleton.instance.Pause)
                {
                    // dely starts at 0, so the first check after the music stops plays at once;
                    // later restarts wait until 180 seconds of unpaused silence have counted down.
                    dely -= Time.deltaTime;
                    if (dely <= 0)
                    {
                        Play();
                        dely = 180f;
                    }
                }
            }
        }
    }
}
