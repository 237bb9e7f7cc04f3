/*
 * Defines Unity ScriptableObject asset types that hold game data tables as lists of rows and have
 * no behavior of their own. Each row type is a nested [Serializable] Param class, and Unity saves
 * its public fields with the asset. Some assets group rows into named Sheet objects, while the
 * rest keep one flat param list. Nothing here indexes, validates or sorts the rows, so finding a
 * row by an id field means searching the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Story text rows grouped into sheets. Several rows may share a STORYID, and nothing here forces
/// ids to be unique or sorted.
/// </summary>
public class Entity_StoryData : ScriptableObject
{
    /// <summary>
    /// Param must stay [Serializable] with public fields for Unity to save it. Unity matches saved
    /// data by field name, so renaming a field here loses the values already stored under the old
    /// name.
    /// </summary>
    [Serializable]
    public class Param
    {
        public int STORYID;//ストーリーID
        public string FACE;
        public string TALKER;//話者
        public string MESSAGE;//本文
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    /// <summary>
    /// The initializer gives a newly created asset an empty, non-null list, so sheets can be added
    /// without a null check.
    /// </summary>
    public List<Sheet> sheets = new List<Sheet>(); 
}
/// <summary>
/// Same shape as Entity_StoryData, but STORYID is a double and each row also carries a COMMENT
/// string.
/// </summary>
public class Entity_StoryData1 : ScriptableObject
{
    [Serializable]
    public class Param
    {
        /// <summary>
        /// As a double, an id such as 1.5 keeps its fraction here, while the int field in
        /// Entity_StoryData would not. Matching ids is then a floating-point comparison.
        /// </summary>
        public double STORYID;//ストーリーID
        public string FACE;
        public string TALKER;//話者
        public string MESSAGE;//本文

        public string COMMENT;

    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>(); 
}

public class Entity_PlaceParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string PLACE; //場所
        public int WEIGHT; //抽選時の重み
        /// <summary>
        /// Array fields have no initializer, so a Param built with new in code holds null here
        /// until it is assigned. A reader should handle both null and zero length.
        /// </summary>
        public string[] CATEGORY; //カテゴリ
        public int TIME; //かかる時間
        public bool VISITABLE; //訪れられるか
        public int[] CROWN; //王冠枚数が条件になる場所
        public int LOTTERY; //くじ引き回数

        public bool IS_HOME; //家か
    }
    public List<Param> param = new List<Param>();
}

public class Entity_StoryEventParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string CHARA; //キャラ名
        public int STORY_ID; //ストーリー
        public string PLACE; //おでかけ場所
        public string IMAGE_PLACE; //立ち絵場所
        public int ORDER; //順番
        /// <summary>
        /// DAY_START and DAY_END are plain ints, and nothing here checks that DAY_START is not
        /// greater than DAY_END.
        /// </summary>
        public int DAY_START; //登場する開始日
        public int DAY_END; //登場する最終日

        public int NEED_PHOTO_POINT; //必要なフォトポイント
        public int NOT_NEED_STORY_EVENT_ID;
        /// <summary>
        /// An array, so one event can require several story events, unlike the single-int NEED
        /// fields around it.
        /// </summary>
        public int[] NEED_STORY_EVENT_ID; //必要なストーリーイベント
        public int NEED_OMOIDE_EVENT_ID_NOON; //必要な思い出イベント（昼）
        public int NEED_OMOIDE_EVENT_ID_NIGHT; //必要な思い出イベント（夜）
        public int ITEM; //入手アイテム
        public int ITEM_NUM; //入手アイテム数
        public int COLLECTION; //入手できるエピソードID
        public string[] ADD_CHARA; //追加で登場させるキャラクター
        public string[] ADD_PLACE; //登場させるおでかけ場所
        public int AFTER_OMOIDE_EVENT_ID; //思い出イベント

        public bool IS_MAIN; //メイン
        public bool IS_NIGHT; //夜に起こる？
        public bool IS_SECOND; //発展イベント？

        public string COMMENT; //コメント
    }
    public List<Param> param = new List<Param>();
}
/// <summary>
/// Night event rows with separate noon and night prerequisite ids and the same DAY_START/DAY_END
/// day range used by story events.
/// </summary>
public class Entity_NightEventParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string PLACE; //場所
        public int IMAGE_ID; //立ち絵ID

        public int NOON_NEED_EVENT_ID; //昼に必要なイベントID
        public int NIGHT_NEED_EVENT_ID; //夜に必要なイベントID

        public int DAY_START; //登場する開始日
        public int DAY_END; //登場する最終日

        public int COLLECTION; //入手できるエピソードID
    }
    public List<Param> param = new List<Param>();
}
/// <summary>
/// Each prize row links one PRIZE_ID to an item and a count, and nothing stops two rows from
/// sharing a PRIZE_ID.
/// </summary>
public class Entity_KujiPrizeParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int PRIZE_ID;
        public int ITEM_ID;
        public int ITEM_NUM;
    }
    public List<Param> param = new List<Param>();
}
public class Entity_StoryTitleTable : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public int id;
        public string name;
    }
    public List<Param> param = new List<Param>();
}

public class Entity_OdekakeEventParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string PLACE; //場所
        public int IMAGE_ID; //立ち絵ID

        /// <summary>
        /// A plain flag stored with the row; nothing in this class counts or limits repeats.
        /// </summary>
        public bool REPEAT; //くりかえし

        public int NEED_EVENT_ID; //一度は通過しているストーリーイベントID
        public string NEED_STORY_EVENT_CHAR;
        public int NEED_STORY_EVENT_ID;

        public int NEEDITEM; //必要なアイテム

        public int WEIGHT; //抽選時の重み

        public int COLLECTION; //入手できるエピソードID

        public string[] ADD_PLACE; //開放するおでかけ場所

        public int NUM_OF_EVENT_EXECUTE;
        public string EXEC_STORY_CHAR;
        public int EXEC_STORY_ID;

        public string COMMENT;
    }
    public List<Param> param = new List<Param>();
}

public class Entity_CharaParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string NAME;
        public int CREATE_POINT;
        public int WEIGHT; //抽選時の重み
        public int DROP_COIN_NUM;
        public string[] DROP_COMMENT_KEY;
        public bool IS_LOCK;
        public bool IS_MOB;
    }
    public List<Param> param = new List<Param>();
}
/// <summary>
/// Each row holds only a string array, so a row's position in the list is its only key.
/// </summary>
public class Entity_characterPlaceParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string[] character;
    }
    public List<Param> param = new List<Param>();
}
public class Entity_CollectionParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string TYPE;
        public string SUBTYPE;
        public int RARITY;
        public string COMMENT;
    }
    public List<Param> param = new List<Param>();
}
public class Entity_ItemParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string TYPE; //アイテム名称
        public bool INSHOP; //ショップで購入可能か
        public int USENUM; //使用回数
        public int PRICE; //値段
        public string CATEGORY; //カテゴリ　おでかけ	くじ引き	特殊
        public int TIME; //おでかけ時かかっていい時間
        public string EVENT; //特殊イベント
        public string SPECIAL; //特殊
        public int ADD_WEIGHT; //おでかけ時に使われた時の抽選重み加算値

        public string COMMENT;
    }
    public List<Param> param = new List<Param>();
}

/// <summary>
/// Each row maps an ID to a string array. The array index is the only thing tying a string to a
/// language, so every row has to order its entries the same way.
/// </summary>
public class Entity_LocalizeText : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string ID;
        public string[] Language;
    }

    [Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    public List<Sheet> sheets = new List<Sheet>(); 
}


/// <summary>
/// Named constants stored as name/value pairs. Every value is a float, so whole-number settings
/// come back as floats, and duplicate names are not prevented.
/// </summary>
public class Entity_ConstantParam : ScriptableObject
{
    [Serializable]
    public class Param
    {
        public string name;
        public float value;
        public string comment;
    }
    public List<Param> param = new List<Param>();
}
