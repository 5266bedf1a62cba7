// Stand-in for the Spine runtime (namespace Spine): skeleton data, skeleton, bones, skins, and the AnimationState that
// plays named animations on tracks. With no art, every animation name exists and lasts a fixed length (StandInArt).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    // Not in Spine: what the missing art would say. Each animation lasts DefaultDuration unless Define gives it a
    // length (cleared by Engine.Reset); DefineEvent keys a named event at a time in an animation of one skeleton's
    // data, as Spine's events belong to it.
    public static class StandInArt
    {
        public static float DefaultDuration = 1f;
        static readonly Dictionary<string, float> durations = new Dictionary<string, float>();

        static StandInArt()
        {
            Engine.Resetting += Clear;
        }

        public static void Define(string animationName, float duration)
        {
            durations[animationName] = duration;
        }

        public static void DefineEvent(Spine.Unity.SkeletonDataAsset skeleton, string animationName, float time, string eventName)
        {
            List<KeyValuePair<float, string>> keys = skeleton.GetSkeletonData(true).FindAnimation(animationName).events;
            KeyValuePair<float, string> key = new KeyValuePair<float, string>(time, eventName);
            if (keys.Contains(key))
            {
                return;   // the art holds each event once, however often a scene is built
            }
            keys.Add(key);
            keys.Sort((x, y) => x.Key.CompareTo(y.Key));
        }

        public static void Clear()
        {
            DefaultDuration = 1f;
            durations.Clear();
        }

        internal static Animation Make(string name)
        {
            float d;
            return new Animation(name, durations.TryGetValue(name, out d) ? d : DefaultDuration);
        }
    }

    public class Animation
    {
        internal readonly string name;
        public float duration;
        internal readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public string Name
        {
            get { return name; }
        }

        public override string ToString()
        {
            return name;
        }
    }

    // An event keyed in an animation; ToString is its name, as in Spine.
    public class Event
    {
        readonly string name;
        readonly float time;

        public Event(float time, string name)
        {
            this.time = time;
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class Skin
    {
        readonly string name;

        public Skin(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class SkeletonData
    {
        readonly List<Animation> animations = new List<Animation>();
        readonly List<Skin> skins = new List<Skin>();

        // With no art the data holds the animations asked for so far.
        public List<Animation> Animations
        {
            get { return animations; }
        }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName", "animationName cannot be null.");
            }
            foreach (Animation a in animations)
            {
                if (a.name == animationName)
                {
                    return a;
                }
            }
            // A name the data lacks gets a new animation here. Spine's FindAnimation returns null
            // instead, and its SetAnimation and AddAnimation by name then throw an
            // ArgumentException.
            Animation made = StandInArt.Make(animationName);
            animations.Add(made);
            return made;
        }

        public Skin FindSkin(string skinName)
        {
            if (skinName == null)
            {
                throw new ArgumentNullException("skinName", "skinName cannot be null.");
            }
            foreach (Skin s in skins)
            {
                if (s.Name == skinName)
                {
                    return s;
                }
            }
            // An unknown name makes a new, empty skin here. Spine's FindSkin returns null, so
            // Spine's SetSkin by name throws for a skin the data lacks.
            Skin made = new Skin(skinName);
            skins.Add(made);
            return made;
        }
    }

    /// <summary>
    /// Holds no mix durations. Spine's AnimationStateData also has DefaultMix and per-pair mixes
    /// that cross-fade one animation into the next, but here a replaced entry simply ends.
    /// </summary>
    public class AnimationStateData
    {
        public SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null)
            {
                throw new ArgumentNullException("skeletonData", "skeletonData cannot be null.");
            }
            this.skeletonData = skeletonData;
        }
    }

    public class Bone
    {
        readonly string name;

        public Bone(string name)
        {
            this.name = name;
        }

        // With no art every bone sits at the skeleton's origin.
        public Vector3 GetWorldPosition(Transform parentTransform)
        {
            return parentTransform.position;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class Skeleton
    {
        readonly SkeletonData data;
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();
        Skin skin;
        public float r = 1f, g = 1f, b = 1f, a = 1f;

        public Skeleton(SkeletonData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data", "data cannot be null.");
            }
            this.data = data;
        }

        public SkeletonData Data
        {
            get { return data; }
        }

        public void SetSkin(string skinName)
        {
            SetSkin(data.FindSkin(skinName));
        }

        /// <summary>
        /// Only keeps the skin. Spine's SetSkin also puts the new skin's attachments on the
        /// skeleton's slots.
        /// </summary>
        public void SetSkin(Skin newSkin)
        {
            skin = newSkin;
        }

        // No slots without art: nothing to put back.
        public void SetSlotsToSetupPose()
        {
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName", "boneName cannot be null.");
            }
            Bone bone;
            if (!bones.TryGetValue(boneName, out bone))
            {
                // An unknown name makes a new bone here, cached by name. Spine's FindBone returns
                // null for a bone the skeleton lacks.
                bone = new Bone(boneName);
                bones[boneName] = bone;
            }
            return bone;
        }
    }

    /// <summary>
    /// Here loop and trackIndex are plain fields, and delay, trackTime and timeScale have no public
    /// member, so an entry's speed cannot be changed from outside. Spine's TrackEntry exposes these
    /// as properties (TimeScale, Delay, TrackTime and others) and also has Interrupt and Dispose
    /// events, which this one lacks.
    /// </summary>
    public class TrackEntry
    {
        internal Animation animation;
        internal TrackEntry next;
        public int trackIndex;
        public bool loop;
        internal float delay, trackTime, timeScale = 1f;
        internal bool completed;

        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        public Animation Animation
        {
            get { return animation; }
        }

        internal void OnStart()
        {
            if (Start != null)
            {
                Start(this);
            }
        }

        internal void OnEnd()
        {
            if (End != null)
            {
                End(this);
            }
        }

        internal void OnComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }

        internal void OnEvent(Spine.Event e)
        {
            if (Event != null)
            {
                Event(this, e);
            }
        }

        public override string ToString()
        {
            return animation == null ? "<none>" : animation.name;
        }
    }

    // Plays animations on tracks. Start fires when an entry becomes current, Event at its keys, Complete each time its
    // length passes (once for a non-looping entry), End when it is replaced, cleared, or its queued successor starts.
    // Listeners run in order from a queue, the entry's own first, so a listener may set animations safely.
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        const float Epsilon = 1e-4f;

        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<Action> queue = new List<Action>();
        bool draining;
        float timeScale = 1f;

        public AnimationState(AnimationStateData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data", "data cannot be null.");
            }
            this.data = data;
        }

        public AnimationStateData Data
        {
            get { return data; }
        }

        public float TimeScale
        {
            get { return timeScale; }
            set { timeScale = value; }
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>
        /// With no mixing, the replaced entry's End is queued at once, ahead of the new entry's
        /// Start. Spine also queues an Interrupt for the replaced entry first.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.skeletonData.FindAnimation(animationName);
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
            {
                current.next = null;
                QueueEnd(current);
            }
            SetTrack(trackIndex, entry);
            QueueStart(entry);
            Drain();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Animation animation = data.skeletonData.FindAnimation(animationName);
            TrackEntry entry = NewEntry(trackIndex, animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.delay = delay;
                SetTrack(trackIndex, entry);
                QueueStart(entry);
                Drain();
                return entry;
            }
            while (last.next != null)
            {
                last = last.next;
            }
            last.next = entry;
            if (delay <= 0f)
            {
                // After the previous entry: at the end of its current loop, or of its whole length.
                float duration = last.animation.duration;
                if (duration > 0f)
                {
                    delay += last.loop ? duration * (1 + (int)(last.trackTime / duration)) : Math.Max(duration, last.trackTime);
                }
                else
                {
                    delay = last.trackTime;
                }
            }
            entry.delay = delay;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
            {
                return;
            }
            tracks[trackIndex] = null;
            current.next = null;
            QueueEnd(current);
            Drain();
        }

        public void ClearTracks()
        {
            bool wasDraining = draining;
            draining = true;
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
            draining = wasDraining;
            Drain();
        }

        // Advances every track by delta seconds (times TimeScale) and raises the events that fall due.
        public void Update(float delta)
        {
            delta *= timeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }
                float d = delta * current.timeScale;
                if (current.delay > 0f)
                {
                    current.delay -= d;
                    if (current.delay > 0f)
                    {
                        continue;
                    }
                    d = -current.delay;
                    current.delay = 0f;
                }
                Advance(i, current, d);
            }
            Drain();
        }

        void Advance(int trackIndex, TrackEntry entry, float d)
        {
            if (d <= 0f)
            {
                return;
            }
            float from = entry.trackTime;
            float to = from + d;
            TrackEntry next = entry.next;
            if (next == null || to < next.delay - Epsilon)
            {
                QueueTimeline(entry, from, to);
                entry.trackTime = to;
                return;
            }
            // The queued entry starts: this one runs up to that moment and ends.
            float cut = Math.Max(next.delay, from);
            QueueTimeline(entry, from, cut);
            entry.trackTime = cut;
            entry.next = null;
            QueueEnd(entry);
            next.delay = 0f;
            SetTrack(trackIndex, next);
            QueueStart(next);
            float rest = to - cut;
            Advance(trackIndex, next, entry.timeScale != 0f ? rest / entry.timeScale * next.timeScale : 0f);
        }

        // Queues the Event keys and the Complete that fall in (from, to] of the entry's time, in time order.
        void QueueTimeline(TrackEntry entry, float from, float to)
        {
            float duration = entry.animation.duration;
            if (duration <= 0f)
            {
                if (entry.loop || !entry.completed)
                {
                    entry.completed = true;
                    QueueComplete(entry);
                }
                return;
            }
            List<KeyValuePair<float, string>> keys = entry.animation.events;
            int firstLoop = (int)(from / duration);
            int lastLoop = entry.loop ? (int)((to + Epsilon) / duration) : 0;
            bool complete = false;
            for (int k = firstLoop; k <= lastLoop; k++)
            {
                float start = k * duration;
                foreach (KeyValuePair<float, string> key in keys)
                {
                    float at = Math.Max(0f, start + key.Key - Epsilon); // a key falls due with the frame that reaches it
                    if (at >= from && at < to && key.Key <= duration)
                    {
                        QueueEvent(entry, new Spine.Event(key.Key, key.Value));
                    }
                }
                float end = start + duration;
                if (!complete && from < end - Epsilon && to >= end - Epsilon)
                {
                    complete = true;
                    entry.completed = true;
                    QueueComplete(entry);
                }
            }
        }

        TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackEntry entry = new TrackEntry();
            entry.trackIndex = trackIndex;
            entry.animation = animation;
            entry.loop = loop;
            return entry;
        }

        void SetTrack(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            tracks[trackIndex] = entry;
        }

        void QueueStart(TrackEntry entry)
        {
            queue.Add(() =>
            {
                entry.OnStart();
                if (Start != null)
                {
                    Start(entry);
                }
            });
        }

        void QueueEnd(TrackEntry entry)
        {
            queue.Add(() =>
            {
                entry.OnEnd();
                if (End != null)
                {
                    End(entry);
                }
            });
        }

        void QueueComplete(TrackEntry entry)
        {
            queue.Add(() =>
            {
                entry.OnComplete();
                if (Complete != null)
                {
                    Complete(entry);
                }
            });
        }

        void QueueEvent(TrackEntry entry, Spine.Event e)
        {
            queue.Add(() =>
            {
                entry.OnEvent(e);
                if (Event != null)
                {
                    Event(entry, e);
                }
            });
        }

        // Listeners that set or clear animations add to the queue; the loop here runs those too, in order.
        void Drain()
        {
            if (draining)
            {
                return;
            }
            draining = true;
            try
            {
                for (int i = 0; i < queue.Count; i++)
                {
                    queue[i]();
                }
            }
            finally
            {
                queue.Clear();
                draining = false;
            }
        }
    }
}
