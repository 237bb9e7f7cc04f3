/*
 * On Start, clones debugFunctionNode once for each entry in debugFunctions and parents each clone
 * under this object, keeping its local layout. It then gives each clone's
 * debugFunctionViewObserver that entry's heading and action, so entries added after Start get no
 * node.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デバッグ機能を表示するリストを作るクラス
/// </summary>
public class DebugFunctionListCreator : MonoBehaviour
{
	//デバッグ機能一覧
	public List<DebugFunctionData> debugFunctions = new List<DebugFunctionData>();
	//デバッグ機能見出し＆実行ボタン
	public RectTransform debugFunctionNode = null;

	public void Start()
	{
		foreach (var function in debugFunctions)
		{
			RectTransform node = GameObject.Instantiate(debugFunctionNode);
			node.SetParent(this.transform, false);
			//見出し＆実行ボタンを作った後、ボタンに処理をセットしておく
			node.GetComponent<debugFunctionViewObserver>().Init(function.description, function.onExecute);
		}
	}
}
