/*
 * On start, hides a button found by name; the progress handlers start a three-second countdown
 * that Update runs down until the visibility flag clears.
 */
using UnityEngine;

namespace Assets.TestScene
{
	public class TestSceneNewUiScript : MonoBehaviour
	{
		private float _timeToShowProgress;

		private bool _progressVisible;

		private void Start()
		{
			// GameObject.Find sees only active objects, and if no object has this name, the null
			// result throws on SetActive.
			GameObject.Find("buttonProgressDialogMB").SetActive(false);
		}

		private void Update()
		{
			if (_progressVisible)
			{
				// Counts down in frame time, so 3f clears after about 180 frames at 60 fps.
				_timeToShowProgress -= Time.deltaTime;
				if (_timeToShowProgress < 0f)
				{
					_progressVisible = false;
				}
			}
		}

		public void OnMessageBox()
		{
		}

		public void OnLoginPassword()
		{
		}

		public void OnLoginPasswordFilled()
		{
		}

		public void OnPrompt()
		{
		}

		public void OnPromptFilled()
		{
		}

		public void OnSecurePrompt()
		{
		}

		public void OnSecurePropmpFilled()
		{
		}

		public void OnProgressDialog()
		{
			_timeToShowProgress = 3f;
			_progressVisible = true;
		}

		public void OnProgressMb()
		{
			_timeToShowProgress = 3f;
			_progressVisible = true;
		}
	}
}
