/*
 * Toggles a pair of share buttons. Each call alternately starts a 0.2 s slide that moves the Vk
 * button down and the facebook button down by half as much, or the reverse slide back up, and
 * rotates this object while doing so.
 */
using UnityEngine;
using System.Collections;

public class ShareButtons : MonoBehaviour {
		
	public GameObject Vk;
	public GameObject facebook;
	private bool buttonsShow;
	
	public void ButtonsAppear(){
		if(!buttonsShow){
			StartCoroutine(SmoveAppear());
			buttonsShow = true;
		}
		else{
			StartCoroutine(SmoveHide());
			buttonsShow = false;
		}
	} 
	
	/// <summary>
	/// Moves in times = 0.2 / 0.01 = 20 steps of dist/20. On an 800-pixel-high screen, dist is 100,
	/// so Vk moves 100 units and facebook 50. The height is divided as an int before being
	/// converted.
	/// </summary>
	IEnumerator SmoveAppear(){
		float step = 0.01f;
		float dist = Screen.height/8; 
		float time = 0.2f;
		float times = time/step;
		float yStep = dist/times;
				
		for(int i = 0; i < times; i++)
		{
			yield return new WaitForSeconds(step);		
			transform.rotation = Quaternion.Euler(0,0,transform.position.z + 90);
			Vk.transform.position = new Vector3(Vk.transform.position.x, Vk.transform.position.y - yStep);
			facebook.transform.position = new Vector2(facebook.transform.position.x, facebook.transform.position.y - yStep/2);
		}
	}
			
	IEnumerator SmoveHide(){
		float step = 0.01f;
		float dist = Screen.height/8; 
		float time = 0.2f;
		float times = time/step;
		float yStep = dist/times;
		for(int i = 0; i < times; i++)
		{
			yield return new WaitForSeconds(step);		
			transform.rotation = Quaternion.Euler(0,0,0);
			Vk.transform.position = new Vector3(Vk.transform.position.x, Vk.transform.position.y + yStep);	
			facebook.transform.position = new Vector2(facebook.transform.position.x, facebook.transform.position.y + yStep/2);		
		}
	}
}
