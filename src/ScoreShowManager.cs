/*
 * Pooled score popup. It plays the UI_Score animation and returns itself to the pool 1.5 seconds
 * later, while setScore sets the number and its color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreShowManager : MonoBehaviour {
    [SerializeField]
    Text Text_Score;

    [SerializeField]
    Animation m_animation;
    // Use this for initialization
    void Start ()
    {
        // Start runs once per instance, so a respawned popup replays only if ShowScore is called
        // again.
        ShowScore();
    }

    /// <summary>
    /// Leaving out baseColor gives default(Color), whose alpha is 0.
    /// </summary>
    public void setScore(int Count, Color baseColor = default(Color))
    {
        Text_Score.color = baseColor;
        Text_Score.text = Count.ToString();
    }

    public void ShowScore()
    {
        m_animation.Play("UI_Score");
        Common_Expand.delayCall(this, () => {
            PoolMaster.GetInstance().DespawnItem(transform);
        }, 1.5f);
    }
}
