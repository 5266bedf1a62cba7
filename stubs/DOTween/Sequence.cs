// Stand-in for DOTween's DG.Tweening.Sequence: a timeline that owns its tweens and callbacks and plays them in order.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            internal float start;
            internal float end;
            internal Tween tween;
            internal TweenCallback callback;
            internal int order;
        }

        readonly List<Item> _items = new List<Item>();
        float _lastInsert;
        float _pos = -1f;   // timeline position; -1 = before its start
        int _order;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        static float Length(Tween t)
        {
            return t.delay + (t.loops < 0 ? t.duration : t.duration * t.loops);
        }

        bool CanNest(Tween t)
        {
            if (t == null || !t.active || t.IsNested || ReferenceEquals(t, this))
            {
                return false;
            }
            for (Sequence s = sequenceParent; s != null; s = s.sequenceParent)
            {
                if (ReferenceEquals(s, t))
                {
                    return false;
                }
            }
            return true;
        }

        internal void InsertTween(float at, Tween t)
        {
            if (!CanNest(t))
            {
                return;
            }
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            TweenManager.Remove(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            float len = Length(t);
            _items.Add(new Item { start = at, end = at + len, tween = t, order = _order++ });
            _lastInsert = at;
            if (at + len > duration)
            {
                duration = at + len;
            }
        }

        internal override void ApplyLoopPosition(float pos, UpdateMode mode)
        {
            float p = IsYoyoBackwardLoop ? duration - pos : pos;
            if (easeType != Ease.Linear && duration > 0f)
            {
                p = EaseAt(p) * duration;
            }
            MoveTo(p, mode);
        }

        void MoveTo(float newPos, UpdateMode mode)
        {
            float prev = _pos;
            List<Item> list = new List<Item>(_items);
            if (newPos >= prev)
            {
                list.Sort((a, b) =>
                {
                    int c = ForwardKey(a, newPos).CompareTo(ForwardKey(b, newPos));
                    return c != 0 ? c : a.order.CompareTo(b.order);
                });
                foreach (Item item in list)
                {
                    if (!active)
                    {
                        return;
                    }
                    if (item.callback != null)
                    {
                        if (mode == UpdateMode.Update && item.start > prev && item.start <= newPos)
                        {
                            Fire(item.callback);
                        }
                    }
                    else if (newPos >= item.start && (prev < item.end || !item.tween.isComplete))
                    {
                        item.tween.DriveTo(Math.Min(newPos, item.end) - item.start, mode);
                    }
                }
            }
            else
            {
                list.Sort((a, b) =>
                {
                    int c = BackwardKey(b, newPos).CompareTo(BackwardKey(a, newPos));
                    return c != 0 ? c : b.order.CompareTo(a.order);
                });
                foreach (Item item in list)
                {
                    if (!active)
                    {
                        return;
                    }
                    if (item.callback != null)
                    {
                        if (mode == UpdateMode.Update && item.start >= newPos && item.start < prev)
                        {
                            Fire(item.callback);
                        }
                    }
                    else if (prev > item.start && newPos < item.end)
                    {
                        item.tween.DriveTo(newPos - item.start, UpdateMode.Quiet);
                    }
                }
            }
            if (active)
            {
                _pos = newPos;
            }
        }

        static float ForwardKey(Item item, float newPos)
        {
            return item.callback != null ? item.start : Math.Min(item.end, newPos);
        }

        static float BackwardKey(Item item, float newPos)
        {
            return item.callback != null ? item.start : Math.Max(item.start, newPos);
        }

        internal override void BeginLoop()
        {
            if (loopType != LoopType.Yoyo)
            {
                RewindChildren();
                _pos = -1f;
            }
        }

        internal override void RewindQuietly()
        {
            completedLoops = 0;
            elapsed = 0f;
            position = 0f;
            isComplete = false;
            RewindChildren();
            _pos = -1f;
        }

        void RewindChildren()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                Tween t = _items[i].tween;
                if (t != null && t.startupDone)
                {
                    t.RewindQuietly();
                }
            }
        }

        internal override void KillNested()
        {
            foreach (Item item in _items)
            {
                if (item.tween != null)
                {
                    item.tween.DoKill(false);
                }
            }
        }
    }
}
