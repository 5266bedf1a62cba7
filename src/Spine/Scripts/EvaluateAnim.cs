/*
 * Plays one Spine animation on an effect object, then on completion chains a looping animation,
 * swaps to a static star image, or destroys the object. The set methods only pick the animation
 * name, and both Start and startAnimaiton hook state_End to the Complete event.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class EvaluateAnim : MonoBehaviour {

	SkeletonAnimation m_aniamtion;
	
	void Start () {
		m_aniamtion = this.GetComponent<SkeletonAnimation>();
        m_aniamtion.state.Complete += state_End;


        //换肤
        if (M_Functions.m_GameLanguage == LanguageIndex.Chinese)
        {
            if (gameObject.name.StartsWith("Evaluate "))
            {
                m_aniamtion.skeleton.SetSkin("ZW");
                m_aniamtion.skeleton.SetSlotsToSetupPose();

            }
        }

    }

	public void setEvaluate(int n)
	{
		string animaition = "_dang";
		// n = 2 gives "2_dang".
		animaition = n+animaition;

		    startAnimaiton (animaition);
	}

    public void setShiningStar()
    {
        string animaition = "UI_xingxing";
        startAnimaiton(animaition);
    }

    public void setVictoryStar()
    {
        string animaition = "shengli_tanchuang_ruchang";
        startAnimaiton(animaition);
    }

	void startAnimaiton(string Name)
	{
		m_aniamtion = this.GetComponent<SkeletonAnimation> ();
        
        m_aniamtion.state.SetAnimation (1,Name, false);
        m_aniamtion.state.Complete += state_End;
	}
	

	void state_End(TrackEntry trackEntry)
	{
        // The track entry's text is compared as the animation name.
        string m_Name = trackEntry.ToString();

        if (m_Name.Equals("shengli_tanchuang_ruchang")) //播放进场后，播放循环
        {
			this.GetComponent<SkeletonAnimation> ().state.SetAnimation (2, "shengli_tanchuang_xunhuan", true);
			// Sets the speed of the whole animation state, not just the loop, to a random value
			// between 0.95 and 1.05.
			this.GetComponent<SkeletonAnimation> ().state.TimeScale = Random.Range (0.95f,1.05f);
        }
        else if(m_Name.Equals(M_Functions.Star_Shining_in_map)) //播放星出消失后在map显示静止星
        {

            GetComponent<MeshRenderer>().enabled = false;
            transform.Find("StarImg").gameObject.SetActive(true);

        }
        else if (!m_Name.Equals("shengli_tanchuang_xunhuan"))
        {

			// The loop is excluded because a looping animation raises Complete every cycle; any
			// other finished animation, such as "2_dang", removes the object.
			Destroy (this.gameObject);
        }


	}
}
