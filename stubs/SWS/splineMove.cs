// Stand-in for Simple Waypoint System (Rebound Games, namespace SWS, DOTween edition): PathManager (a path's
// waypoint transforms) and splineMove, which moves its transform along the path with a DOTween Tweener. Not SWS's
// code.
using System;
using DG.Tweening;
using TweenStandIns;
using UnityEngine;

namespace SWS
{
    /// <summary>A path: the waypoints, in order.</summary>
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }

    /// <summary>
    /// Moves its transform (world position) along pathContainer's waypoints. StartMove makes `tween`, which runs on
    /// DOTween's frames: with timeValue speed its duration is the path length / speed, with time it is `speed`
    /// seconds. The position on the path follows the ease at constant speed along the curve. loopType none stops at
    /// the last waypoint and keeps the tween (its fullPosition can still be set); loop restarts, pingPong goes back
    /// and forth. GoToWaypoint puts the tween at a waypoint and plays; Pause(0) pauses until played again,
    /// Pause(seconds) for that long.
    /// </summary>
    public class splineMove : MonoBehaviour
    {
        public enum TimeValue
        {
            time,
            speed,
        }

        public enum LoopType
        {
            none,
            loop,
            pingPong,
        }

        public PathManager pathContainer;
        public bool onStart;
        public TimeValue timeValue = TimeValue.speed;
        public float speed = 5f;
        public Ease easeType = Ease.Linear;
        public LoopType loopType = LoopType.none;
        public PathType pathType = PathType.CatmullRom;

        /// <summary>The waypoint positions read by StartMove.</summary>
        [NonSerialized]
        public Vector3[] waypoints;

        /// <summary>The running path tween, null before StartMove.</summary>
        [NonSerialized]
        public Tweener tween;

        // The path sampled as a polyline, its cumulative lengths, and the waypoints' fractions of the length.
        Vector3[] samples;
        float[] lengths;
        float[] waypointFractions;
        float pauseTimer;

        const int SamplesPerSegment = 16;

        void Start()
        {
            if (onStart) StartMove();
        }

        void Update()
        {
            if (pauseTimer > 0f)
            {
                pauseTimer -= Time.deltaTime;
                if (pauseTimer <= 0f && tween != null) tween.core.paused = false;
            }
        }

        void OnDestroy()
        {
            if (tween != null) tween.core.killed = true;
        }

        /// <summary>Reads the waypoints and starts the path tween from the first one.</summary>
        public void StartMove()
        {
            if (pathContainer == null || pathContainer.waypoints == null || pathContainer.waypoints.Length == 0)
            {
                Debug.LogWarning(name + " has no path! Please set Path Container.");
                return;
            }
            waypoints = new Vector3[pathContainer.waypoints.Length];
            for (int i = 0; i < waypoints.Length; i++) waypoints[i] = pathContainer.waypoints[i].position;
            BuildPath();

            if (tween != null) tween.core.killed = true;
            pauseTimer = 0f;
            float length = lengths[lengths.Length - 1];
            float duration = timeValue == TimeValue.time ? speed : (speed > 0f ? length / speed : 0f);
            Transform tr = transform;
            tween = new Tweener(tr, duration, null, f => { tr.position = PointAt(f); });
            tween.autoKill = false;
            tween.SetEase(easeType);
            tween.core.loops = loopType == LoopType.none ? 1 : -1;
            tween.core.yoyo = loopType == LoopType.pingPong;
            DOTween.Add(tween);
        }

        /// <summary>Puts the tween at the waypoint and plays on from there.</summary>
        public void GoToWaypoint(int index)
        {
            if (tween == null) return;
            PlaceAt(index);
            pauseTimer = 0f;
            tween.core.paused = false;
        }

        /// <summary>Pauses the movement; for `seconds` when above 0, else until played again.</summary>
        public void Pause(float seconds = 0f)
        {
            if (tween != null) tween.core.paused = true;
            pauseTimer = seconds > 0f ? seconds : 0f;
        }

        /// <summary>Puts the pony at the waypoint (and the tween there, if any), playing or paused as it was.</summary>
        public void ChangePositionToPoint(int index)
        {
            if (tween != null)
            {
                PlaceAt(index);
                return;
            }
            if (pathContainer == null || pathContainer.waypoints == null || pathContainer.waypoints.Length == 0) return;
            index = Mathf.Clamp(index, 0, pathContainer.waypoints.Length - 1);
            transform.position = pathContainer.waypoints[index].position;
        }

        void PlaceAt(int index)
        {
            index = Mathf.Clamp(index, 0, waypointFractions.Length - 1);
            tween.core.Goto(waypointFractions[index] * tween.core.duration, false);
        }

        void BuildPath()
        {
            int n = waypoints.Length;
            int per = pathType == PathType.CatmullRom ? SamplesPerSegment : 1;
            int count = (n - 1) * per + 1;
            samples = new Vector3[count];
            for (int seg = 0; seg < n - 1; seg++)
            {
                Vector3 p0 = waypoints[Math.Max(seg - 1, 0)];
                Vector3 p1 = waypoints[seg];
                Vector3 p2 = waypoints[seg + 1];
                Vector3 p3 = waypoints[Math.Min(seg + 2, n - 1)];
                for (int k = 0; k < per; k++)
                {
                    float t = (float)k / per;
                    samples[seg * per + k] = per == 1 ? p1 : CatmullRom(p0, p1, p2, p3, t);
                }
            }
            samples[count - 1] = waypoints[n - 1];

            lengths = new float[count];
            for (int i = 1; i < count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
            float total = lengths[count - 1];
            waypointFractions = new float[n];
            for (int i = 0; i < n; i++) waypointFractions[i] = total > 0f ? lengths[i * per] / total : 0f;
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>The point at a fraction (0..1) of the path's length.</summary>
        Vector3 PointAt(float fraction)
        {
            int count = samples.Length;
            if (count == 1) return samples[0];
            float total = lengths[count - 1];
            float d = Mathf.Clamp(fraction, 0f, 1f) * total;
            int i = 1;
            while (i < count - 1 && lengths[i] < d) i++;
            float segLength = lengths[i] - lengths[i - 1];
            float t = segLength > 0f ? (d - lengths[i - 1]) / segLength : 0f;
            return TweenValues.L(samples[i - 1], samples[i], t);
        }
    }
}
