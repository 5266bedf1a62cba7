/*
 * At Start it gathers the AudioSource components on the Musics and Audios children, and
 * PlayMapMusic_Bg plays the first music source, so Start must have run first.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    #region 初始化
    AudioSource[] m_musics;

    AudioSource[] m_audios;

    void Start()
    {
        m_musics = transform.Find("Musics").GetComponents<AudioSource>();
        m_audios = transform.Find("Audios").GetComponents<AudioSource>();
        Debug.Log(m_musics.Length + string.Empty + m_audios.Length);
    }

    string SenceName;
    #endregion

    #region 播放声音

    public void PlayMapMusic_Bg()
    {
        m_musics[0].Play();
    }

    #endregion
}
