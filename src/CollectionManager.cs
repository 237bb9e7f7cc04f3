/*
 * Keeps per-collection ownership counts and new flags aligned with collectionParamList rows and
 * persists them through SaveManager. AddCollection marks an entry as owned once, refreshes the new
 * mark, and sends analytics at count milestones and on completion; the query methods derive totals
 * from collectionCount. OnAwake sizes collectionCount and Load sizes isNew, so isNew is usable
 * only after Load.
 */
using UnityEngine;

//記憶管理
public class CollectionManager : UniqueObject<CollectionManager>
{
	//未取得 : 0 取得済み : 1以上の数字
	public int[] collectionCount;
	//新しいかどうか
	public bool[] isNew;

	//コレクションリストのパラメータ
	public Entity_CollectionParam collectionParamList;

	public int hasCollectionNum;

	protected override void OnAwake()
	{
		// A value of 0 means not owned and any positive value means owned.
		collectionCount = new int[collectionParamList.param.Count];
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			collectionCount[i] = 0;
		}
	}
	
	private void Start() 
	{
	}

	private void Update()
	{
	}

	//コレクション記録を解放する
	public void OpenAllCollection()
	{
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			// Marks every entry owned and new, without analytics or a new-mark refresh.
			collectionCount[i] = 1;
			isNew[i] = true;
		}
	}

	//記録追加
	public void AddCollection(int id)
	{
		//ログ
		Debug.Log("コレクション[" + UniqueObject<LocalizeManager>.instance.GetString("COLLECTION_NAME" + id.ToString("D2")) + "]を追加");
		
		//0の場合だけ追加する
		if(collectionCount[id] <= 0)
		{
			// Only the first acquisition counts; a repeat leaves the count and flags unchanged.
			collectionCount[id] = 1;
			isNew[id] = true;
			UniqueObject<GameManager>.instance.RefreshNewMark();

			//分析送信
			switch(GetCollectionNum())
			{
				// The milestones are owned totals of 1, 5, 10, 15, 20 and 25, counted after this
				// acquisition.
				case 1:
				case 5:
				case 10:
				case 15:
				case 20:
				case 25:
					UniqueObject<AnalyticsManager>.instance.Send("collection_", GetCollectionNum(), -1);
					break;
			}
			//全コレクション達成
			if(isComplete())
			{
				UniqueObject<AnalyticsManager>.instance.Send("collection_complete", -1, -1);
			}
		}
	}

	//指定コレクションを所持しているか
	public bool HasCollection(int id)
	{
		if(collectionCount[id] > 0)
		{
			return true;
		}
		return false;
	}

	//コレクションの所持数を取得する
	public int GetCollectionNum()
	{
		int ret = 0;
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			if(HasCollection(i))
			{
				ret++;
			}
		}

		return ret;
	}

	//コレクションの総数を手に入れる
	public int GetCollectionMax()
	{
		return collectionCount.Length;
	}

	//取得写真数を取る
	public int GetPhotoNum()
	{
		int ret = 0;
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			if(HasCollection(i) && collectionParamList.param[i].SUBTYPE == "PHOTO")
			{
				ret++;
			}
		}
		return ret;
	}
	
	public bool hasNew()
	{
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			if(isNew[i])
			{
				return true;
			}
		}
		return false;
	}

	public bool hasNew(string type)
	{
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			if(isNew[i] && collectionParamList.param[i].TYPE == type)
			{
				return true;
			}
		}
		return false;
	}

	//IDからスプライトを取得する
	public Sprite GetSprite(int id)
	{
		// The sprite name uses the 1-based id padded to two digits, so id 0 gives collection01.
		string name = "collection" + (id+1).ToString("D2");
		return UniqueObject<atlasManager>.instance.LoadSpriteFromAtlas(name);
	}

	public string GetType(int id)
	{
		return collectionParamList.param[id].TYPE;
	}

	//記憶帳達成状態か？ true : 達成
	public bool isComplete()
	{
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			if(HasCollection(i) == false)
			{
				return false;
			}
		}
		return true;
	}

	//記憶帳の保存
	public void Save()
	{
		UniqueObject<SaveManager>.instance.Write("collectionCount", collectionCount);
		UniqueObject<SaveManager>.instance.Write("collectionNew", isNew);
	}

	//記憶帳の取得
	public void Load()
	{
		isNew = new bool[collectionParamList.param.Count];
		for(int i = 0; i < collectionParamList.param.Count; i++)
		{
			isNew[i] = false;
		}

		// Saved arrays are read into these temporaries and copied element by element up to the
		// saved array's length; entries beyond that keep their current values.
		int[] tempCount = new int[collectionParamList.param.Count];
		bool[] tempNew  = new bool[collectionParamList.param.Count];

		if(PlayerPrefs.HasKey("collectionCount"))
		{
			UniqueObject<SaveManager>.instance.Read<int>("collectionCount", ref tempCount);
			for(int i = 0; i < tempCount.Length; i++)
			{
				collectionCount[i] = tempCount[i];
			}
		}

		if(PlayerPrefs.HasKey("collectionNew"))
		{
			UniqueObject<SaveManager>.instance.Read<bool>("collectionNew", ref tempNew);
			for(int i = 0; i < tempNew.Length; i++)
			{
				isNew[i] = tempNew[i];
			}
		}
		else
		{
			//保存してないなら変えとく
			for(int i = 0; i < collectionParamList.param.Count; i++)
			{
				isNew[i] = false;
			}
		}	
	}
}
