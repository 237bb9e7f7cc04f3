/*
 * A Dropdown whose opened list draws above other canvases. Each frame it looks for the Dropdown
 * List child that the base class creates when the dropdown opens. The first time that child
 * appears, it gives the child's Canvas sorting order 3000 on the UI layer, grows the viewport to
 * the content height and registers OnValueChanged. DestroyDropdownList clears the flag and the
 * listener so the next opened list gets the same treatment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomDropdown : Dropdown
{
    //このオブジェクトのDropdownListのレイヤーに応じたソーティングオーダー
    private static readonly int _sortingOrderDropdownList = 3000;

	/// <summary>
	/// Polls because the base Dropdown creates the list on its own; the flag limits the work to
	/// once per opened list.
	/// </summary>
	void Update()
	{
        //DropdownListのInitalize処理が呼びだされるタイミングが外部からではわからないので、
        //自動でInitializeできるようにしています
		InitalizeDropdownList();
	}

    /// <summary>
    /// SortingOrderの書き換えを禁止する
    /// </summary>
    /// <param name="rootCanvas"></param>
    /// <returns></returns>
	protected override GameObject CreateBlocker(Canvas rootCanvas)
	{
		GameObject blocker = base.CreateBlocker(rootCanvas);
		// The blocker is the full-screen object that catches clicks outside the list. With
		// overrideSorting off, it sorts with its parent canvas instead of by its own sortingOrder.
		blocker.GetComponent<Canvas>().overrideSorting = false;
		return blocker;
	}

    //DropdownListのObjectが削除されるタイミングで呼び出される良きタイミング
	protected override void DestroyDropdownList(GameObject dropdownList)
	{
		// Clearing the flag after the list is gone makes the next opened list receive the sorting
		// and size changes again.
		base.DestroyDropdownList(dropdownList);
        //初期化済フラグを落とす
        this._isInitializedDropdownList = false;
        this.onValueChanged.RemoveListener(OnValueChanged);
	}

    //SortingOrder初期化済フラグ
	private bool _isInitializedDropdownList = false;

    /// <summary>
    /// DropdownListのSortingOrder初期化
    /// Dropdownのかさ増しを行う
    /// </summary>
	private void InitalizeDropdownList()
    {
        //すでに実行して作動しているので処理中断
        if (_isInitializedDropdownList)
		{
			return;
		}

        //DropdownListのObjectが見つかるまで処理中断
		Transform dropdownList = this.transform.Find("Dropdown List");
		// Until the dropdown is opened, Find returns null and this returns each frame.
		if (dropdownList == null) {
			return;
		}

        //DropdownListをCanvasComponentを介して操作します
		dropdownList.GetComponent<Canvas>().overrideSorting = true;
		dropdownList.GetComponent<Canvas>().sortingLayerName = "UI";
		dropdownList.GetComponent<Canvas>().sortingOrder =
			_sortingOrderDropdownList;//ここで使う

        //かさ増し
		this.ApplyScrollListSize(dropdownList.gameObject);

        //ValueChangedイベント登録
		this.onValueChanged.AddListener(OnValueChanged);

        //フラグを立てて二重実行を防ぐ
		this._isInitializedDropdownList = true;
	}

    /// <summary>
    /// リスト表示部分をかさ増ししました
    /// 実行時の場合は親(テストの時はSetActiveしているオブジェクト）ObjectをSetActive(false)することで
    /// Dropdownの見た目を元に戻せます
    /// PoolするとViewが崩れるバグがあったので、Pool化はオリジナルのRemoveから行ってください
    /// </summary>
    /// <param name="aDropdownList"></param>
    private void ApplyScrollListSize(GameObject aDropdownList)
    {
        //書き換え元
        RectTransform src = aDropdownList.GetComponentsInChildren<VerticalLayoutGroup>()[0].GetComponent<RectTransform>();
        //リスト
        RectTransform dst = aDropdownList.GetComponentsInChildren<RectMask2D>()[0].GetComponent<RectTransform>();
        //かさ増し分
        float delta = src.sizeDelta.y - dst.sizeDelta.y;
        //かさ増し
        dst.anchorMin = new Vector2(0.5f, 1);
        // delta is content height minus viewport height. With content 300 and viewport 150, delta
        // is 150, so the viewport grows to 300 and, anchored at the top centre, moves down by half
        // its new height.
        dst.anchorMax = new Vector2(0.5f, 1);
        dst.sizeDelta = dst.sizeDelta + Vector2.up * delta;
        dst.localPosition -= Vector3.up * dst.sizeDelta.y * 0.5f;

        //背景かさ増し
        RectTransform back = aDropdownList.GetComponentsInChildren<Image>()[0].GetComponent<RectTransform>();
        // The first Image in hierarchy order, which includes the list object itself, gets the same
        // growth and shift, so the background matches the viewport height.
        back.anchorMin = new Vector2(0.5f, 1);
        back.anchorMax = new Vector2(0.5f, 1);
        back.sizeDelta = back.sizeDelta + Vector2.up * delta;
        back.localPosition -= Vector3.up * back.sizeDelta.y * 0.5f;
    }

    #region イベントシステム
    /// <summary>
    /// たたんでいるとき
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerClick(PointerEventData eventData)
    {
        // Only forwards the click to the base Dropdown.
        base.OnPointerClick(eventData);
    }

    /// <summary>
    /// ValueChangedの中に記載するメソッド。
    /// </summary>
    /// <param name="aValue"></param>
	public void OnValueChanged(int aValue)
    {

    }
    #endregion
}
