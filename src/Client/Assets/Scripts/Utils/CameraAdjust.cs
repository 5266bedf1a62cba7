/*
 * Fits the main orthographic camera to the screen and then to the current level. Awake first
 * scales the camera size by aspect ratio, then initLevelConfig reads the level's map file. It
 * finds the bounding box of occupied cells, zooms so that box fills the grid, and writes a
 * position offset that centers the box. That offset goes into the shared M_Functions offset
 * fields.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour
{

    void Awake()
    {
        // 0.5625 is 9:16. Taller screens get a larger size: 1080x2340 gives aspect 0.4615, and
        // dividing by 0.8205 enlarges the size about 1.22 times. Above 0.62 the two steps cancel
        // to a fixed factor of 0.5625/0.62, about 0.907.
        float aspect = (float)Screen.width / Screen.height;
        Camera.main.GetComponent<Camera>().orthographicSize /= (aspect / 0.5625f);
        if (aspect > 0.62f)
        {
            Camera.main.GetComponent<Camera>().orthographicSize *= (aspect / 0.62f);
        }

        initLevelConfig();
    }

    void initLevelConfig()
    {
        TextAsset txt;
        string subFloderName = string.Empty;
        // Activity levels load from that activity's subfolder, except activity index 3.
        if (M_GameData.GetIsInActivity() && M_GameData.GetActivityIndex() != 3)
        {
            subFloderName = Activity_Configuration.Inst.activity[M_GameData.GetActivityIndex()].floderName + "/";
        }
        // Only the last five digits pick the file: map level 100023 loads file 23.
        txt = Resources.Load("LevelRes/Maps/" + subFloderName + M_GameData.getMapLevel() % 100000) as TextAsset;
        string str = txt.text;
        string[] strArray = str.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        int i = 0;
        M_LevelMatrixType type = M_LevelMatrixType.Mix;
        // Holds min column, min row, max column and max row. The mins start at the largest index
        // and the maxes at 0, so the first occupied cell sets all four.
        int[] minmax = { M_Functions.MaxColumn - 1, M_Functions.MaxRow - 1, 0, 0 };
        for (int x = 0, xLength = strArray.Length; x < xLength; x++)
        {
            string sub_str = strArray[x];
            // Lines under four characters and the listed keyword lines carry no cells and are
            // skipped.
            if (sub_str.Length < 4)
                continue;
            if (sub_str.StartsWith("GM"))
                continue;
            if (sub_str.StartsWith("LMT"))
                continue;
            if (sub_str.StartsWith("SSC"))
                continue;
            if (sub_str.StartsWith("CIN1"))
                continue;
            if (sub_str.StartsWith("CIN2"))
                continue;
            if (sub_str.StartsWith("CIN3"))
                continue;
            if (sub_str.StartsWith("BOSS"))
                continue;
            if (sub_str.StartsWith("PC"))
                continue;
            if (sub_str.StartsWith("PEND"))
                continue;
            if (sub_str.StartsWith("ITR"))
                continue;
            if (sub_str.StartsWith("GOAL"))
                continue;
            if (sub_str.StartsWith("PREL"))
                continue;
            if (sub_str.StartsWith("BOMB"))
                continue;
            if (sub_str.StartsWith("CS"))
                continue;
            if (sub_str.StartsWith("HARD"))
                continue;
            if (sub_str.StartsWith("GUIDE"))
                continue;
            if (sub_str.StartsWith("DERIVE"))
                continue;
            if (sub_str.StartsWith("MOD_IM"))
                continue;
            if (sub_str.StartsWith("EGG"))
                continue;
            if (sub_str.StartsWith("EXTEND"))
                continue;
            if (sub_str.StartsWith("DOUGHNUT"))
                continue;
            if (sub_str.StartsWith("COOKIEMK"))
                continue;
            if (sub_str.StartsWith("MOD_SM"))
                continue;
            // Each matrix header restarts the row counter, so every section's rows add to the same
            // bounding box.
            if (sub_str.StartsWith("MATRIX_UP"))
            {
                type = M_LevelMatrixType.Upper;
                i = 0;
                continue;
            }
            else if (sub_str.StartsWith("MATRIX_DOWN"))
            {
                type = M_LevelMatrixType.Bottom;
                i = 0;
                continue;
            }
            else if (sub_str.StartsWith("MATRIX_TOP"))
            {
                type = M_LevelMatrixType.Top;
                i = 0;
                continue;
            }
            else if (sub_str.StartsWith("PASSDOOR"))
                break;
            else if (sub_str.StartsWith("PASSLINE"))
                break;
            string[] odArray = sub_str.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int f = 0, length = odArray.Length; f < length; f++)
            {
                string il = odArray[f].Trim();
                string[] type_id = il.Split('_');

                // Only the number before the first underscore counts; Int32.Parse throws on a
                // non-numeric cell.
                int id = System.Int32.Parse(type_id[0].Trim());

                if (id > 0)
                {
                    if (f < minmax[0])
                        minmax[0] = f;
                    if (i < minmax[1])
                        minmax[1] = i;
                    if (f > minmax[2])
                        minmax[2] = f;
                    if (i > minmax[3])
                        minmax[3] = i;
                }
            }
            i++;

        }

        int myColumn = minmax[2] - minmax[0] + 1;
        int myRow = minmax[3] - minmax[1] + 1;
        // Takes the smaller of the column and row fits, capped at MaxScale, so the whole box stays
        // visible.
        float scale = (1f * M_Functions.MaxColumn / myColumn);
        if (scale > 1.0f * M_Functions.MaxRow / myRow)
            scale = 1.0f * M_Functions.MaxRow / myRow;
        if (scale > M_Functions.MaxScale)
        {
            scale = M_Functions.MaxScale;
        }
        Camera.main.GetComponent<Camera>().orthographicSize /= scale;

        int cellSize = 80;
        Vector2 offset = Vector2.zero;
        // Zero when min plus max equals 8: columns 2..6 give 0, columns 0..4 give 320. Rows use
        // the opposite sign, so rows 1..5 give -160.
        offset.x = (8 - minmax[0] - minmax[2]) * cellSize;
        offset.y = (minmax[1] + minmax[3] - 8) * cellSize;
        M_Functions.GamePosOffset_Level = M_Functions.GamePosOffset_Orig + offset;
        M_Functions.GamePosOffset = M_Functions.GamePosOffset_Level;
        M_Functions.GamePosOffsetV3 = M_Functions.GamePosOffset;
    }
}
