// Stand-in for spine-unity (namespace Spine.Unity): SkeletonDataAsset, SkeletonRenderer and SkeletonAnimation as
// components. SkeletonAnimation advances its AnimationState in Update by Time.deltaTime * timeScale. With no art a
// component without a data asset gets blank skeleton data, so its animations still play (see Spine.StandInArt).
using System;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;
        AnimationStateData stateData;

        /// <summary>
        /// Ignores quiet and always hands out empty skeleton data, whereas spine-unity reads the
        /// asset's skeleton file and atlases at this point.
        /// </summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData == null)
            {
                skeletonData = new SkeletonData();
            }
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            if (stateData == null)
            {
                stateData = new AnimationStateData(GetSkeletonData(true));
            }
            return stateData;
        }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] public bool valid;
        Skeleton m_Skeleton;
        int m_InitializedFor; // the instance that built the skeleton: a clone copies the fields but builds its own

        public Skeleton skeleton
        {
            get
            {
                EnsureInitialized();
                return m_Skeleton;
            }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        protected bool IsInitialized
        {
            get { return valid && m_InitializedFor == GetInstanceID(); }
        }

        protected void EnsureInitialized()
        {
            if (!IsInitialized)
            {
                Initialize(true);
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        public virtual void ClearState()
        {
            if (m_Skeleton != null)
            {
                m_Skeleton.SetSlotsToSetupPose();
            }
        }

        public virtual void Initialize(bool overwrite)
        {
            if (IsInitialized && !overwrite)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
            m_Skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
            {
                m_Skeleton.SetSkin(initialSkinName);
            }
            valid = true;
            m_InitializedFor = GetInstanceID();
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] string _animationName;
        public bool loop;
        public float timeScale = 1f;
        Spine.AnimationState m_State;

        public Spine.AnimationState state
        {
            get
            {
                EnsureInitialized();
                return m_State;
            }
        }

        // The animation on track 0; setting it plays that animation with the current `loop`, an empty name clears it.
        public string AnimationName
        {
            get
            {
                if (!IsInitialized)
                {
                    return _animationName;
                }
                TrackEntry entry = m_State.GetCurrent(0);
                return entry == null ? null : entry.Animation.Name;
            }
            set
            {
                _animationName = value;
                if (!IsInitialized)
                {
                    return;
                }
                if (string.IsNullOrEmpty(value))
                {
                    m_State.ClearTrack(0);
                }
                else
                {
                    m_State.SetAnimation(0, value, loop);
                }
            }
        }

        public override void ClearState()
        {
            base.ClearState();
            if (m_State != null)
            {
                m_State.ClearTracks();
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (IsInitialized && !overwrite)
            {
                return;
            }
            base.Initialize(overwrite);
            m_State = new Spine.AnimationState(skeletonDataAsset != null ? skeletonDataAsset.GetAnimationStateData() : new AnimationStateData(Skeleton.Data));
            if (!string.IsNullOrEmpty(_animationName))
            {
                m_State.SetAnimation(0, _animationName, loop);
            }
        }

        public virtual void Update()
        {
            if (!IsInitialized)
            {
                return;
            }
            // Only advances the state; spine-unity then applies the state to the skeleton and
            // updates its world transforms, but nothing here poses the bones or slots.
            m_State.Update(Time.deltaTime * timeScale);
        }
    }
}
