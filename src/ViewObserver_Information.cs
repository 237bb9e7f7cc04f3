// The trip notice window (its parent is the window root): "went out" or "came back"; a tap closes it.
using UnityEngine;

public class ViewObserver_Information : MonoBehaviour
{
	public GameObject wentOutObj;
	public GameObject comeBackObj;

	private System.Action closeAction;
	private bool isReady;

	public void SetInfomation_WentOut(bool isPlaySE = true)
	{
		Open(false, isPlaySE);
		closeAction = null;
	}

	public void SetInfomation_ComeBack(System.Action initAction, System.Action nextAction)
	{
		Open(true, true);
		closeAction = nextAction;
		initAction();
	}

	private void Open(bool isComeBack, bool isPlaySE)
	{
		transform.parent.gameObject.SetActive(true);
		wentOutObj.SetActive(!isComeBack);
		comeBackObj.SetActive(isComeBack);
		isReady = false;
		if (isPlaySE)
		{
			SoundManager.instance.PlaySE(SoundData.SE.INFOMATION);
		}
	}

	private void Update()
	{
		// The tap that opened the window must not close it.
		if (!isReady)
		{
			isReady = true;
			return;
		}
		bool isTap = Input.GetMouseButtonDown(0);
		if (Debug.isDebugBuild && debugManager.instance.isAutoPlay && debugManager.instance.canAutoAction())
		{
			debugManager.instance.resetActionWait();
			isTap = true;
		}
		if (!isTap)
		{
			return;
		}
		transform.parent.gameObject.SetActive(false);
		System.Action action = closeAction;
		closeAction = null;
		if (action != null)
		{
			action();
		}
	}
}
