/*
 * Forwards share requests to an Android Java class, creating a new Java object for each call and
 * disposing of it when the call returns.
 */
using UnityEngine;

namespace Pririmex
{
	public class PostSNS : MonoBehaviour
	{
		private string javaClassName = "jp.co.pririmex.unityplugin.postsns.AbstractSender";

		public void Share(string message, string url)
		{
			SharePost(message, url);
		}

		public void ShareWithImage(string message, string url, string screenShotFileName)
		{
			SharePostWithImage(message, url, screenShotFileName);
		}

		private void SharePost(string message, string url, float x = 0f, float y = 0f)
		{
			Debug.Log("SharePost message = " + message);
			using AndroidJavaObject sender = new AndroidJavaObject(javaClassName);
			// The Java method is matched by name and arguments when the code runs, so a mismatch
			// shows up at run time and not at compile time.
			sender.Call("execShare", message, url);
		}

		private void SharePostWithImage(string message, string url, string screenShotFileName, float x = 0f, float y = 0f)
		{
			Debug.Log("SharePostWithImage message = " + message + " url = " + url + " filename = " + screenShotFileName);
			using AndroidJavaObject sender = new AndroidJavaObject(javaClassName);
			sender.Call("execShareWithImage", message, url, screenShotFileName);
		}
	}
}
