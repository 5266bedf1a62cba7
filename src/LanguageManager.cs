/*
 * Lazily creates one hidden, persistent LanguageManager and passes text and font lookups to the
 * LanguageUtil and LanguageConfig singletons. Fonts follow the current language type. Guide text
 * falls back from a per-step key to a per-level key.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenrirel.Language;

public class LanguageManager : MonoBehaviour
{

    public static LanguageManager GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("Go_LanguageManager");
            // Hidden and kept across scene loads, so later calls reuse this same instance.
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            instance = go.AddComponent<LanguageManager>();
        }

        return instance;
    }

    public string GetGameText(LanguageText key)
    {
        // Concatenating with an empty string turns the enum value into its name, which is used as
        // the UI key.
        string info = LanguageUtil.instance.GetUI(key + string.Empty);
        return info;
    }

    public Font GetGameFont()
    {
        return LanguageConfig.instance.GetFont(LanguageUtil.instance.languageType);
    }

    public string GetGuideText(int Level , int index)
    {
        // For example, Level 3 and index 2 try Guide_Level_3_2, then Guide_Level_3.
        var key = "Guide_Level_" + Level + "_" + index;
        string info = null;
        info = LanguageUtil.instance.GetUI(key);

        if (string.IsNullOrEmpty(info))
        {
            info = LanguageUtil.instance.GetUI("Guide_Level_" + Level);
        }

        if (string.IsNullOrEmpty(info))
        {
            // An empty string is returned when both keys give null or empty text.
            Debug.LogError("没有找到新手引导文字：Level_" + Level + "_" + index);
            return string.Empty;
        }

        return info;
    }

    static LanguageManager instance = null;
}
