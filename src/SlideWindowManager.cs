/*
 * Queues notices for newly added characters and places and turns on the slide window canvas while
 * any notice is queued; callers read the front notice with GetCurrentType and GetCurrentID and
 * remove it with Delete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// MAP、追加行動スライドウインドウ管理
/// </summary>
public class SlideWindowManager : UniqueObject<SlideWindowManager>
{
    [System.Serializable]
    public enum TYPE
    {
        CHAR,
        PLACE,
    }
    public struct ADD_INFO
    {
        public TYPE type;
        public int id;
    }
    public Canvas slideWindow;
    public Canvas landWindow;
    List<ADD_INFO> addInfoList = new List<ADD_INFO>();

    protected override void OnAwake()
    {
        addInfoList.Clear();
    }

    void Start() { }

    /// <summary>
    /// Runs every frame, so the canvas is reactivated whenever entries remain, even after it was
    /// closed.
    /// </summary>
    void Update()
    {
        if(addInfoList.Count != 0)
        {
            if (!slideWindow.isActiveAndEnabled)
            {
                slideWindow.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 表示するオブジェクトを追加
    /// </summary>
    /// <param name="type"></param>
    /// <param name="id"></param>
    public void Add(TYPE type, int id)
    {
        ADD_INFO info;
        info.type = type;
        info.id = id;
        // At most one entry per TYPE is kept: a second PLACE notice is dropped even with a
        // different id.
        if (hasInfo(type))
        {
            return;
        }
            addInfoList.Add(info);
    }
    /// <summary>
    /// 指定したタイプのキャラクターを保持しているか
    /// ※マップ追加で同時にキャラクター追加はしなくなった
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    bool hasInfo(TYPE type)
    {
        for(int i = 0; i < addInfoList.Count; i++)
        {
            if(addInfoList[i].type == type)
            {
                return true;
            }
        }
        return false;
    }
    public void Delete(TYPE type, int id)
    {
        addInfoList.RemoveAll((info) => { return info.type == type && info.id == id; });
    }

    /// <summary>
    /// Both getters index the front entry, so the queue must be non-empty.
    /// </summary>
    public TYPE GetCurrentType()
    {
        return addInfoList[0].type;
    }
    public int GetCurrentID()
    {
        return addInfoList[0].id;
    }
}
