using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000012 RID: 18
public class FPS2 : MonoBehaviour
{
    // Token: 0x04000067 RID: 103
    private float f_LastInterval;

    // Token: 0x04000065 RID: 101
    private int i_Frames;

    // Token: 0x04000066 RID: 102
    private float f_Fps;

    // Token: 0x04000068 RID: 104
    public float f_UpdateInterval = 0.5f;

    // Token: 0x04000069 RID: 105
    private Text m_text;

    // Token: 0x0600004B RID: 75 RVA: 0x00003E72 File Offset: 0x00002072
    private void Start()
    {
        this.f_LastInterval = Time.realtimeSinceStartup;
        this.i_Frames = 0;
        this.m_text = base.GetComponent<Text>();
    }

    // Token: 0x0600004D RID: 77 RVA: 0x00003EF4 File Offset: 0x000020F4
    private void Update()
    {
        // Frames are counted every update and averaged over at least f_UpdateInterval real
        // seconds. realtimeSinceStartup ignores timeScale. For example, 30 frames in 0.5 s gives
        // 60.00.
        this.i_Frames++;

        if (Time.realtimeSinceStartup > this.f_LastInterval + this.f_UpdateInterval)
        {
            this.f_Fps = (float)this.i_Frames / (Time.realtimeSinceStartup - this.f_LastInterval);
            this.i_Frames = 0;
            this.f_LastInterval = Time.realtimeSinceStartup;
        }

        // The text is rewritten every frame, but the value only changes once per interval. It
        // shows 0.00 until the first interval ends.
        this.m_text.text = "FPS:" + this.f_Fps.ToString("f2");
    }
}
