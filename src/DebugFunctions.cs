/*
 * Derives from UniqueObject, and its OnAwake calls RegisterDebugFunctions. That method's body is
 * empty, so the debugFunctions list stays as declared.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デバッグ用ボタンを管理するクラス
/// </summary>
public class DebugFunctions : UniqueObject<DebugFunctions>
{
	public List<DebugFunctionData> debugFunctions = new List<DebugFunctionData>();

	protected override void OnAwake()
	{
		RegisterDebugFunctions();
	}

	//デバッグ用ボタンを登録する　中身の処理は隠したいのでメソッド分散しない
	private void RegisterDebugFunctions()
	{
	}
}
