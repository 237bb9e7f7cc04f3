/*
 * Tracks per-character state for the characters defined in charaParamList, indexed by parameter
 * row, and spawns visiting characters at fixed create points. CreateChara builds a candidate list
 * from visible, not-yet-spawned characters whose CREATE_POINT slot is free, picks one by weighted
 * random through RandomEntry, records it in createCharaList and instantiates the prefab under the
 * scene's character root. Unlocking goes through addCharacterList, which AddCharacter flushes into
 * the slide menu, isNew and the lock flags, while addCharacterListForMenu also serves as a queue
 * drained by getNewCharID. Story helpers fill characterIdList and priorityInfoList from
 * StoryManager queries. Load reallocates charaInfoList and isNew to the parameter count, so after
 * it runs they line up index by index with charaParamList.param.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CharacterManager : UniqueObject<CharacterManager>
{
	/// <summary>
	/// Candidate for one spawn: a character row index and the create-point slot it would occupy;
	/// CreateChara rebuilds these each call.
	/// </summary>
	public class CreateDataList
	{
		public int charaId;
		public int placePoint;
	}

	/// <summary>
	/// One spawn slot: the scene object whose position a spawned character takes, and the ID of the
	/// character occupying it, where -1 means the slot is empty.
	/// </summary>
	[Serializable]
	public class CreateCharaList
	{
		public GameObject charaCreatePoint;
		public int charaID;
	}

	/// <summary>
	/// Saved per-character state, one element per charaParamList row; friendship points wait in
	/// addFriendPoint until AddFriendPoint moves them into nowFriendPoint.
	/// </summary>
	[Serializable]
	public class CharaInfoList
	{
		public bool isGet;
		public int nowFriendPoint;
		public int addFriendPoint;
		public bool isLock;
		/// <summary>
		/// CreateChara sets this on spawn and skips characters that have it set, so a character is
		/// spawned at most once while it stays true.
		/// </summary>
		public bool isMainCreate;
		/// <summary>
		/// Hidden characters are left out of spawning; Hide also destroys any spawned instance.
		/// </summary>
		public bool isHide;
	}
	//生成物块
	public CreateCharaList[] createCharaList;
	//对象列表的参数
	public Entity_CharaParam charaParamList;

	//物件原型
	public GameObject createCharaPrefab;

	//看到的条件
	public GameObject[] openCheckCanvasObj;

	//标的物
	public GameObject[] magoPoint;
	/// <summary>
	/// Shown or hidden by SetMago depending on OdekakeManager.isOut.
	/// </summary>
	public GameObject magoObj;

	//物体信息
	public CharaInfoList[] charaInfoList;

	//是否存在新的
	public bool[] isNew;

	//おじさんの管理
	public GameObject uncle;

	//角色清单
	public List<int> characterIdList = new List<int>();

	//追加角色列表
	public List<int> addCharacterList = new List<int>();
	//角色增添菜单窗口的清单
	public List<int> addCharacterListForMenu = new List<int>();
	//优先列表
	public List<int> priorityInfoList = new List<int>();

	public Color charaGrayColor = new Color(0.38431373f, 0.31764707f, 0.2784314f, 1f);

	//生成可能リスト
	private List<CreateDataList> createDataList = new List<CreateDataList>();

	protected override void OnAwake()
	{

	}

	private void Start() 
	{
	}

	private void Update()
	{
	}

	//名前付きキャラ数取得
	public int GetNamedCharaNum()
	{
		// Counts parameter rows whose NAME does not contain the substring モブ.
		int ret = 0;

		for(int i = 0; i < charaParamList.param.Count; i++)
		{
			if(!charaParamList.param[i].NAME.Contains("モブ"))
			{
				ret++;
			}
		}

		return ret;
	}
	//キャラ名取得
	public string GetName(int ID)
	{
		// ID is a row index into charaParamList.param, not a separate key; an out-of-range ID
		// throws.
		return charaParamList.param[ID].NAME;
	}
	
	public string GetName1(int ID)
	{
		// Maps a fixed set of stored names to a second display string by exact comparison; any
		// name not listed here falls through and is returned unchanged.
		if(charaParamList.param[ID].NAME == "そーすけ")
		{
			return "飒介";
		}
		if(charaParamList.param[ID].NAME == "おばあちゃん")
		{
			return "奶奶";
		}
		if(charaParamList.param[ID].NAME == "父さん")
		{
			return "爸爸";
		}
		if(charaParamList.param[ID].NAME == "おじちゃん")
		{
			return "叔叔";
		}
		if(charaParamList.param[ID].NAME == "おばちゃん")
		{
			return "婶婶";
		}
		if(charaParamList.param[ID].NAME == "おねえちゃん")
		{
			return "姐姐";
		}
		if(charaParamList.param[ID].NAME == "カッちゃん")
		{
			return "阿胜";
		}
		if(charaParamList.param[ID].NAME == "ドン")
		{
			return "阿钝";
		}
		if(charaParamList.param[ID].NAME == "さやか")
		{
			return "彩香";
		}

		if(charaParamList.param[ID].NAME == "岩城のおじさん")
		{
			return "岩城大叔";
		}

		if(charaParamList.param[ID].NAME == "エマ")
		{
			return "艾玛";
		}
		if(charaParamList.param[ID].NAME == "やまわろ")
		{
			return "山童";
		}
		if(charaParamList.param[ID].NAME == "海のお姉さん")
		{
			return "海里的姐姐";
		}
		if(charaParamList.param[ID].NAME == "イヤなヤツ")
		{
			return "讨厌的家伙";
		}
		if(charaParamList.param[ID].NAME == "みかん爺さん")
		{
			return "桔子爷爷";
		}

		// Numbered モブ entries map one by one; because the comparison is exact, モブ1 never matches
		// モブ10.
		if(charaParamList.param[ID].NAME == "モブ1")
		{
			return "暴民1";
		}
		if(charaParamList.param[ID].NAME == "モブ2")
		{
			return "暴民2";
		}
		if(charaParamList.param[ID].NAME == "モブ3")
		{
			return "暴民3";
		}
		if(charaParamList.param[ID].NAME == "モブ4")
		{
			return "暴民4";
		}
		if(charaParamList.param[ID].NAME == "モブ5")
		{
			return "暴民5";
		}
		if(charaParamList.param[ID].NAME == "モブ6")
		{
			return "暴民6";
		}
		if(charaParamList.param[ID].NAME == "モブ7")
		{
			return "暴民7";
		}
		if(charaParamList.param[ID].NAME == "モブ8")
		{
			return "暴民8";
		}
		if(charaParamList.param[ID].NAME == "モブ9")
		{
			return "暴民9";
		}
		if(charaParamList.param[ID].NAME == "モブ10")
		{
			return "暴民10";
		}
		return charaParamList.param[ID].NAME;
	}

	public int GetCharaId(string name)
	{
		// Linear search for the first row whose NAME equals name exactly; returns -1 when no row
		// matches.
		for(int i = 0; i < charaParamList.param.Count; i++)
		{
			if(charaParamList.param[i].NAME == name)
			{
				return i;
			}
		}
		return -1;
	}
	
	//キャラを生成する
	public void CreateChara(bool isLoad = false)
	{
		//最大数より多い場合はスルー
		if(UniqueObject<ConstantParam>.instance.GetIntValue("createCustomerMax") <= GetNowCreateChraNum())
		{
			// When the occupied slots already number createCustomerMax or more, nothing is
			// spawned.
			return;
		}

		//チュートリアル中なら弾く
		if(UniqueObject<GameManager>.instance.isTutorial)
		{
			// No spawning while the tutorial runs.
			return;
		}

        // The candidate list is rebuilt on every call. The loop starts at 1, so row 0 is never
        // spawned. A character qualifies only if it is not hidden, has a CREATE_POINT other than
        // -1, has not already been spawned, and the slot at its point holds -1.
        createDataList.Clear();
		//生成可能リストを作る
        for (int i = 1; i < charaParamList.param.Count; i++)
        {
			//非表示じゃなく、生成ポイントを持っており、指定キャラ出現条件を持っておらず、生成されていない
            if (!charaInfoList[i].isHide && charaParamList.param[i].CREATE_POINT != -1 &&
            !charaInfoList[i].isMainCreate && createCharaList[charaParamList.param[i].CREATE_POINT].charaID == -1)
            {
                createDataList.Add(new CreateDataList { charaId = i, placePoint = charaParamList.param[i].CREATE_POINT });
            }
        }

		//閉じている場合
		if(createDataList.Count == 0)
		{
			// No candidates, for example when every remaining character's slot is taken: return
			// before RandomEntry is touched.
			return;
		}

		//ウエイトランダム取得
		int index;
		// Init runs before any weights are added. The key passed to Add is the candidate's
		// position in createDataList, not its character ID, so Get's result indexes that list; for
		// example, two candidates with WEIGHT 3 and 1 are keys 0 and 1.
		RandomEntry randomEntry = UniqueObject<RandomEntry>.instance;
		randomEntry.Init();
        for (int i = 0; i < createDataList.Count; i++)
        {
            randomEntry.Add(i, charaParamList.param[createDataList[i].charaId].WEIGHT);
        }

		//ランダム指定されていないなら終了
		index = randomEntry.Get();
		// -1 from Get means no entry was chosen, so nothing spawns.
		if (index == -1)
        {
            return;
        }
		
		//空いている場所にセットする
		SetCreateCharaID(createDataList[index].placePoint, createDataList[index].charaId);
		//キャラを生成する
		GameObject chara = Instantiate(createCharaPrefab);
		// The slot was claimed just above, so later calls see it as occupied. The new object takes
		// that slot's create-point position and is parented under the object GameObject.Find
		// returns for Canvas-BG_Char/Root.
		chara.transform.position = createCharaList[createDataList[index].placePoint].charaCreatePoint.transform.position;
		chara.transform.parent = GameObject.Find("Canvas-BG_Char/Root").transform;
		chara.GetComponent<Chara>().Init(createDataList[index].charaId, createDataList[index].placePoint, isLoad);

		//メインキャラの生成フラグを立てる
		charaInfoList[createDataList[index].charaId].isMainCreate = true;

		//モブ以外なら出現状態にする
		if(charaParamList.param[createDataList[index].charaId].IS_MOB == false)
		{
			// Only non-mob characters are marked isGet when they spawn.
			OnIsGet(createDataList[index].charaId);
		}

		// The uncle's animation resumes only after a spawn; every early return above skips it.
		uncle.GetComponent<Uncle_Aunt>().ResumeAnim();
	}

	//どこのキャラIDがどこにセットされているか
	public void SetCreateCharaID(int setCreateIndex, int setCharaID)
	{
		// Writing -1 frees the slot; GetNowCreateChraNum and CreateChara's candidate filter both
		// read these values.
		createCharaList[setCreateIndex].charaID = setCharaID;
	}

	//タップ可能か
	public bool IsTap()
	{
		// Tapping is blocked while any openCheckCanvasObj is active in the hierarchy, during the
		// tutorial, while a menu is open, or until OdekakeResultManager reports isResultEnd; the
		// checks run in that order and the first one hit returns false.
		for(int i = 0; i < openCheckCanvasObj.Length; i++)
		{
			if(openCheckCanvasObj[i].activeInHierarchy)
			{
				return false;
			}
		}

		//チュートリアル中なら弾く
		if(UniqueObject<GameManager>.instance.isTutorial)
		{
			return false;
		}

		//メニューが開いているか
		if(UniqueObject<MenuStatusManager>.instance.isOpen())
		{
			return false;
		}

		if (!UniqueObject<OdekakeResultManager>.instance.isResultEnd)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Shows magoObj when OdekakeManager.isOut is false; otherwise hides it and has DayManager
	/// refresh its needle image.
	/// </summary>
	public void SetMago()
	{
		//ゼンマイ状態かどうか
		if (!UniqueObject<OdekakeManager>.instance.isOut())
		{
			magoObj.SetActive(true);
		}
		else
		{
			magoObj.SetActive(false);
			UniqueObject<DayManager>.instance.SetNeedleImage();
		}
	}

	

	//ゲット状態にする
	public void OnIsGet(int id)
	{
		// One-way: this only sets isGet and never clears it.
		if(!charaInfoList[id].isGet)
		{
			charaInfoList[id].isGet = true;
		}
	}

	//キャラアップ用ウィンドウスプライトを取得
	public Sprite GetCharacterWindowSprite(int id)
	{
		// The resource name uses the 1-based ID padded to two digits, so id 4 loads
		// CharacterList05; Resources.Load returns null when no sprite has that name.
		string docPath = "CharacterList" + (id + 1).ToString("D2");
		return Resources.Load<Sprite>(docPath);
	}

	//場所からキャラを取得
	public void GetPlaceCharacter(string place, bool isMapMenu = false, bool listRest = true)
	{
		// With listRest false, results are appended to the existing characterIdList without a
		// duplicate check.
		if(listRest == true)
		{
			characterIdList.Clear();
		}
		// Row 0 is skipped; each unlocked character for which StoryManager.HasStory reports a
		// story at place is added in index order.
		for(int i = 1; i < charaInfoList.Length; i++)
		{
			if(charaInfoList[i].isLock == false &&
			   UniqueObject<StoryManager>.instance.HasStory(place, i, isMapMenu) == true)
			{
				characterIdList.Add(i);
			}
		}

		//おばちゃんは狸山限定で考慮する
		if(charaInfoList[11].isLock == true &&
		   UniqueObject<StoryManager>.instance.IsGet(27, -1) == true && place == "狸山キャンプ場")
		{
			// Row 11 is added even while locked, but only at 狸山キャンプ場 and only once
			// StoryManager.IsGet(27, -1) is true. The main loop adds only unlocked rows, so this
			// adds no duplicate within one call.
			characterIdList.Add(11);
		}

		//おねえちゃんは港限定で考慮する
		//マップメニュずではスルー
		if(isMapMenu == false && charaInfoList[12].isLock == true &&
		   place == "連絡船乗り場")
		{
			// Row 12 is likewise added while locked at 連絡船乗り場, except when isMapMenu is true.
			characterIdList.Add(12);
		}
	}

	//ストーリーに関わるキャラをスポーンさせる
	public void GetStoryCharacterPlace(string itemCategory)
	{
		//カテゴリーにかかわるキャラと一致して尚且つ未所見と思い出イベント見ている
		priorityInfoList.Clear();
		// An event row qualifies when the current day lies within DAY_START to DAY_END inclusive,
		// the story for its CHARA is not yet marked as got, and the story named by the
		// NEED_STORY_EVENT_ID pair is got.
		for(int i = 0; i < UniqueObject<StoryManager>.instance.storyEventParamList.param.Count; i++)
		{
			//旅程日数内、キャラクターが見たことない、必要ストーリーを見ている
			if((UniqueObject<StoryManager>.instance.storyEventParamList.param[i].DAY_START <= UniqueObject<DayManager>.instance.GetDay()) &&
           		(UniqueObject<DayManager>.instance.GetDay() <= UniqueObject<StoryManager>.instance.storyEventParamList.param[i].DAY_END) && 
           		(!UniqueObject<StoryManager>.instance.storyInfoList[GetCharaId(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].CHARA)].
             			isGet[UniqueObject<StoryManager>.instance.GetStoryIndexFromID(GetCharaId(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].CHARA), UniqueObject<StoryManager>.instance.storyEventParamList.param[i].STORY_ID)]) &&
			(UniqueObject<StoryManager>.instance.IsGet(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].NEED_STORY_EVENT_ID[0],
			 UniqueObject<StoryManager>.instance.storyEventParamList.param[i].NEED_STORY_EVENT_ID[1])))
			{
				// A noon requirement of -1 means there is none; otherwise odekakeEventCount at
				// that index must be nonzero.
				bool isNoonEventSeen = false;

				//お昼のお出かけイベント
				if(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NOON == -1 ||
				   UniqueObject<OdekakeManager>.instance.odekakeEventCount[(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NOON)] != 0)
				{
					isNoonEventSeen = true;
				}

				if(isNoonEventSeen == true)
				{
					// The night requirement works the same way, using the isNightOmoideEvent flag
					// at that index.
					bool isNightEventSeen = false;

					//夜のお出かけイベント
					if(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NIGHT == -1 ||
				   		UniqueObject<OdekakeManager>.instance.isNightOmoideEvent[(UniqueObject<StoryManager>.instance.storyEventParamList.param[i].NEED_OMOIDE_EVENT_ID_NIGHT)])
					{
						isNightEventSeen = true;
					}
					
					if(isNightEventSeen == true)
					{
						bool isAdd = false;
						//同じカテゴリの人だったら追加
						switch(itemCategory)
						{
							// Categories other than these four cases add nothing for this row.
							case "おねえちゃん":
								//おねえちゃんたあと
								isAdd = AddCharacterEvent(i, "おねえちゃん");
								break;
							case "さやか":
								//さやかたち
								isAdd = AddCharacterEvent(i, "さやか");
								break;
							// Each AddCharacterEvent call matches only when the event's CHARA
							// equals the given name, so the chain stops at the first of the three
							// names that both owns the event and passes the checks.
							case "友達":
								//カッちゃん、ドン、さやか
								if(AddCharacterEvent(i, "カッちゃん"))
								{
									isAdd = true;
								}
								else if(AddCharacterEvent(i, "ドン"))
								{
									isAdd = true;
								}
								else if(AddCharacterEvent(i, "さやか"))
								{
									isAdd = true;
								}
								break;
							case "あまり会ったこと無い人":
								//今まであってない人たち
								//おねえちゃんは追加しないもの
								isAdd = AddNonMeetCharacterEvent(i);
								break;
						}
					}
				}
			}
		}
	}

	//キャラ存在を追加する
	private bool AddCharacterEvent(int storyIndex, string charName)
	{
		// Adds storyIndex to priorityInfoList when the event belongs to charName,
		// StoryManager.HasStory reports a story for that character at the event's PLACE
		// (non-map-menu form), and the character is unlocked; returns whether it added.
		bool ret = false;
		//イベント所持キャラとhyuジョーした人で、「こっち側」にいる
		if(UniqueObject<StoryManager>.instance.storyEventParamList.param[storyIndex].CHARA == charName &&
		   UniqueObject<StoryManager>.instance.HasStory(UniqueObject<StoryManager>.instance.storyEventParamList.param[storyIndex].PLACE,
		   	GetCharaId(charName),false) &&
			!charaInfoList[GetCharaId(charName)].isLock)
		{
			//優先リストに突っ込む
			priorityInfoList.Add(storyIndex);
			ret = true;
		}
		return ret;
	}

	//進行度のキャラ集合を取得して追加する
	private bool AddNonMeetCharacterEvent(int storyIndex)
	{
		// Makes two passes over unlocked non-mob characters starting at row 1: the first finds the
		// lowest GetStoryProgress value, the second collects every character at that value, so
		// ties all count. For example, progresses 0.2, 0.5 and 0.2 give a minimum of 0.2 and two
		// names. If no character is eligible, the name list stays empty and false is returned.
		bool ret = false;

		//進行度が一番後のキャラを取得する
		float minProgress = 10000;
		for(int i = 1; i < charaInfoList.Length; i++)
		{
			//情報が解放済みなら
			if((charaInfoList[i].isLock == false) &&
			   (charaParamList.param[i].IS_MOB == false))
			{
				float progress = UniqueObject<StoryManager>.instance.GetStoryProgress(i);
				if(minProgress > progress)
				{
					minProgress = progress;
				}
			}
		}

		//最大と一緒のCharacterを取り出す
		List<string> leastProgressNames = new List<string>();
		leastProgressNames.Clear();
		for(int i = 1; i < charaInfoList.Length; i++)
		{

			if((charaInfoList[i].isLock == false) &&
			   (charaParamList.param[i].IS_MOB == false))
			{
				float progress = UniqueObject<StoryManager>.instance.GetStoryProgress(i);
				if(minProgress >= progress)
				{
					leastProgressNames.Add(GetName(i));
				}
			}
		}

		//テンポリストからキャラ出現を入れていく
		for(int i=0; i < leastProgressNames.Count; i++)
		{
			// Each tied name is tried against the same event; ret becomes true if any of them
			// added an entry.
			if(AddCharacterEvent(storyIndex, leastProgressNames[i]))
			{
				ret = true;
			}
		}

		return ret;
	}
	//生成されているキャラ数を取る
	private int GetNowCreateChraNum()
	{
		// Counts the slots whose charaID is not -1.
		int ret = 0;
		for(int i = 0; i < createCharaList.Length; i++)
		{
			if(createCharaList[i].charaID != -1)
			{
				ret++;
			}
		}
		return ret;
	}

	//キャラクターが屋台にいるか
	public bool IsThereShopFront()
	{
		// Looks at only the first 12 slots of createCharaList and returns true if any is occupied,
		// so the array needs at least 12 entries.
		bool isThere = false;
		for(int i = 0; i < 12; i++)
		{
			if(createCharaList[i].charaID != -1)
			{
				isThere = true;
			}
		}
		return isThere;
	}

	//おでかけ帰りの仲良し度追加
	public void AddFriendPoint()
	{
		// Moves each character's pending addFriendPoint into nowFriendPoint and zeroes it, so a
		// second call adds nothing more. For example, 30 now and 5 pending become 35 and 0.
		for(int i = 0; i < charaInfoList.Length; i++)
		{
			charaInfoList[i].nowFriendPoint += charaInfoList[i].addFriendPoint;
			charaInfoList[i].addFriendPoint = 0;
		}
	}

	//リストを初期化
	public void InitAddCharacterList()
	{
		// Discards pending additions without applying them.
		addCharacterList.Clear();
	}

	//キャラの情報リストに追加
	public void AddCharacterList(int id)
	{
		// Duplicate IDs are ignored, so each ID is held at most once.
		if(addCharacterList.Contains(id))
		{
			return;
		}
		addCharacterList.Add(id);
	}

	//キャラを入れる
	public void AddCharacter()
	{
		// IDs already in addCharacterListForMenu are skipped. Each other ID is announced in the
		// slide window, queued for the menu, marked new, unlocked and unhidden, and its NAME is
		// passed to ItemManager.AddNewItem. The pending list is emptied afterwards, skipped
		// entries included.
		for(int i = 0; i < addCharacterList.Count; i++)
		{
			//メニューに登場がまだなら
			if(!addCharacterListForMenu.Contains(addCharacterList[i]))
			{
				//スライドメニューに追加
				UniqueObject<SlideWindowManager>.instance.Add(SlideWindowManager.TYPE.CHAR, addCharacterList[i]);
				//メニュー登場キャラのリストに突っ込む
				addCharacterListForMenu.Add(addCharacterList[i]);
				//新キャラの場所に突っ込む
				isNew[addCharacterList[i]] = true;
				//ロック解除する
				charaInfoList[addCharacterList[i]].isLock = false;
				charaInfoList[addCharacterList[i]].isHide = false;
				//新規をマークする
				UniqueObject<GameManager>.instance.RefreshNewMark();

				//アイテムの表示を開放する
				UniqueObject<ItemManager>.instance.AddNewItem(charaParamList.param[addCharacterList[i]].NAME);
			}
		}
		addCharacterList.Clear();
	}

	//キャラを全部解放する
	public void OpenAllCharacter()
	{
		// Unlocks every non-mob row and sets isGet. Unlike AddCharacter, it does not check
		// addCharacterListForMenu first, so an ID already queued is appended again, and it leaves
		// isNew unchanged.
		for (int i = 0; i < charaInfoList.Length; i++)
		{
			if (!charaParamList.param[i].IS_MOB)
			{
				//スライドメニューに追加
				UniqueObject<SlideWindowManager>.instance.Add(SlideWindowManager.TYPE.CHAR, i);
				//メニュー登場を合図にする
				addCharacterListForMenu.Add(i);
				//獲得状態にする
				charaInfoList[i].isGet = true;
				//ロック解除する
				charaInfoList[i].isLock = false;
				charaInfoList[i].isHide = false;
				//アイテムの表示を開放する
				UniqueObject<ItemManager>.instance.AddNewItem(charaParamList.param[i].NAME);
			}
		}
	}
	//キャラの非表示
	public void Hide(int id)
	{
		// Marks the character hidden and kills every object tagged Char whose Chara.myCharaId
		// equals id; each tagged object needs a Chara component.
		charaInfoList[id].isHide = true;
		//生成物からキャラを探し、ある場合は消していく
		GameObject[] charaList = GameObject.FindGameObjectsWithTag("Char");
		for(int i = 0; i < charaList.Length; i++)
		{
			if(charaList[i].GetComponent<Chara>().myCharaId == id)
			{
				charaList[i].GetComponent<Chara>().Kill();
			}
		}
	}

	//キャラの表示
	public void View(int id)
	{
		// Only clears isHide; nothing is spawned here.
		charaInfoList[id].isHide = false;
	}
	//キャラ情報をリセットする
	public void ResetCharaInfoList()
	{
		//キャラ情報リセット
		for(int i = 0; i < charaInfoList.Length; i++)
		{
			// Restores lock and hide from IS_LOCK and sets isGet only for row 0; friend points and
			// isMainCreate keep their values. Every Char-tagged object is then killed.
			charaInfoList[i].isLock = charaParamList.param[i].IS_LOCK;
			charaInfoList[i].isHide = charaParamList.param[i].IS_LOCK;
			if(i == 0)
			{
				charaInfoList[i].isGet = true;
			}
			else
			{
				charaInfoList[i].isGet = false;
			}
		}

		//表示されているものを消す
		GameObject[] charaList = GameObject.FindGameObjectsWithTag("Char");

		for(int i = 0; i < charaList.Length; i++)
		{
			charaList[i].GetComponent<Chara>().Kill();
		}
	}

	//メニューに更新チェック追加
	public void AddCharForMenu(int id)
	{
		// Appends with no duplicate check, unlike AddCharacterList.
		addCharacterListForMenu.Add(id);
	}

	/// <summary>
	/// True if any row's isNew flag is set; the loop runs to the parameter count, which matches the
	/// length Load gives isNew.
	/// </summary>
	public bool hasNew()
	{
		for(int i = 0; i < charaParamList.param.Count; i++)
		{
			if(isNew[i])
			{
				return true;
			}
		}
		return false;
	}

	//新キャラがいるか
	public bool hasNewCharID()
	{
		// True while the menu queue holds any ID.
		if(addCharacterListForMenu.Count != 0)
		{
			return true;
		}

		return false;
	}
	//新キャラを所持し、
	public int getNewCharID()
	{
		if(addCharacterListForMenu.Count != 0)
		{
			// Dequeues first in, first out: returns and removes the first ID, or -1 when the queue
			// is empty. For example, a queue of [3, 7] returns 3 and leaves [7].
			int ret = addCharacterListForMenu[0];
			addCharacterListForMenu.RemoveAt(0);
			return ret;
		}
		return -1;
	}
	//ロック解除キャラ数取得
	public int GetUnLockCharNum()
	{
		int cnt = 0;
		// Counts unlocked rows among indices 0 to GetNamedCharaNum() - 1, a bound recomputed on
		// each pass; rows beyond that count are not checked even if they are named.
		for(int i = 0; i < GetNamedCharaNum(); i++)
		{
			if(charaInfoList[i].isLock == false)
			{
				cnt++;
			}
		}
		return cnt;
	}

	//キャラがロックされているか
	public bool IsLock(int charID)
	{
		return charaInfoList[charID].isLock;
	}

	//キャラ出現状態を保存
	public void Save()
	{
		//どのキャラがどのポイントにいるか
		for(int i = 0; i < createCharaList.Length; i++)
		{
			// Writes one key per slot with the slot index appended, such as
			// createCharaList_charaID0; Load checks that first key to decide whether a save
			// exists.
			UniqueObject<SaveManager>.instance.Write("createCharaList_charaID" + i, createCharaList[i].charaID);
		}
		//取得しているかどうかどうか
		UniqueObject<SaveManager>.instance.Write("charaInfoList", charaInfoList);

		//追加したキャラクターのリストを保存
		UniqueObject<SaveManager>.instance.Write("addCharacterList", addCharacterList);
		UniqueObject<SaveManager>.instance.Write("addCharacterListForMenu", addCharacterListForMenu);
		//新しいかどうか
		UniqueObject<SaveManager>.instance.Write("characterIsNew", isNew);
	}

	//キャラ出現状態を読込
	public void Load()
	{
		// Both arrays are reallocated to the parameter count before anything is read, discarding
		// any earlier values.
		charaInfoList = new CharaInfoList[charaParamList.param.Count];
		isNew = new bool[charaParamList.param.Count];

		//新規保存がない場合は変えとく
		if(PlayerPrefs.HasKey("characterIsNew"))
		{
			// Without a saved key, isNew starts true only for rows that are neither mob nor
			// IS_LOCK.
			UniqueObject<SaveManager>.instance.Read<bool>("characterIsNew", ref isNew);
		}
		else
		{
			for(int i = 0; i < charaParamList.param.Count; i++)
			{
				if(charaParamList.param[i].IS_MOB || charaParamList.param[i].IS_LOCK)
				{
					isNew[i] = false;
				}
				else
				{
					isNew[i] = true;
				}
			}
		}

		//キャラ追加リストの取得（まだ開いてない間はスルー）
		if(PlayerPrefs.HasKey("addCharacterList"))
		{
			// Without a saved addCharacterList the current list is kept as it is, whereas the menu
			// list below is cleared.
			UniqueObject<SaveManager>.instance.Read<int>("addCharacterList", ref addCharacterList);
		}

		//追加メニュー表示リストの取得
		if(PlayerPrefs.HasKey("addCharacterListForMenu"))
		{
			UniqueObject<SaveManager>.instance.Read<int>("addCharacterListForMenu", ref addCharacterListForMenu);
		}
		else
		{
			addCharacterListForMenu.Clear();
		}

		//セーブをしているなら
		if(PlayerPrefs.HasKey("createCharaList_charaID0"))
		{
			//どのキャラがどのポイントにいるか
			for(int i = 0; i < createCharaList.Length; i++)
			{
				//いる場所とキャラID
				UniqueObject<SaveManager>.instance.Read("createCharaList_charaID" + i, ref createCharaList[i].charaID);
				// Each saved occupied slot is respawned with isLoad set to true; the saved
				// charaInfoList is read only after these spawns.
				if(createCharaList[i].charaID != -1)
				{
					GameObject chara = Instantiate(createCharaPrefab);
					chara.transform.position = createCharaList[i].charaCreatePoint.transform.position;
					chara.transform.parent = GameObject.Find("Canvas-BG_Char/Root").transform;
					chara.GetComponent<Chara>().Init(createCharaList[i].charaID, i, true);
				}
			}

			//キャラステータスを取得する
			UniqueObject<SaveManager>.instance.Read<CharaInfoList>("charaInfoList", ref charaInfoList);
		}
		else
		{
			//してないならキャラ情報リセット
			for(int i = 0; i < charaInfoList.Length; i++)
			{
				// With no save: fresh state objects from IS_LOCK, only row 0 marked as got, and
				// every slot emptied to -1.
				charaInfoList[i] = new CharaInfoList();
				charaInfoList[i].isLock = charaParamList.param[i].IS_LOCK;
				charaInfoList[i].isHide = charaParamList.param[i].IS_LOCK;
				if(i == 0)
				{
					charaInfoList[i].isGet = true;
				}
				else
				{
					charaInfoList[i].isGet = false;
				}
			}
			//誰もいないようにしておく
			for(int i = 0; i < createCharaList.Length; i++)
			{
				SetCreateCharaID(i, -1);
			}
		}
	}
}
