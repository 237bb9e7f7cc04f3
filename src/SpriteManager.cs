/*
 * Builds frame animations from a CSV text asset in Resources and drives them on SpriteRenderer or
 * UI Image components. LoadAnimationSetting parses one animation per row and loads its sprites
 * through atlasManager. Callers keep the AnimationLocalData struct from InitializeAnim and pass it
 * to Animate each frame or to Reset; since it is a struct, each returns an updated copy that the
 * caller must store back.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;


public class SpriteManager : UniqueObject<SpriteManager>
{
    //アニメーションの設定データファイル名
    public string animFileName = "キャラアニメーション設定";

    public List<animData> animDataList = new List<animData>();

    /// <summary>
    /// animDataIndex selects an entry in animDataList, nowAnimIndex is the position in its
    /// indexList and spanList rather than a sprite index, and nowTime is the seconds spent on the
    /// current frame.
    /// </summary>
    public struct AnimationLocalData
    {
        public int animDataIndex;
        public int nowAnimIndex;
        public float nowTime;
    }

    [System.Serializable]
    public struct animData
    {
        public string fileName;
        public List<int> indexList;
        public List<float> spanList;
        public List<Sprite> spriteList;
    }

    protected override void OnAwake()
    {
        //アニメーションの読み込み
        LoadAnimationSetting(animFileName);
    }


    /// <summary>
    /// The first line is a header and is skipped. Each other row is the name followed by pairs of
    /// 1-based frame number and duration: "walk,1,0.1,2,0.1,1,0.2" gives indexList 0,1,0 and
    /// spanList 0.1,0.1,0.2.
    /// </summary>
    void LoadAnimationSetting(string fileName)
    {
        var settingAsset = Resources.Load(fileName) as TextAsset;
        var strReader = new StringReader(settingAsset.text);
        bool firstLine = true;
        while (strReader.Peek() > -1)
        {
            var line = strReader.ReadLine();
            var animParam = line.Split(',');
            if (!firstLine)
            {
                animData tmpAnimData = new animData();
                tmpAnimData.indexList = new List<int>();
                tmpAnimData.spanList = new List<float>();
                tmpAnimData.fileName = animParam[0];

                for (int i = 0; i < GetAnimationNum(animParam); i++)
                {
                    tmpAnimData.indexList.Add(System.Convert.ToInt32(animParam[i * 2 + 1]) - 1);
                    // Durations parse with the invariant culture, so a dot is the decimal
                    // separator whatever the device locale.
                    tmpAnimData.spanList.Add((float)System.Convert.ToDouble(animParam[i * 2 + 2], System.Globalization.CultureInfo.InvariantCulture));
                }
                tmpAnimData.spriteList = new List<Sprite>();
                int max = -1;
                for (int i = 0; i < tmpAnimData.indexList.Count; i++)
                {
                    if (tmpAnimData.indexList[i] > max)
                    {
                        max = tmpAnimData.indexList[i];
                    }
                }
                // Sprites load for every frame from 1 up to the highest number used, so the
                // spriteList index equals the frame index; for the walk row that is walk_01 and
                // walk_02.
                for (int i = 0; i < max + 1; i++)
                {
                    var atlasSprite = atlasManager.instance.LoadSpriteFromAtlas(tmpAnimData.fileName + "_" + (i + 1).ToString("D2"));
                    tmpAnimData.spriteList.Add(atlasSprite);
                }
                animDataList.Add(tmpAnimData);
            }

            firstLine = false;
        }

    }

    /// <summary>
    /// Drops the name field and every empty field, then halves: "a,1,0.1,,," splits into 6 fields,
    /// 5 after the name, 2 after removing 3 empties, so 1 pair. Pairs are read from the front, so
    /// empty fields only work at the end.
    /// </summary>
    int GetAnimationNum(string[] animParam)
    {
        int length = animParam.Length - 1;
        for (int i = 0; i < animParam.Length; i++)
        {
            if (string.IsNullOrEmpty(animParam[i]))
            {
                length--;
            }
        }
        return length / 2;
    }

    /// <summary>
    /// In debug builds an out-of-range index is logged, but the list is still indexed afterwards.
    /// </summary>
    animData GetAnimData(int index)
    {

        if (Debug.isDebugBuild)
        {
            if (index < 0 || index >= animDataList.Count)
            {
                Debug.LogError("アニメーション指定がおかしいようです");
            }
        }
        return animDataList[index];
    }

    /// <summary>
    /// The loop does not stop at a match, so the last entry with that name wins; a miss returns a
    /// default struct with null lists.
    /// </summary>
    animData GetAnimData(string name)
    {
        bool hit = false;
        animData tmpAnimData = new animData();

        for (int i = 0; i < animDataList.Count; i++)
        {
            if (animDataList[i].fileName == name)
            {
                hit = true;
                tmpAnimData = GetAnimData(i);
            }
        }
        if (Debug.isDebugBuild && !hit)
        {
            Debug.LogError("アニメーション指定がおかしいようです");
        }
        return tmpAnimData;
    }

    /// <summary>
    /// Returns the first matching index, or -1 after logging in debug builds.
    /// </summary>
    int GetAnimDataIndex(string name)
    {
        bool hit = false;
        for (int i = 0; i < animDataList.Count; i++)
        {
            if (animDataList[i].fileName == name)
            {
                return i;
            }
        }
        if (Debug.isDebugBuild && !hit)
        {
            Debug.LogError("アニメーション指定がおかしいようです");
        }
        return -1;
    }


    Sprite GetSprite(AnimationLocalData data, int animIndex)
    {
        return animDataList[data.animDataIndex].spriteList[animIndex];
    }
    void SetSprite(GameObject obj, AnimationLocalData data, bool isSprite)
    {
        var sprite = GetSprite(data, animDataList[data.animDataIndex].indexList[data.nowAnimIndex]);
        if (isSprite)
        {
            obj.GetComponent<SpriteRenderer>().sprite = sprite; //スプライトアニメーション
        }
        else
        {
            obj.GetComponent<UnityEngine.UI.Image>().sprite = sprite;  //UIスプライトアニメーション
        }
    }


    /// <summary>
    /// アニメーションの初期化
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="animName"></param>
    /// <returns></returns>
    public AnimationLocalData InitializeAnim(GameObject obj, string animName, bool isSprite = true)
    {
        AnimationLocalData data = new AnimationLocalData();
        data.animDataIndex = GetAnimDataIndex(animName);
        data.nowAnimIndex = 0;
        data.nowTime = 0f;
        SetSprite(obj, data, isSprite);

        return data;
    }

    /// <summary>
    /// Advances at most one frame per call and resets nowTime to 0 rather than carrying the excess:
    /// with span 0.1 and 0.016 s frames, the seventh call reaches 0.112 and moves on, dropping
    /// 0.012. After the last frame it wraps to 0, so animations loop.
    /// </summary>
    public AnimationLocalData Animate(GameObject obj, AnimationLocalData data, bool isSprite = true)
    {
        data.nowTime += Time.deltaTime;
        if (data.nowTime >= animDataList[data.animDataIndex].spanList[data.nowAnimIndex])
        {
            data.nowTime = 0f;
            data.nowAnimIndex++;

            if (data.nowAnimIndex >= animDataList[data.animDataIndex].indexList.Count)
            {
                data.nowAnimIndex = 0;
            }

        }
        var sprite = GetSprite(data, animDataList[data.animDataIndex].indexList[data.nowAnimIndex]);
        if (isSprite)
        {
            obj.GetComponent<SpriteRenderer>().sprite = sprite; //スプライトアニメーション
        }
        else
        {
            obj.GetComponent<UnityEngine.UI.Image>().sprite = sprite;  //UIスプライトアニメーション
        }
        return data;
    }

    public AnimationLocalData Reset(GameObject obj, AnimationLocalData data, bool isSprite)
    {
        data.nowTime = 0f;
        data.nowAnimIndex = 0;
        var sprite = GetSprite(data, animDataList[data.animDataIndex].indexList[data.nowAnimIndex]);
        if (isSprite)
        {
            obj.GetComponent<SpriteRenderer>().sprite = sprite;
        }
        else
        {
            obj.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
        }
        return data;
    }
}
