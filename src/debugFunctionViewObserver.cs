/*
 * Init stores the action, shows the heading and adds OnCLick as a listener on the button. A click
 * then runs the stored action. Each Init call adds another listener, so calling Init twice makes
 * one click run the action twice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// デバッグ用ボタンの見た目を管理するクラス
/// </summary>
public class debugFunctionViewObserver : MonoBehaviour
{
	public Text refDescriptionText = null;

	public Button refExecuteButton = null;

	//実行する処理
	private Action Execute;

	//見出し、実行する処理セット
	public void Init( string aDescription, Action aExecute)
	{
		this.Execute = aExecute;
		this.refDescriptionText.text = aDescription;
		//ボタンを押すと実行する処理をセット
		this.refExecuteButton.onClick.AddListener(OnCLick);
	}

	//ボタンを押した時の処理
	public void OnCLick()
	{
		//デバッグ機能実行
		this.Execute();
	}
}
