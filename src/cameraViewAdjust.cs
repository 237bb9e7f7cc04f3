/*
 * At Awake, moves the camera back along z by 0.5 * aperture / tan(fov / 2), with aperture 16. A 60
 * degree field of view gives 8 / 0.577, about 13.9, so z becomes -13.9.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class cameraViewAdjust : MonoBehaviour {
	// 魚眼カメラのような見た目の歪みをカメラ位置を離すことで軽減する
	void Awake() {
		Camera _camera = GetComponent<Camera>();

		// aperture(=絞り)の値をここでは依存点として扱ってますが、単純にカメラの画角依存になるのを防ぎ
		// 一律で見た目を合わせるために設定しました値を変えたら見た目も変わるので好きに設定してください。
		float length = this.focalLength(_camera.fieldOfView, 16);

		// カメラのtransformをCanvasから離す
		_camera.transform.position = new Vector3(
			_camera.transform.position.x, 
			_camera.transform.position.y, 
			-length   // zの係数は0でない限り何でも良いです。近づける場合は-を取るだけです。
		);
	}

	private float focalLength(float fov, float aperture) {
		float angleRad = (fov / 2.0f) * (Mathf.PI / 180.0f);
		return (0.5f / (Mathf.Tan(angleRad) / aperture));
	}
}
