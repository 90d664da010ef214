// Stand-in for the Curvy spline asset: a spline is the line through its child transforms, in order.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        /// <summary>The length of the line through the control points, in the spline's own space.</summary>
        public float Length
        {
            get
            {
                float length = 0;
                for (int i = 1; i < transform.childCount; i++) length += (transform.GetChild(i).localPosition - transform.GetChild(i - 1).localPosition).magnitude;
                return length;
            }
        }

        /// <summary>How far along the length, from 0 to 1, the point nearest to localPoint lies.</summary>
        public float GetNearestPointTF(Vector3 localPoint)
        {
            float best = float.MaxValue, bestAt = 0, along = 0;
            for (int i = 1; i < transform.childCount; i++)
            {
                Vector3 a = transform.GetChild(i - 1).localPosition, ab = transform.GetChild(i).localPosition - a;
                float seg = ab.magnitude;
                float t = seg > 0 ? Mathf.Clamp01(Vector3.Dot(localPoint - a, ab) / (seg * seg)) : 0;
                float d = (a + ab * t - localPoint).sqrMagnitude;
                if (d < best) { best = d; bestAt = along + t * seg; }
                along += seg;
            }
            return along > 0 ? bestAt / along : 0;
        }
    }
}

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class InputSplinePath : MonoBehaviour { public CurvySpline Spline; }
}
