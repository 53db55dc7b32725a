/*
 * Scrolls two cloud objects to the right in a loop, moving whichever one passes the offset back
 * behind the other.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Credits
{
public class ScrollingClouds : MonoBehaviour 
{
	[SerializeField] GameObject current;
	[SerializeField] GameObject next;
	[SerializeField] float scrollSpeed = 3.0f;
	[SerializeField] float offset = 29.99f;
	
	void Update() 
	{
		float inc = scrollSpeed * Time.deltaTime;
		Vector3 increment = new Vector3(inc,0,0);

		current.transform.position += increment;
		next.transform.position += increment;

		if (current.transform.localPosition.x > offset) 
		{
			// With offset 29.99, current at local x 30.0 puts next at -29.98, two offsets behind
			// it, and then the two swap roles.
			Vector3 pos = current.transform.localPosition + new Vector3(-offset*2,0,0);
			next.transform.localPosition = pos;
			
			GameObject temp = current;
			current = next;
			next = temp;
		}
	}
}
}
