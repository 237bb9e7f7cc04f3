/*
 * Pairs a heading with the Action to run; both are set once in the constructor and have private
 * setters.
 */
using System;

/// <summary>
/// デバッグ用ボタンのデータ
/// </summary>
public class DebugFunctionData
{
	//見出し
	public string description { get; private set; }
	//実行する処理
	public Action onExecute { get; private set; }

	public DebugFunctionData(string aDescription, Action aExecute)
	{
		this.description = aDescription;
		this.onExecute = aExecute;
	}
}
