using UnityEngine;

/// <summary>
/// Each member's position indexes SoundManager.clipsByTypeAS, so reordering changes which clips
/// play.
/// </summary>
public enum SoundType
{
    Rock,
    Wood,
    Hit,
    Poof,
    SuperSpell,
    StarAppear,
    ScoreCounting,
    Blow,
    ShelPoof,
    HumanOhh
}



public class NewStar : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		Debug.Log("collisuon");

	}


}
