/*
 * Keeps a list of id and weight pairs on a scene-wide instance and draws an id with probability
 * proportional to its weight. Add and Delete change the pool, and Get reads it without removing
 * anything.
 */
using System.Collections.Generic;
using UnityEngine;



public class RandomEntry : UniqueObject<RandomEntry>
{
	[System.Serializable]
	public class EntryInfo
	{
		public int id;
		public int weight;
	}

	// シーン跨いで継続する場合はこのクラスをDontDestroyOnLoadへ
	public List<EntryInfo> entryList = new List<EntryInfo>();
	
	protected override void OnAwake()
	{
	}

	public void Init()
	{ // 初期化
		entryList.Clear();
	}
	public void Add( int id, int weight )
	{ // idの登録
	  // id : int型の返却値
	  // weight : 重みはint（パーセンテージを理想的な割合の重みで返す
	  // その他 : idを登録するゲームに合わせたClassを作ればstringでもfloatでも対応可能
		EntryInfo info = new EntryInfo();
		info.id = id;
		info.weight = weight;
		entryList.Add( info );
	}
	public int Get()
	{ // 重みに合わせたランダムを行い登録したidの中から返却
		if ( entryList.Count == 0 ) { return -1; }

		int totalWeight = 0;
		for ( int i = 0; i < entryList.Count; ++ i )
		{
			totalWeight += entryList[ i ].weight;
		}

		// Range excludes totalWeight, so with weights 10, 30, 60 a draw of 25 passes the
		// cumulative 10, stops at 40 and returns the second id.
		int random = UnityEngine.Random.Range( 0, totalWeight );
		int nowWeight = 0;

		for ( int i = 0; i < entryList.Count; ++i )
		{
			nowWeight += entryList[i].weight;

			if ( random < nowWeight )
			{
				return entryList[ i ].id;
			}
		}
		// Reached only when no cumulative sum exceeds the draw, for example when every weight is
		// zero; -1 then matches the empty-list result.
		Debug.DebugBreak();
		return -1;
	}
	public bool isEmpty()
	{ // 空ならばTrueを返却
		if ( entryList.Count == 0 ) { return true; }
		return false;
	}
	public int Count()
	{ // 登録数を返却
		return entryList.Count;
	}
	public bool isExist( int ID )
	{ // IDの登録がされているか
		for ( int i = 0; i < entryList.Count; ++ i )
		{
			if ( entryList[ i ].id == ID )
			{
				return true;
			}
		}

		return false;
	}
	public void Delete( int ID )
	{ // 指定したIDの削除
		for ( int i = 0; i < entryList.Count; ++i )
		{
			if ( entryList[ i ].id == ID )
			{
				entryList.RemoveAt( i );
				return;
			}
		}
	}
	public void Normalize()
	{
		
	}
}
