/*
 * On Click, calls the Java method showrelax on the current Android activity through UnityPlayer,
 * and the using blocks release both Java references afterward.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClick : MonoBehaviour
{
	public Button btn;

	// Use this for initialization
	void Start()
	{
	}

	public void Click()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				currentActivity.Call("showrelax");
			}
		}
	}
}
