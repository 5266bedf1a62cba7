/*
 * Lazily creates a hidden singleton that survives scene loads, loads per-level integer offsets
 * from a text resource of "level:offset" lines in Awake, and hands them out through
 * GetLevelOffset, limited so an offset never goes below minus 20% of the caller's step.
 */
using System;
using UnityEngine;

/// <summary>
/// 地图偏移，目前用于修正错位的地图像素点坐标的偏移(key为level从1起)
/// </summary>
public class MapOffsetTest : MonoBehaviour
{
    public static MapOffsetTest Instance
    {
        get
        {            
            // AddComponent runs Awake straight away, so the offset table is filled before the
            // first caller receives the instance.
            if (_instance == null)
            {
                GameObject g = new GameObject("MapOffset");
                g.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(g);
                _instance = g.AddComponent<MapOffsetTest>();
            }
            return _instance;
        }
    }
    public int GetLevelOffset(int level, int origStep)
    {
        if (M_Functions.IsTestMod) { return 0; }
        // Level 0 and levels at or past the table length give 0.
        if (level > 0 && level < LevelOffsets.Length)
        {
            try
            {
                int stepoffsetvecy = LevelOffsets[level];
                // Example: origStep 100 and stored offset -30 give a ratio of -0.3, so the result
                // becomes -FloorToInt(20) = -20.
                if ((float)stepoffsetvecy / (float)origStep < -0.2f)
                {
                    stepoffsetvecy = -Mathf.FloorToInt((float)origStep * 0.2f);
                }

                Debug.Log("step offset = " + stepoffsetvecy);
                return stepoffsetvecy;
            }
            catch { }

            return 0;
        }
        return 0;

    }

    static MapOffsetTest _instance = null;
    static int[] LevelOffsets = new int[510];


    private void Awake()
    {
        // Levels without a line in the resource keep offset 0.
        LevelOffsets = new int[Vals.Inst._totalLevelCount];

        try
        {
            TextAsset asset = Resources.Load("LevelRes/Maps/MapLevelInfo/LevelOffset") as TextAsset;
            string levelOffset = asset.text;
            string[] lines = levelOffset.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            int level = Vals.Inst._totalLevelCount + 1;
            foreach (string item in lines)
            {
                // Lines shorter than four characters are skipped.
                if (item.Length < 4) { continue; }
                string[] contents = item.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                level = int.Parse(contents[0].Trim());
                if (level > 0 && level < LevelOffsets.Length)
                {
                    LevelOffsets[level] = int.Parse(contents[1].Trim());
                }
            }
        }
        catch (UnityException ex)
        {
            Debug.LogError("关卡偏移获取失败:" + ex.ToString());
        }
    }
}
