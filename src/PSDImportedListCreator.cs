/*
 * Builds a list of UI nodes from data by cloning a template node. It reuses pooled clones before
 * making new ones through PrefabFactory. UpdateScrollView runs from Start and OnEnable and
 * rebuilds only when the node count differs from the data count. CreateScrollView initializes the
 * template's TNode with refNodeView, gives each clone its data item through InitializeClone, and
 * places it with MoveNode. It then hides unused pool entries, either by deactivating them or by
 * setting alpha to 0. Subclasses supply the data through GetDataForCreateList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


/// <summary>
/// PSD取り込み時に使用する
/// 可変長可能なリスト生成クラス
/// </summary>
/// <typeparam name="TView">PSDから取り込んだNodeViewのデータ型</typeparam>
/// <typeparam name="TData">Listを作成するために必要なデータの型</typeparam>
public abstract class PSDImportedListCreator<TNode, TView, TData> : MonoBehaviour
	where TNode : PSDImportedListNodeViewObserver<TView, TData>
{
	[SerializeField]
	public TView refNodeView;

	public GameObject refNodeTemplate;
	protected List<GameObject> _listNodes = new List<GameObject>();
	/// <summary>
	/// Holds whatever GetDataForCreateList last returned. GetLastListedData exposes it.
	/// </summary>
	protected IEnumerable<TData> _lastListedData = new List<TData>();

	//非活性要素を未使用要素として、オブジェクトプール内に保管する配列
	[SerializeField, HideInInspector]
	protected List<GameObject> _listNodePool = new List<GameObject>();

	// 盤面オブジェクト用 TagEdit用
	// 親がCanvasGroupなので設定が必要
	protected bool _isEnableAlphaActivate = false;

	/// <summary>
	/// True once CreatePoolObjects has made at least one pooled clone. UpdateScrollView reuses
	/// pooled clones and destroys the other old nodes.
	/// </summary>
	public bool isExistPool { get { return this._listNodePool.Count != 0; } }

	protected void Start()
	{
		this.UpdateScrollView();
	}

	/// <summary>
	/// Runs on every enable, so the list is checked for a rebuild each time the object is shown,
	/// not only at Start.
	/// </summary>
	protected void OnEnable()
	{
		//表示要素を削除するとasyncインスタンスのエラー
		//デバッグしまくって見つけた・・・
		this.UpdateScrollView();

		//src/オリジナル要素を非表示にする
		Utils.SetActiveOnce(refNodeTemplate, false);
	}

	//表示要素を新しく作る
	protected virtual void CreateScrollView()
	{
		//refNodeViewをコピーして、TNodeを作成
		TNode originalNode = this.InitializeOriginalNode();

		//どっさりとデータを取得して
		IEnumerable<TData> data = this.GetDataForCreateListWithLogging();

		// Position in the data, which is also the index of the pool entry to reuse.
		int nodeCount = 0;
		//要素の数だけ、ノードを作り出す
		foreach (TData param in data)
		{
			// The first nodes come from the pool in order. Once the data outnumbers the pool, new
			// clones are created under the template's parent.
			GameObject instance;
			//もし、表示用のNodeが新たに表示するノードの数より多かったら、Nodeは増やさないよ
			if (nodeCount < _listNodePool.Count)
			{
				//表示プールから要素を取り出す
				//（生成する代わりの対応）
				instance = this._listNodePool[nodeCount];
				Utils.SetActiveOnce(instance, true);

				// 盤面オブジェクト用 TagEdit用
				// 親がCanvasGroupなので設定が必要
				if (this._isEnableAlphaActivate)
				{
					// In alpha mode, hidden pool entries stay active at alpha 0, so showing one
					// means restoring alpha to 1.
					instance.GetComponent<CanvasGroup>().alpha = 1f;
				}
			}
			else
			{
				//人数分の生成
				//prefabと、そのparentを渡して、生成するor存在確認する
				instance =
					UniqueObject<PrefabFactory>.instance.CreateInstance(this.refNodeTemplate,
					this.refNodeTemplate.transform.parent);
			}

			//参照データをでーたに代入
			instance.GetComponent<TNode>().InitializeClone(param);

			//ノードをずらす 順番をずらす
			this.MoveNode(instance, this._listNodes.Count);

			//表示用のNodeListに登録
			this._listNodes.Add(instance);

			nodeCount++;
		}

		//表示用プールに余ってるものをアクティブoffにする
		for (int i = nodeCount; i < this._listNodePool.Count; i++)
		{
			// 盤面オブジェクト用 TagEdit用
			// 親がCanvasGroupなので設定が必要
			if (this._isEnableAlphaActivate)
			{
				// In alpha mode, leftover pool entries are faded out instead of deactivated.
				// Otherwise they are set inactive.
				_listNodePool[i].GetComponent<CanvasGroup>().alpha = 0f;
			}
			else
			{
				Utils.SetActiveOnce(_listNodePool[i], false);
			}
		}

		//オリジナルノードObserverの情報はもういらないので削除
		Utils.SafeDestroyImmediate(originalNode);

		//オリジナルの情報はもういらない！
		Utils.SetActiveOnce(refNodeTemplate, false);
	}

	/// <summary>
	/// オリジナルノードのInit
	/// 子クラス側でオーバーライドして使用します。
	/// オリジナルノードのViewObserver.InitializeOriginalが呼び呼ばれています。
	/// </summary>
	/// <returns></returns>
	public virtual TNode InitializeOriginalNode()
	{
		// PSDリストミの場合だと初期化時に非アクティブにしていると初期化に失敗する。
		Utils.SetActiveOnce(refNodeTemplate, true);
		// The template is activated first because, according to the comment above, initialization
		// fails while it is inactive. CreateScrollView deactivates it again at the end.
		TNode originalNode = Utils.RequireComponent<TNode>(this.refNodeTemplate);
		originalNode.InitializeOriginal(this.refNodeView);

		return originalNode;
	}

	/// <summary>
	/// リストの作成
	/// </summary>
	/// <returns>リストが更新されたかどうか</returns>
	public virtual bool UpdateScrollView()
	{
		// IsUpdateList calls GetDataForCreateList, and CreateScrollView calls it again. It
		// therefore runs twice per rebuild and needs to return the same items both times.
		if (!IsUpdateList())
			return false;

		//もし受け継いでいる表示プールにもうでないよーのものがあったら消去
		// Every old node that is not a pool entry is destroyed and the list is rebuilt from
		// scratch; pool entries are kept and reused.
		foreach (var node in this._listNodes)
		{
			if (!this._listNodePool.Contains(node)) Utils.SafeDestroyImmediate(node);
		}
		//全消去
		this._listNodes.Clear();

		//表示要素を生成
		CreateScrollView();

		return true;
	}

	//常に更新をかけるのはきびしいので条件を加える
	//データの数と表示要素が等しいかどうか条件式を追加
	protected virtual bool IsUpdateList()
	{
		//現在のリストと今からリスト作る物の数が違う
		if (this._listNodes.Count != GetDataForCreateListWithLogging().Count())
			return true;

		//リストを構成する要素の数は、データの数と表示要素の数が等しいので更新無し
		return false;
	}

	/// <summary>
	/// Listを作るためのデータを返します。
	/// </summary>
	/// <returns></returns>
	protected abstract IEnumerable<TData> GetDataForCreateList();

	/// <summary>
	/// 作成に使用したデータを返す。
	/// GetDataForCreateListWrapperの返したデータと同じデータになっている保証はない。
	/// </summary>
	protected IEnumerable<TData> GetDataForCreateListWithLogging()
	{
		// Every data request goes through here, so _lastListedData always matches the latest call.
		_lastListedData = this.GetDataForCreateList();
		return _lastListedData;
	}

	public IEnumerable<TData> GetLastListedData() { return _lastListedData; }

	protected virtual void MoveNode(GameObject aNode, int aIndex)
	{
	}

	/// <summary>
	/// Returns the live list rather than a copy, so changes made by callers affect later count
	/// checks.
	/// </summary>
	public virtual List<GameObject> GetAllNodes() { return this._listNodes; }

	/// <summary>
	/// ListVirtualPoolTest
	/// </summary>
	/// <param name="aObjectNum">生成する要素</param>
	/// <param name="aIsEnableAlphaActivate">CanvasGroupのIgnoreParentGroupsを使うかどうか</param>
	public void CreatePoolObjects(int aObjectNum, bool aIsEnableAlphaActivate = false)
	{
		// Only grows the pool. For example, asking for 5 while 2 are pooled creates 3, and asking
		// for 2 or fewer does nothing.
		if (aObjectNum <= this._listNodePool.Count) return;

		this._isEnableAlphaActivate = aIsEnableAlphaActivate;

		// ListVirtualMapで新規取得したCanvasGroupの設定を引き継ぐ
		if (this._isEnableAlphaActivate) SetParentIgnoreStatus();

		// Poolを作る
		for (int i = this._listNodePool.Count; i < aObjectNum; i++)
		{
			GameObject instance =
				UniqueObject<PrefabFactory>.instance.CreateInstance(this.refNodeTemplate,
				this.refNodeTemplate.transform.parent);

			// The (pool) suffix tells pooled clones apart from ones created during a rebuild.
			instance.name = instance.name + "(pool)";

			this._listNodePool.Add(instance);
		}
	}

	protected void SetParentIgnoreStatus()
	{
		// Includes the template's own CanvasGroup. Clones made after this inherit
		// ignoreParentGroups false, so the parent group's alpha applies to them.
		CanvasGroup[] canvasGroups = this.refNodeTemplate.GetComponentsInChildren<CanvasGroup>();

		foreach (var item in canvasGroups)
		{
			item.ignoreParentGroups = false;
		}
	}
}
