/*
 * Asset that stores the current language code, defaulting to "JPN".
 */
using UnityEngine;

public class LocalizeSetting : ScriptableObject {
    public string currentLanguage = "JPN";
}
