/*
 * Mute toggle for the audio source on "GUIobg" at full volume. It uses the same PlayerPrefs "mute"
 * key and Gui.mute flag as SondSettings, so both switches share one stored setting.
 */
using UnityEngine;

public class Sound : MonoBehaviour {

	AudioSource myAudio;
	public Sprite On;
	public Sprite Off;
	SpriteRenderer Sr;
	
	void Start () {
		myAudio = GameObject.Find ("GUIobg").GetComponent<AudioSource>();
		Sr = GetComponent<SpriteRenderer>();
		
		if (PlayerPrefs.GetInt("mute")==1)
		{
			myAudio.volume = 0;
			Sr.sprite = Off;
		} else {
			myAudio.volume = 1f;
			Sr.sprite = On;
		}
	}

	void OnMouseOver()
	{
		if(Input.GetMouseButtonUp(0))
		{
			// The toggle flips the shared Gui.mute, not the stored value. Start reads only
			// PlayerPrefs, so the two stay in step only if Gui.mute starts out matching the saved
			// key.
			Gui.mute = !Gui.mute;
			if(Gui.mute)
	        {
				PlayerPrefs.SetInt("mute", 1);
				myAudio.volume = 0;
				Sr.sprite = Off;
			}
			else
			{
				PlayerPrefs.SetInt("mute", 0);
				myAudio.volume = 1f;
				Sr.sprite = On;
			}
		}
	}
}
