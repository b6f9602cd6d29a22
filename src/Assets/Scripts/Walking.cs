/*
 * Makes a character wait a random 2 to 3.5 seconds, then walk back and forth between leftMark and
 * rightMark, turning around at each mark. Objects named "Target" or "Target2" get the "king"
 * animation trigger at start.
 */
using UnityEngine;

public class Walking : MonoBehaviour {
	
	float dely;
	Vector3 pos;
	public GameObject leftMark;
	public GameObject rightMark;
	float speed = 2f;
	
	Animator Anim; 
	void Start () {

		dely = Random.Range(2f, 3.5f);
		Anim = GetComponent<Animator>();
		if(name == "Target" || name == "Target2"){
			Anim.SetTrigger("king");
		}
	}
	
	void Update () {
		if(dely >= 0)
		{
		dely -= Time.deltaTime;
			// The "walking" trigger fires once, on the frame the countdown first drops below zero,
			// and only if a left mark is set.
			if(dely < 0 && leftMark != null){
				Anim.SetTrigger("walking");
			}
		}
		if(leftMark != null){
			
			StepByStep();
		
		}
	}

	void StepByStep(){ 
	
			if(dely < 0){
				//postiton of an object
				Vector3 position = transform.position;
	
				//step throughout the axis X and Y
				Vector3 step = new Vector3(-speed*Time.deltaTime,0,0);
				
				//rotate a step direction conforming to an object
				position += transform.rotation * step;
				
				transform.position = position;			
				}
			// At or beyond the right mark, yaw 0 sends the character left. At or beyond the left
			// mark, yaw 180 sends it right.
			if(this.gameObject.transform.position.x >= rightMark.transform.position.x)
			{
				this.gameObject.transform.eulerAngles= new Vector2(0,0);
			}
			else if(this.gameObject.transform.position.x <= leftMark.transform.position.x)
			{
				this.gameObject.transform.eulerAngles= new Vector2(0,180);
			}
	}
}
