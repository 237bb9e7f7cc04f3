/*
 * StartCapture waits for the frame to finish rendering, copies the screen into a texture, saves it
 * as a PNG in the temporary cache folder and passes the file path to takenScreenShotEvent
 * listeners.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace Pririmex
{
	public class ScreenShot : MonoBehaviour
	{
		[SerializeField]
		public ScreenShotEvent takenScreenShotEvent;

		public void StartCapture()
		{
			StartCoroutine(RunScreenshot());
		}

		private IEnumerator RunScreenshot()
		{
			// Reading pixels any earlier would copy a frame that is not fully rendered.
			yield return new WaitForEndOfFrame();
			TakeScreenshot();
		}

		private void TakeScreenshot()
		{
			Texture2D texture2D = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, mipChain: false);
			texture2D.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
			texture2D.Apply();
			string screenshotFilename = GetScreenshotFilename("png");
            byte[] bytes = texture2D.EncodeToPNG();
			Object.Destroy(texture2D);
			File.WriteAllBytes(screenshotFilename, bytes);
			takenScreenShotEvent.Invoke(screenshotFilename);
		}

		private string GetScreenshotFilename(string extension)
		{
			string fileName = Path.GetRandomFileName();
			// Drops the random extension, so a name like abcd1234.xyz becomes abcd1234.png.
			fileName = fileName.Remove(fileName.LastIndexOf('.'));
			return Path.Combine(Application.temporaryCachePath, fileName + "." + extension);
		}
	}
}
