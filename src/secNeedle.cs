/*
 * Turns its object 6 degrees per second about Z, one full turn per minute, while counting elapsed
 * seconds.
 */
using UnityEngine;

public class secNeedle : MonoBehaviour
{
	public float sec;

	private void Start()
	{
		sec = 0.0f;
	}

	private void Update()
	{
		sec += Time.deltaTime;
		transform.Rotate(new Vector3(0, 0, -1), 6.0f*Time.deltaTime);
		if(sec>360.0f)
		{
			sec-=360.0f;
		}
	}
}
