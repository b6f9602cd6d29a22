using UnityEngine;

public class TextLayerSet : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// Every direct child needs a MeshRenderer. Deeper descendants keep their own order.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).GetComponent<MeshRenderer>().sortingOrder = 4;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
