/*
 * Serializable so listeners that receive the saved file path can be assigned in the Inspector.
 */
using UnityEngine.Events;

namespace Pririmex
{
	[System.Serializable]
	public class ScreenShotEvent : UnityEvent<string>
	{
	}
}
