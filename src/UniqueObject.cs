/*
 * Gives each derived type T its own static instance, since statics are separate per closed generic
 * type. The instance getter falls back to FindObjectOfType. Awake registers the first object,
 * removes a later duplicate component, and runs OnAwake only while the type's init flag is still
 * false, then sets it.
 */
using UnityEngine;

public abstract class UniqueObject<T> : MonoBehaviour where T : UniqueObject<T>
{
	protected static T _instance;
	public static bool isInitUniqueObject = false;
	public bool isDontDestroyOnLoad = false;
	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (T) FindObjectOfType(typeof(T));
			}

			return _instance;
		}
	}

	protected void Awake()
	{
		CheckUniqueObject();

		if (isDontDestroyOnLoad)
		{
			DontDestroyOnLoad(gameObject);
		}

		if (isInitUniqueObject == false)
		{
			OnAwake();
			isInitUniqueObject = true;
		}
	}

	protected bool CheckUniqueObject()
	{
		if (_instance == null)
		{
			_instance = (T)this;
			return true;
		}
		else if (instance == this)
		{
			return true;
		}

		// Removes only this component; the duplicate's GameObject stays in the scene.
		Destroy(this);
		return false;
	}

	/// <summary>
	/// 開発初期の「グローバルイベント」「グローバルオブジェクト」を実現しようとしてた場合
	/// Awake が よばれないやつが出てくるので（例： Stage1 *データベース* の時に Stage2 の *シーン*へ遷移した場合）, DoAwakeIfNeed を手動でその場で呼ぶための処置
	/// OnAwake は複数回 呼ぶのはやめようね！
	/// </summary>
	public void DoAwakeIfNeed()
	{
		if (isInitUniqueObject == false)
		{
			OnAwake();
			isInitUniqueObject = true;
		}
	}

	protected abstract void OnAwake();

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
			isInitUniqueObject = false;
		}
	}
}
