/*
 * Plays level sound clips loaded from Resources under LevelRes/Sounds/Audios, and only when
 * M_GameData reports audio as open. The untagged overload hands the clip to SndMgr. The tagged
 * overload creates a child GameObject with a looping AudioSource and records a [tag, GameObject]
 * pair in m_tagAudios, which StopTagAudio later finds by tag and destroys. The shared Instance is
 * fetched lazily from M_GameData.getInstance.
 */
using UnityEngine;
using System.Collections;

public class LevelSounds : MonoBehaviour
{
    ArrayList m_audios = new ArrayList();
    ArrayList m_tagAudios = new ArrayList();
    ArrayList m_PlayedAudios = new ArrayList();


    public static LevelSounds Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (LevelSounds)M_GameData.getInstance("LevelSounds");
            }
            return instance;
        }
    }

    private static LevelSounds instance = null;

    public void PlayAudio(string Name)
    {
        if (M_GameData.getIsAudioOpen())
        {
            AudioClip clip = Resources.Load("LevelRes/Sounds/Audios/" + Name) as AudioClip;

            Glb<CommonCode.SndMgr>.Inst.playSnd(clip, -1f, 0.6f);
        }
    }

    public void PlayAudio(string Name, string tag)
    {
        if (M_GameData.getIsAudioOpen())
        {
            // Each pair is an ArrayList holding the tag at index 0 and the source GameObject at
            // index 1, which is the layout StopTagAudio casts back from.
            ArrayList arrayList = new ArrayList();
            GameObject m_source = new GameObject();
            m_source.transform.parent = transform;
            AudioClip clip = Resources.Load("LevelRes/Sounds/Audios/" + Name) as AudioClip;
            AudioSource source = m_source.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = true;
            source.Play();
            arrayList.Add(tag);
            arrayList.Add(m_source);
            m_tagAudios.Add(arrayList);
        }
    }

    public void StopTagAudio(string tag)
    {
        for (int i = 0; i < m_tagAudios.Count; i++)
        {
            // Only the earliest pair with a matching tag is destroyed per call, and the break ends
            // the loop right after RemoveAt has shifted the later entries down.
            if (tag == (string)((ArrayList)m_tagAudios[i])[0])
            {
                Destroy((GameObject)((ArrayList)m_tagAudios[i])[1]);
                m_tagAudios.RemoveAt(i);
                break;
            }
        }

    }
}
