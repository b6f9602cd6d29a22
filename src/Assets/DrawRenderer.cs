/*
 * Each frame, while Out is false and ast is null (unset, or its object destroyed), all objects
 * tagged "mark" or "mark2" are destroyed, the tag chosen by Singleton's flyNotFly and leftToShot
 * flags. Separately, whenever flyNotFly is false, one tag's renderers are hidden and the other's
 * shown, again chosen by leftToShot. ProjectileDragging.Painting assigns ast every frame its
 * projectile is flying.
 */
using UnityEngine;

public class DrawRenderer : MonoBehaviour
{
    public GameObject ast;
	public bool Out;

	void Update()
	{
		if (Out == false)
		{
			if (ast == null)
			{
				if (Singleton.instance.flyNotFly == true && Singleton.instance.leftToShot == true)
				{
					GameObject[] obj = GameObject.FindGameObjectsWithTag("mark");
					for (int i = 0; i < obj.Length; i++)
					{
						Destroy(obj[i]);
					}
				}
			}

			if (ast == null)
			{
		if (Singleton.instance.leftToShot == false && Singleton.instance.flyNotFly == true)
		{
			GameObject[] obj = GameObject.FindGameObjectsWithTag("mark2");
				   for (int i = 0; i < obj.Length; i++)
			{
				Destroy(obj[i]);
			}
		}
			}
		}

		// With flyNotFly false, leftToShot true hides "mark2" here and shows "mark" below;
		// leftToShot false does the reverse.
		if (Singleton.instance.flyNotFly == false && Singleton.instance.leftToShot == true)
		{
			GameObject[] ObjDisRed = GameObject.FindGameObjectsWithTag("mark2");
			for (int i = 0; i < ObjDisRed.Length; i++)
			{
				ObjDisRed[i].GetComponent<Renderer>().enabled = false;
			}
		}

		if (Singleton.instance.flyNotFly == false && Singleton.instance.leftToShot == false)
		{
			GameObject[] ObjDisRed = GameObject.FindGameObjectsWithTag("mark");
			for (int i = 0; i < ObjDisRed.Length; i++)
			{
				ObjDisRed[i].GetComponent<Renderer>().enabled = false;
			}
		}



		if (Singleton.instance.flyNotFly == false && Singleton.instance.leftToShot == true)
		{
			GameObject[] ObjDis2Red = GameObject.FindGameObjectsWithTag("mark");
			for (int i = 0; i < ObjDis2Red.Length; i++)
			{
				ObjDis2Red[i].GetComponent<Renderer>().enabled = true;

			}

		}


		if (Singleton.instance.flyNotFly == false && Singleton.instance.leftToShot == false)
		{
			GameObject[] ObjDis2Red = GameObject.FindGameObjectsWithTag("mark2");
			for (int i = 0; i < ObjDis2Red.Length; i++)
			{
				ObjDis2Red[i].GetComponent<Renderer>().enabled = true;

			}

		}
	}



	/// <summary>
	/// Out is never cleared in this class, so after a "Damager" leaves this collider the destroy
	/// block above stops for good.
	/// </summary>
	void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Damager")
        {
            Out = true;
        }
    }
}
