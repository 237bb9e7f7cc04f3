/*
 * Turns the localize sheets into one key-to-text dictionary per language and serves lookups from
 * the dictionary that matches localizeSettingObj.currentLanguage. The header row, list[0] of the
 * first sheet, holds languages in pairs with the name at each even index. So a Language length of
 * 4 means two languages, with names at 0 and 2. Init runs once and is also triggered lazily by
 * IsContain and GetString.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalizeManager : UniqueObject<LocalizeManager>
{
    [SerializeField]
    private LocalizeSetting localizeSettingObj;

    public Entity_LocalizeText localizeTextData;

    private int languageID = -1;
    private bool isInitialized = false;

    public Dictionary<string, string>[] textDictionary;
    #region ライフサイクル
    protected override void OnAwake()
    {
        Init();
    }

    private void Init()
    {
        if (isInitialized)
        {
            return;
        }

        // The language count comes from the first sheet's header, so every row is expected to have
        // at least that many pairs.
        textDictionary = new Dictionary<string, string>[localizeTextData.sheets[0].list[0].Language.Length / 2];
        for (int n = 0; n < localizeTextData.sheets[0].list[0].Language.Length / 2; n++)
        {
            if (localizeTextData.sheets[0].list[0].Language[n * 2] == localizeSettingObj.currentLanguage)
            {
                languageID = n;
            }
            textDictionary[n] = new Dictionary<string, string>();
        }

        for (int i = 0; i < localizeTextData.sheets.Count; i++)
        {
            for (int j = 0; j < localizeTextData.sheets[0].list[0].Language.Length / 2; j++)
            {
                // k starts at 1 to skip each sheet's header row, and rows whose ID is null are
                // left out.
                for (int k = 1; k < localizeTextData.sheets[i].list.Count; k++)
                {
                    if (localizeTextData.sheets[i].list[k].ID != null)
                    {
                        // Dictionary.Add throws on a repeated key, so IDs must be unique across
                        // all sheets.
                        textDictionary[j].Add(localizeTextData.sheets[i].list[k].ID, localizeTextData.sheets[i].list[k].Language[j * 2]);
                    }
                }
            }
        }
        // If currentLanguage matches no header entry, languageID stays -1; the error is only
        // logged in debug builds.
        if (Debug.isDebugBuild && languageID == -1)
        {
            Debug.LogError("currentLanguageに指定されている言語がlocalizeTextに存在しません！");
        }

        isInitialized = true;
    }
    #endregion

    public bool IsContain(string key)
    {
        if (!isInitialized)
        {
            Init();
        }
        
        return textDictionary[languageID].ContainsKey(key);
    }
    
    public string GetString(string key)
    {
        if (!isInitialized)
        {
            Init();
        }

        if (Debug.isDebugBuild && textDictionary[languageID].ContainsKey(key) == false)
        {
            Debug.LogError("localizeTextに [" + key + "] が存在しません！");
        }
        // A missing key is logged in debug builds, and then the indexer throws
        // KeyNotFoundException.
        return textDictionary[languageID][key];
    }
}
