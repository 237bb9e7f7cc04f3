using System;
using UnityEngine;

public class CharPositionParam : MonoBehaviour {
	[Serializable]
    public enum DIRECTION {
		FRONT,        // 正面を向いている
		BACK          // 背面を向いている
	}

	/// <summary>
	/// どちらを向いて歩いているか
	/// </summary>
	public DIRECTION Direction;

	/// <summary>
	/// 通行人のレンダーのオーダーの値
	/// </summary>
	public int orderInLayer;

	/// <summary>
	/// 画像を反転して歩く
	/// </summary>
	public bool isFlip;
}
