/*
 * Base component for one list node. InitializeOriginal stores the shared view reference on the
 * template, and InitializeClone stores one data item on each clone. Both are virtual so subclasses
 * can extend them, and the stored values are read through viewReference and _param.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> PSD取り込み時に使用する 可変長可能なリストのView用クラス </summary> 
/// <typeparam name="TView"> PSD取り込み時に使用するViewのクラス </typeparam>
/// <typeparam name="TData"> Modelから持ってくるパッとと必要なデータの型 </typeparam>
[DisallowMultipleComponent]
public class PSDImportedListNodeViewObserver<TView, TData> : MonoBehaviour
{
	[SerializeField]
	protected TView _viewReference = default(TView);

	public virtual void InitializeOriginal(TView aView)
	{
		this._viewReference = aView;
	}

	protected TData _param = default(TData);

	public TView viewReference { get { return this._viewReference; } }

	public virtual void InitializeClone(TData aParam)
	{
		this._param = aParam;
	}
}
