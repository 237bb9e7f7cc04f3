// Shares a screenshot: ScreenShot saves the screen as a PNG, PostSNS shares that file.
using UnityEngine;
using Pririmex;

public class SnsManager : UniqueObject<SnsManager>
{
	public ScreenShot screenShot;
	public PostSNS postSNS;

	protected override void OnAwake()
	{
	}

	private void Start()
	{
		screenShot.takenScreenShotEvent.AddListener(OnTakenScreenShot);
	}

	public void StartCapture()
	{
		screenShot.StartCapture();
	}

	private void OnTakenScreenShot(string path)
	{
		postSNS.ShareWithImage(LocalizeManager.instance.GetString("SNS_SHARE_TEXT"), LocalizeManager.instance.GetString("Android_PRIRIMEX_StoreURL"), path);
	}
}
