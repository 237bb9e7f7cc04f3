// The video-ad offer window; while the boy is out on a trip its reward is a quick return.
using UnityEngine;

public class windowAd_ViewObserver : MonoBehaviour
{
	public void ChangeOdekakeAdTime()
	{
		AdManager.instance.isQuickReturn = OdekakeManager.instance.isOut();
	}
}
