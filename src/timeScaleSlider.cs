/*
 * Writes the attached Slider's value into Time.timeScale on OnChange; in debug builds TimeManager
 * overwrites it every frame.
 */
using UnityEngine;
using UnityEngine.UI;


//TimeManagerがTimeManager.backgroundTimeとTimeManager.gameSpeedを操作するため、このクラスは廃止予定。

public class timeScaleSlider : MonoBehaviour
{
	private void Start()
	{

	}

	private void Update()
	{

	}

	public void OnChange()
	{
		Time.timeScale = GetComponent<Slider>().value;
	}

}
