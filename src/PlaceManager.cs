/*
 * Keeps per-place state for the rows of workParamList.param: which places are unlocked
 * (visitableList), how many outing events each has had, and which unlocked places still await a
 * menu notice. Rows are found by index or by matching PLACE text, and with isMapMenu set every
 * IS_HOME row is folded into one entry at index 0. Ids queued in addPlaceList are unlocked by
 * AddPlace(), which marks them visitable, posts a SlideWindowManager notice, registers an
 * ItemManager item and appends to addPlaceListForMenu, which getNewPlaceID drains front first.
 * Save and Load store the four collections through SaveManager under their field names.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class PlaceManager : UniqueObject<PlaceManager>
{
    public List<int> addPlaceList = new List<int>();
    public List<int> addPlaceListForMenu = new List<int>();
    /// <summary>
    /// Indexed in parallel with workParamList.param; this class never allocates it, so it must hold
    /// at least one slot per table row before counts are added or read.
    /// </summary>
    public int[] placeOdekakeEventCount;       //お出かけイベントに出かけた回数
    public Entity_PlaceParam workParamList;
    public bool[] visitableList;

    /// <summary>
    /// Seeds unlock state from each row's VISITABLE default; if Load later finds a saved
    /// visitableList, the saved array replaces this one, length included.
    /// </summary>
    protected override void OnAwake()
    {
        visitableList = new bool[workParamList.param.Count];

       for (int i = 0; i < workParamList.param.Count; i++)
        {
            visitableList[i] = workParamList.param[i].VISITABLE;
        }
    }
    /// <summary>
    /// Only TIME values above zero are collected, so rows with zero or negative TIME never count as
    /// the minimum.
    /// </summary>
    public int GetPlaceTimeMin()
    {
        List<int> placeTimes = new List<int>();
        for(int i = 0; i < workParamList.param.Count; i++)
        {
            if(workParamList.param[i].TIME > 0)
            {
                placeTimes.Add(workParamList.param[i].TIME);
            }
        }
        return Utils.FindMin(placeTimes, time => time);
    }
    public int GetPlaceTime(int id)
    {
        return workParamList.param[id].TIME;
    }
    /// <summary>
    /// Every row whose PLACE matches gets incremented, not just the first; a name with no match
    /// changes nothing.
    /// </summary>
    public void AddOdekakeEventCount(string placeName)
    {
        for (int i = 0; i < workParamList.param.Count; i++)
        {
            if (placeName == workParamList.param[i].PLACE)
            {
                placeOdekakeEventCount[i]++;
            }
        }
    }
    /// <summary>
    /// Returns -1 when nothing matches. In map-menu mode a home name sums the counts of all IS_HOME
    /// rows; Math.Max lifts the starting -1 to 0 at the first home row, so home rows with counts 2
    /// and 3 give -1, then 2, then 5.
    /// </summary>
    public int GetOdekakeEventCount(string placeName,bool isMapMenu = false)
    {
        int count = -1;
        for (int i = 0; i < workParamList.param.Count; i++)
        {
            if (!isMapMenu)
            {
                if (placeName == workParamList.param[i].PLACE)
                {
                    count = placeOdekakeEventCount[i];
                    break;
                }
            }
            else
            {
                if (isHome(placeName))
                {
                    if (isHome(workParamList.param[i].PLACE))
                    {
                        count = Math.Max(count, 0) + placeOdekakeEventCount[i];
                    }
                }
                else if (placeName == workParamList.param[i].PLACE)
                {
                    count = placeOdekakeEventCount[i];
                    break;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// In map-menu mode any home name maps to 0 and other rows shift down by the home count minus
    /// one, so the home rows share a single slot: with 3 home rows, a place at row 5 returns 5 - 2
    /// = 3. An empty table or no match returns -1.
    /// </summary>
    public int GetPlaceID(string place, bool isMapMenu = false)
    {
        for (int i = 0; i < workParamList.param.Count; i++)
        {
            if (!isMapMenu)
            {
                if (place == workParamList.param[i].PLACE)
                {
                    return i;
                }
            }
            else
            {
                if (isHome(place))
                {
                    return 0;
                }
                if (place == workParamList.param[i].PLACE)
                {

                    return i - (GetIsHomeCount() - 1);
                }
            }
        }
        return -1;
    }

    int GetIsHomeCount()
    {
        int count = 0;
        for (int i = 0; i < workParamList.param.Count; i++)
        {
            if (workParamList.param[i].IS_HOME)
            {
                count++;
            }

        }
        return count;
    }
    //家なら true
    public bool isHome(string placeName)
    {
        for (int i = 0; i < workParamList.param.Count; i++)
        {
            if (workParamList.param[i].PLACE == placeName)
            {
                if (workParamList.param[i].IS_HOME)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 行ける場所か
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool isVivitable(int index,bool checkWeight = true)
    {
        if (!visitableList[index])
        {
            return false;
        }
        if (checkWeight)
        {
            if (PlaceManager.instance.workParamList.param[index].WEIGHT == -1)
            {
                return false;
            }
        }
        return true;
    }
    public void InitAddPlaceList()
    {
        addPlaceList.Clear();
    }
    /// <summary>
    /// Skips -1, the not-found result of GetPlaceID, and ids already queued, so addPlaceList holds
    /// each id at most once.
    /// </summary>
    public void AddPlaceList(int id)
    {
        if (id == -1)
        {
            return;
        }
        if (addPlaceList.Contains(id))
        {
            return;
        }
        addPlaceList.Add(id);
    }


    /// <summary>
    /// Ids already in addPlaceListForMenu are skipped so no place is announced twice, and the whole
    /// queue is cleared afterwards, skipped ids included. SlideWindowManager.Add drops a PLACE
    /// notice while another is pending, so several ids unlocked in one call show only the first
    /// notice.
    /// </summary>
    public void AddPlace()
    {
        for (int i = 0; i < addPlaceList.Count; i++)
        {
            if (!addPlaceListForMenu.Contains(addPlaceList[i]))
            {
                SlideWindowManager.instance.Add(SlideWindowManager.TYPE.PLACE, addPlaceList[i]);
                addPlaceListForMenu.Add(addPlaceList[i]);
                OnVisitable(addPlaceList[i]);
                ItemManager.instance.AddNewItem(PlaceManager.instance.GetName(addPlaceList[i]));
            }
        }
        addPlaceList.Clear();

    }
    /// <summary>
    /// Unlocks the first row named placeName without calling ItemManager or checking
    /// addPlaceListForMenu for a duplicate, unlike the queued AddPlace(); null, empty and unknown
    /// names do nothing.
    /// </summary>
    public void AddPlace(string placeName)
    {
        if (string.IsNullOrEmpty(placeName))
        {
            return;
        }
        for (int i = 0; i < workParamList.param.Count; i++)
        {
            if(workParamList.param[i].PLACE  == placeName)
            {
                OnVisitable(i);
                SlideWindowManager.instance.Add(SlideWindowManager.TYPE.PLACE, i);
                addPlaceListForMenu.Add(i);
                return;
            }
        }
    }
    void OnVisitable(int index)
    {
        visitableList[index] = true;
    }
    /// <summary>
    /// Unlocks every still-locked row whose LOTTERY is not -1, taking the same steps as AddPlace();
    /// rows with LOTTERY -1 stay as they are, matching the rows isComplete ignores.
    /// </summary>
    public void OpenAllPlace()
    {
        for (int i = 0; i < visitableList.Length; i++)
        {
            if(workParamList.param[i].LOTTERY == -1)
            {
                continue;
            }
            if (!visitableList[i])
            {
                SlideWindowManager.instance.Add(SlideWindowManager.TYPE.PLACE, i);
                addPlaceListForMenu.Add(i);
                OnVisitable(i);
                ItemManager.instance.AddNewItem(PlaceManager.instance.workParamList.param[i].PLACE);
            }
        }
    }

    public string GetName(int id)
    {
        return workParamList.param[id].PLACE;
    }

    /// <summary>
    /// Compares the row's PLACE with a fixed set of names and returns a fixed replacement string
    /// for each; any other name comes back unchanged.
    /// </summary>
    public string GetName1(int id)
    {
        if(workParamList.param[id].PLACE == "家")
        {
            return "家";
        }
        if (workParamList.param[id].PLACE == "居間")
        {
            return "起居室";
        }
        if (workParamList.param[id].PLACE == "おばあちゃんの部屋")
        {
            return "奶奶的房间";
        }
        if (workParamList.param[id].PLACE == "台所")
        {
            return "厨房";
        }
        if (workParamList.param[id].PLACE == "店先")
        {
            return "店头";
        }
        if (workParamList.param[id].PLACE == "居間（夜）")
        {
            return "起居室（夜）";
        }

        if (workParamList.param[id].PLACE == "連絡船乗り場")
        {
            return "航船码头";
        }
        if (workParamList.param[id].PLACE == "学校の裏山")
        {
            return "学校后山";
        }
        if (workParamList.param[id].PLACE == "向島銀座")
        {
            return "向岛银座";
        }
        if (workParamList.param[id].PLACE == "お墓")
        {
            return "墓地";
        }

        if (workParamList.param[id].PLACE == "錦浜サンビーチ")
        {
            return "阳光沙滩";
        }
        if (workParamList.param[id].PLACE == "入江の秘密基地")
        {
            return "海湾秘密基地";
        }
        if (workParamList.param[id].PLACE == "みかん山")
        {
            return "桔子山";
        }
        if (workParamList.param[id].PLACE == "千枚田")
        {
            return "千枚田";
        }
        if (workParamList.param[id].PLACE == "コノハナ神社")
        {
            return "天狗神社";
        }
        if (workParamList.param[id].PLACE == "ナゾの洞穴")
        {
            return "谜之洞窟";
        }
        if (workParamList.param[id].PLACE == "狸山キャンプ場")
        {
            return "狸山营地";
        }
        if (workParamList.param[id].PLACE == "竜ヶ鼻灯台")
        {
            return "龙之鼻灯塔";
        }
        if (workParamList.param[id].PLACE == "千枚田（夕日）")
        {
            return "千枚田（傍晚）";
        }
        if (workParamList.param[id].PLACE == "狸山キャンプ場（焚き火）")
        {
            return "狸山营地（篝火）";
        }

        return workParamList.param[id].PLACE;
    }

    public void AddPlaceForMenu(int id)
    {
        addPlaceListForMenu.Add(id);
    }
    /// <summary>
    /// 新しく解禁された場所はあるか
    /// </summary>
    /// <returns></returns>
    public bool hasNewPlaceID()
    {
        if (addPlaceListForMenu.Count != 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 新しい場所をあるか
    /// </summary>
    /// <returns></returns>
    public int getNewPlaceID()
    {
        if (addPlaceListForMenu.Count != 0)
        {
            int id = addPlaceListForMenu[0];
            addPlaceListForMenu.RemoveAt(0);
            return id;
        }
        return -1;
    }



    /// <summary>
    /// 全ての場所を解放済みか
    /// </summary>
    /// <returns></returns>
    public bool isComplete()
    {
        for (int i = 0; i < visitableList.Length; i++)
        {
            if(workParamList.param[i].LOTTERY == -1)
            {
                continue;
            }
            if (!visitableList[i])
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// カテゴリ「遠い」かどうか
    /// </summary>
    /// <param name="placeName"></param>
    /// <returns></returns>
    public bool isFar(string placeName)
    {
        int id = GetPlaceID(placeName);
        if(id == -1)
        {
            return false;
        }
        if (workParamList.param[id].CATEGORY[0] == "FAR" || workParamList.param[id].CATEGORY[1] == "FAR")
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Keys match the ones Load reads; each write is skipped while SaveManager has
    /// hasExceptionError set.
    /// </summary>
    public void Save()
    {
        SaveManager.instance.Write("placeOdekakeEventCount", placeOdekakeEventCount);
        SaveManager.instance.Write("visitableList", visitableList);
        SaveManager.instance.Write("addPlaceList", addPlaceList);
        SaveManager.instance.Write("addPlaceListForMenu", addPlaceListForMenu);
    }

    /// <summary>
    /// A missing key leaves the current value alone, except addPlaceListForMenu, which is emptied
    /// instead.
    /// </summary>
    public void Load()
    {
        if (PlayerPrefs.HasKey("placeOdekakeEventCount"))
        {
            SaveManager.instance.Read("placeOdekakeEventCount", ref placeOdekakeEventCount);
        }
        if (PlayerPrefs.HasKey("visitableList"))
        {
            SaveManager.instance.Read("visitableList", ref visitableList);
        }
        if (PlayerPrefs.HasKey("addPlaceList"))
        {
            SaveManager.instance.Read("addPlaceList", ref addPlaceList);
        }
        if (PlayerPrefs.HasKey("addPlaceListForMenu"))
        {
            SaveManager.instance.Read("addPlaceListForMenu", ref addPlaceListForMenu);
        }
        else
        {
            addPlaceListForMenu.Clear();
        }
    }
}
