// Stand-in for DOTween's path tweens (DOPath/DOLocalPath, DG.Tweening.Plugins.Core.PathCore.Path): linear or
// Catmull-Rom paths from the current position through the waypoints, at constant speed, with OnWaypointChange and SetLookAt.
using System;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;
        public float length;
        public float[] wpLengths;      // path length at each waypoint

        int[] _sampleSeg;
        float[] _sampleT;
        float[] _sampleLen;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            wps = waypoints != null && waypoints.Length > 0 ? (Vector3[])waypoints.Clone() : new[] { Vector3.zero };
            this.subdivisionsXSegment = type == PathType.Linear ? 1 : Math.Max(1, subdivisionsXSegment);
            int segs = wps.Length - 1;
            int count = segs * this.subdivisionsXSegment + 1;
            _sampleSeg = new int[count];
            _sampleT = new float[count];
            _sampleLen = new float[count];
            wpLengths = new float[wps.Length];
            Vector3 prev = wps[0];
            float len = 0f;
            int k = 1;
            for (int s = 0; s < segs; s++)
            {
                for (int j = 1; j <= this.subdivisionsXSegment; j++)
                {
                    float t = (float)j / this.subdivisionsXSegment;
                    Vector3 p = SegmentPoint(s, t);
                    len += (p - prev).magnitude;
                    prev = p;
                    _sampleSeg[k] = s;
                    _sampleT[k] = t;
                    _sampleLen[k] = len;
                    k++;
                }
                wpLengths[s + 1] = len;
            }
            length = len;
        }

        Vector3 SegmentPoint(int seg, float t)
        {
            Vector3 p1 = wps[seg];
            Vector3 p2 = wps[seg + 1];
            if (type == PathType.Linear)
            {
                return Vector3.LerpUnclamped(p1, p2, t);
            }
            Vector3 p0 = seg > 0 ? wps[seg - 1] : p1 + (p1 - p2);
            Vector3 p3 = seg + 2 < wps.Length ? wps[seg + 2] : p2 + (p2 - p1);
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        // The point at `perc` (0-1) of the path's length.
        public Vector3 GetPoint(float perc, bool convertToConstantPerc = true)
        {
            // This stub ignores convertToConstantPerc: perc is always taken as a share of the
            // path's length. DOTween converts to constant speed only when that flag is true.
            if (perc <= 0f || wps.Length == 1)
            {
                return wps[0];
            }
            if (perc >= 1f || length <= 0f)
            {
                return wps[wps.Length - 1];
            }
            float target = perc * length;
            int lo = 0;
            int hi = _sampleLen.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (_sampleLen[mid] <= target)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            float span = _sampleLen[hi] - _sampleLen[lo];
            float f = span > 0f ? (target - _sampleLen[lo]) / span : 0f;
            int seg = _sampleSeg[hi];
            float t0 = _sampleSeg[lo] == seg && lo > 0 ? _sampleT[lo] : 0f;
            return SegmentPoint(seg, t0 + (_sampleT[hi] - t0) * f);
        }

        // The last waypoint reached at `perc` (0 = the start).
        public int WaypointIndexAt(float perc)
        {
            if (perc >= 1f)
            {
                return wps.Length - 1;
            }
            float target = perc * length;
            int index = 0;
            for (int i = 1; i < wpLengths.Length; i++)
            {
                if (wpLengths[i] <= target + 1e-5f)
                {
                    index = i;
                }
            }
            return index;
        }
    }
}

namespace DG.Tweening
{
    internal sealed class PathTweener : Tweener
    {
        readonly Transform _tr;
        readonly bool _local;
        readonly Vector3[] _wps;
        readonly PathType _pathType;
        readonly PathMode _pathMode;
        readonly int _resolution;
        internal Path path;
        internal bool hasLookAt;
        internal float lookAhead;
        internal Vector3 forwardDirection = Vector3.forward;
        internal Vector3 up = Vector3.up;
        int _wpIndex = -1;
        bool _withCallbacks;

        internal PathTweener(Transform tr, bool local, Vector3[] wps, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            _tr = tr;
            _local = local;
            _wps = wps != null ? (Vector3[])wps.Clone() : new Vector3[0];
            _pathType = pathType;
            _pathMode = pathMode;
            _resolution = resolution;
            this.duration = duration;
            target = tr;
        }

        internal override void Startup()
        {
            if (startupDone)
            {
                return;
            }
            startupDone = true;
            Vector3 start = _local ? _tr.localPosition : _tr.position;
            Vector3[] all = new Vector3[_wps.Length + 1];
            all[0] = start;
            for (int i = 0; i < _wps.Length; i++)
            {
                all[i + 1] = isRelative ? _wps[i] + start : _wps[i];
            }
            path = new Path(_pathType, all, _resolution);
            if (isSpeedBased && duration > 0f)
            {
                duration = path.length / duration;
            }
        }

        internal override void ApplyLoopPosition(float pos, UpdateMode mode)
        {
            _withCallbacks = mode == UpdateMode.Update;
            base.ApplyLoopPosition(pos, mode);
        }

        internal override void BeginLoop()
        {
            if (loopType != LoopType.Yoyo)
            {
                _wpIndex = -1;
            }
        }

        internal override void RewindQuietly()
        {
            _wpIndex = -1;
            base.RewindQuietly();
        }

        internal override void Apply(float eased)
        {
            float perc = eased < 0f ? 0f : (eased > 1f ? 1f : eased);
            Vector3 p = path.GetPoint(perc);
            if (_local)
            {
                _tr.localPosition = p;
            }
            else
            {
                _tr.position = p;
            }
            if (hasLookAt)
            {
                LookAhead(perc, p);
            }
            int index = path.WaypointIndexAt(perc);
            if (index != _wpIndex)
            {
                int from = _wpIndex;
                _wpIndex = index;
                if (_withCallbacks && onWaypointChange != null)
                {
                    if (index > from)
                    {
                        for (int i = from + 1; i <= index && active; i++)
                        {
                            Fire(onWaypointChange, i);
                        }
                    }
                    else
                    {
                        for (int i = from - 1; i >= index && active; i--)
                        {
                            Fire(onWaypointChange, i);
                        }
                    }
                }
            }
        }

        void LookAhead(float perc, Vector3 p)
        {
            Vector3 dir;
            if (perc + lookAhead <= 1f)
            {
                dir = path.GetPoint(perc + lookAhead) - p;
            }
            else
            {
                dir = p - path.GetPoint(Math.Max(0f, perc - lookAhead));
            }
            if (_pathMode == PathMode.TopDown2D || _pathMode == PathMode.Sidescroller2D || (Math.Abs(dir.z) < 1e-5f && Math.Abs(forwardDirection.z) < 1e-5f))
            {
                dir.z = 0f;
            }
            if (dir.sqrMagnitude < 1e-10f)
            {
                return;
            }
            Quaternion rot;
            if (dir.z == 0f && forwardDirection.z == 0f && (forwardDirection.x != 0f || forwardDirection.y != 0f))
            {
                float angle = (float)(Math.Atan2(dir.y, dir.x) - Math.Atan2(forwardDirection.y, forwardDirection.x)) * Mathf.Rad2Deg;
                rot = Quaternion.Euler(0f, 0f, angle);
            }
            else
            {
                rot = Quaternion.LookRotation(dir, up) * Quaternion.Inverse(Quaternion.LookRotation(forwardDirection, up));
            }
            if (_local)
            {
                _tr.localRotation = rot;
            }
            else
            {
                _tr.rotation = rot;
            }
        }
    }
}
