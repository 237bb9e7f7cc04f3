/*
 * Holds development flags and drives auto-tap timing. FlagInDebug wraps a bool that converts to
 * and from plain bool and can copy its Inspector value in DEBUG builds. Update raises
 * isAutoTapFrame for one frame at a time, autoTapPerSecond times per second.
 */
using System;
using System.Diagnostics;
using UnityEngine;

/// <summary>
/// 開発向け設定を管理するクラス
/// </summary>
public class DebugSettings : UniqueObject<DebugSettings>
{
	public enum AutoTapPerSecond
	{
		x1 = 1,
		x8 = 8,
		x16 = 16,
		x32 = 32,
		x64 = 64,
		/// <summary>
		/// MAX is 65 rather than a power of two, so its interval is 1/65 s.
		/// </summary>
		MAX = 65,
	};

	/// <summary>
	/// エディタ上からON/OFFを切り替えられるフラグ
	/// ビルドすると値を反映出来ないものは使わない。
	/// </summary>
	[Serializable]
	public class FlagInDebug
	{
		/// <summary>
		/// flag is not serialized, so it holds only what the constructor, a conversion or
		/// RegisterFromInspector set. _flagByInspector is the value saved from the Inspector.
		/// </summary>
		[NonSerialized]
		public bool flag;

		[SerializeField]
		private bool _flagByInspector;

		//エディタの起動時
		[Conditional("DEBUG")]
		public void RegisterFromInspector()
		{
			//Inspector上のフラグをセットする
			flag = _flagByInspector;
		}

		public FlagInDebug(bool aFlag)
		{
			flag = aFlag;
		}

		/// <summary>
		/// Lets a field be assigned true or false directly and tested in an if without reading
		/// .flag.
		/// </summary>
		public static implicit operator FlagInDebug(bool aFlag)
		{
			return (new FlagInDebug(aFlag));
		}

		public static implicit operator bool(FlagInDebug aFlagInDebug)
		{
			return aFlagInDebug.flag;
		}
	}

	//開発メニュー
	public bool isEnableDebug = true;

	//Saveされない開発メニュー
	[SerializeField]
	public FlagInDebug isDontUseSaveData;
	[SerializeField]
	public FlagInDebug isFreeSpecialAttack;
	[SerializeField]
	public FlagInDebug isMaxTapPower;
	[SerializeField]
	public FlagInDebug isAutoTapByTouching;
	[NonSerialized]
	public AutoTapPerSecond autoTapPerSecond = AutoTapPerSecond.x1;
	public bool isAutoTapFrame = false;
	/// <summary>
	/// Seconds left until the next auto-tap frame.
	/// </summary>
	float autoTapCount = 0f;


	protected override void OnAwake()
	{
		this.Initialize();
	}

	protected void Update()
	{
		//毎秒Tap回数分判定がtrue
		autoTapCount -= Time.deltaTime;
		// With x8, the counter resets to 0.125 s and isAutoTapFrame is true for that frame only.
		// At most one frame in each Update is marked, so a frame longer than the interval still
		// yields one tap.
		if (autoTapCount <= 0)
		{
			autoTapCount = 1f / (int)autoTapPerSecond;
			isAutoTapFrame = true;
		}
		else
		{
			isAutoTapFrame = false;
		}
	}

	protected void Initialize()
	{
	}

	[Conditional("DEBUG")]
	//フラグ登録する
	protected void RegisterDebugFlag()
	{
	}
}
