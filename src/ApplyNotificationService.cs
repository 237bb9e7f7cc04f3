/*
 * Declares ApplyNotificationService, a component whose only method is an empty Start.
 */
using UnityEngine;

public class ApplyNotificationService : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
}
