/*
 * An obstacle on the battlefield, outlined by its node transforms in order around it. Its type is
 * a bit that units may be allowed to pass (see ObstacleManager.GetIgnoreObstacle). It answers
 * whether a point lies inside, whether a straight move crosses it, and FindPath: the way from one
 * point to another around the outline, on the shorter side, kept a little off the corners.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Soldier.Data
{
    public class ObstaclePolygon : MonoBehaviour
    {
        public const float MARGIN = 15f;

        public Transform[] nodes;
        public int obstacleType = ObstacleManager.OBSTACLE_BLOCK;

        void OnEnable()
        {
            ObstacleManager.Instance.Register(this);
        }

        void OnDisable()
        {
            ObstacleManager.Instance.Unregister(this);
        }

        /// <summary>
        /// The obstacle blocks unless every bit of its type is in the ignore mask. For example, a
        /// fence (2) against a soldier's mask (2) gives 2&amp;2 = 2, so it does not block; against
        /// a tank's mask (0) it gives 0 ≠ 2, so it blocks.
        /// </summary>
        public bool IsBlocking(int _ignoreObstacle)
        {
            return (obstacleType & _ignoreObstacle) != obstacleType;
        }

        /// <summary>
        /// This is the average of the corner positions. It falls back to the object's own position
        /// when there are no nodes, which avoids dividing by zero.
        /// </summary>
        public Vector3 Centre
        {
            get
            {
                Vector3 c = Vector3.zero;
                foreach (Transform n in nodes)
                {
                    c += n.position;
                }
                return nodes.Length > 0 ? c / nodes.Length : transform.position;
            }
        }

        /// <summary>
        /// With no nodes, MinX stays float.MaxValue and MaxX stays float.MinValue.
        /// </summary>
        public float MinX
        {
            get
            {
                float x = float.MaxValue;
                foreach (Transform n in nodes) x = Mathf.Min(x, n.position.x);
                return x;
            }
        }

        public float MaxX
        {
            get
            {
                float x = float.MinValue;
                foreach (Transform n in nodes) x = Mathf.Max(x, n.position.x);
                return x;
            }
        }

        /// <summary>
        /// Even-odd ray test in x/y: it counts the outline edges that a horizontal ray to the right
        /// of the point crosses, and an odd count means inside. The y-straddle check runs first, so
        /// b.y - a.y is never zero in the division.
        /// </summary>
        public bool Contains(Vector3 _point)
        {
            bool inside = false;
            for (int i = 0, j = nodes.Length - 1; i < nodes.Length; j = i++)
            {
                Vector3 a = nodes[i].position;
                Vector3 b = nodes[j].position;
                if ((a.y > _point.y) != (b.y > _point.y)
                    && _point.x < (b.x - a.x) * (_point.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// A move counts as crossing if either end lies inside, or if it properly cuts any edge,
        /// including the closing edge from the last node to the first.
        /// </summary>
        public bool Crosses(Vector3 _from, Vector3 _to)
        {
            if (Contains(_from) || Contains(_to))
            {
                return true;
            }
            for (int i = 0, j = nodes.Length - 1; i < nodes.Length; j = i++)
            {
                if (SegmentsCross(_from, _to, nodes[j].position, nodes[i].position))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Corner i pushed MARGIN away from the centre, at the z of _z.</summary>
        public Vector3 OuterNode(int _i, float _z)
        {
            Vector3 c = Centre;
            Vector3 p = nodes[_i].position;
            Vector3 dir = p - c;
            dir.z = 0f;
            p += dir.normalized * MARGIN;
            p.z = _z;
            return p;
        }

        /// <summary>
        /// The result is start, then the pushed-out corners from the node nearest the start to the
        /// node nearest the end, then end. ObstacleManager.FindPath drops the first and last
        /// entries.
        /// </summary>
        public List<Vector3> FindPath(Vector3 _start, Vector3 _end)
        {
            List<Vector3> path = new List<Vector3>();
            path.Add(_start);
            int n = nodes.Length;
            if (n == 0)
            {
                path.Add(_end);
                return path;
            }

            int entry = NearestNode(_start);
            int exit = NearestNode(_end);

            // Walks both ways round and keeps the shorter.
            List<Vector3> forward = Walk(entry, exit, 1, _start.z);
            List<Vector3> backward = Walk(entry, exit, -1, _start.z);
            List<Vector3> way = Length(_start, forward, _end) <= Length(_start, backward, _end) ? forward : backward;
            path.AddRange(way);
            path.Add(_end);
            return path;
        }

        /// <summary>
        /// Steps round the outline by +1 or -1 and includes both end corners. Adding n keeps the
        /// index non-negative: with n = 4, going back from 0 gives (0 - 1 + 4) % 4 = 3.
        /// </summary>
        List<Vector3> Walk(int _from, int _to, int _step, float _z)
        {
            List<Vector3> way = new List<Vector3>();
            int n = nodes.Length;
            int i = _from;
            way.Add(OuterNode(i, _z));
            while (i != _to)
            {
                i = (i + _step + n) % n;
                way.Add(OuterNode(i, _z));
            }
            return way;
        }

        /// <summary>
        /// Sums the x/y lengths of the legs start → corners → end, so the two walks are compared
        /// over the whole trip.
        /// </summary>
        static float Length(Vector3 _start, List<Vector3> _way, Vector3 _end)
        {
            float len = 0f;
            Vector3 last = _start;
            foreach (Vector3 p in _way)
            {
                len += Dist2D(last, p);
                last = p;
            }
            return len + Dist2D(last, _end);
        }

        static float Dist2D(Vector3 a, Vector3 b)
        {
            // Copying b's z into a makes the distance ignore z.
            a.z = b.z;
            return Vector3.Distance(a, b);
        }

        /// <summary>
        /// Ties keep the lower index, and an empty outline gives 0, which FindPath guards against
        /// by checking n first.
        /// </summary>
        int NearestNode(Vector3 _point)
        {
            int best = 0;
            float bestDis = float.MaxValue;
            for (int i = 0; i < nodes.Length; i++)
            {
                Vector3 d = nodes[i].position - _point;
                d.z = 0f;
                if (d.sqrMagnitude < bestDis)
                {
                    bestDis = d.sqrMagnitude;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// The segments cross only when each one's ends lie strictly on opposite sides of the
        /// other's line. Touching or collinear segments give false.
        /// </summary>
        static bool SegmentsCross(Vector3 p1, Vector3 p2, Vector3 q1, Vector3 q2)
        {
            float d1 = Cross(q1, q2, p1);
            float d2 = Cross(q1, q2, p2);
            float d3 = Cross(p1, p2, q1);
            float d4 = Cross(p1, p2, q2);
            return ((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f))
                && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f));
        }

        /// <summary>
        /// This is the z of (b - a) × (c - a). A positive value means c lies to the left of the
        /// line from a to b, a negative value to the right, and zero means on the line.
        /// </summary>
        static float Cross(Vector3 a, Vector3 b, Vector3 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }
    }
}
