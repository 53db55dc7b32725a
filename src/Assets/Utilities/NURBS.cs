/*
 * Evaluates points on a B-spline from a list of control points and an order. Initialize builds a
 * clamped knot vector. GetPointOnCurve asks KnotIndex for the span holding the time, then blends
 * Order neighbouring control points through repeated linear interpolation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Assets.Utilities
{
    //NURS Non-Uniform Rational B Splines
    public class NURBS
    {
        public List<float> Knots { get; private set; }

        public int Order { get; private set; }

        public List<Vector3> ControlPoints { get; private set; }

        /// <summary>
        /// The result is order zeros, evenly spaced interior knots below 1, then order ones. For
        /// example, order 3 with 6 points gives a step of 1/4 and the knots
        /// 0,0,0,0.25,0.5,0.75,1,1,1, which is the count+order knots that KnotIndex expects.
        /// </summary>
        public static List<float> GenerateStandardKnotSequence(int order, int controlPointCount)
        {
            var returnList = new List<float>();
            float intervals = 1.0f / (controlPointCount - order + 1);
            // With order-1 points the step is infinite, and with fewer points it becomes 1; either
            // way no interior knots are added.
            if (intervals <= 0)
            {
                intervals = 1f;
            }

            for (int i = 0; i < order; i++)
            {
                returnList.Add(0f);
            }

            float val = intervals;
            while (val < 1)
            {
                returnList.Add(val);
                val += intervals;
            }

            for (int i = 0; i < order; i++)
            {
                returnList.Add(1f);
            }
            return returnList;
        }

        /// <summary>
        /// The caller's list reference is kept, and the knots are built only here.
        /// </summary>
        public void Initialize(List<Vector3> controlPoints, int order = 3)
        {
            ControlPoints = controlPoints;
            Order = order;
            Knots = GenerateStandardKnotSequence(Order, controlPoints.Count);
        }

        public Vector3 GetPointOnCurve(float time)
        {
            if (ControlPoints.Count == 0)
            {
                Debug.Log("Need control points to generate a point on a curve");
                return Vector3.zero;
            }

            if (Order < 1)
            {
                Debug.Log("The order of the curve must be > 0");
                return Vector3.zero;
            }

            // No span matches a time below 0 or at 1 or above, because the span test is strict;
            // the last point is returned instead.
            int k = KnotIndex(time);
            if (k < 0)
            {
                return ControlPoints.Last();
            }

            if (Order >= ControlPoints.Count)
            {
                return ControlPoints[0];
            }

            // q holds ControlPoints[k] down to ControlPoints[k-Order+1]. Example with order 3, six
            // points and time 0.3: k=3 and q=P3,P2,P1. The first pass gives 0.1P3+0.9P2 and
            // 0.6P2+0.4P1, and the second pass blends these two with alpha 0.2.
            var q = new List<Vector3>(Order);

            for (int i = 0; i < Order; i++)
            {
                q.Add(ControlPoints[k - i]);
            }

            for (int i = Order; i > 1; i--)
            {
                int j = k;
                for (int l = 0; l < (i - 1); l++)
                {
                    float denum = Knots[j + i - 1] - Knots[j];
                    float alpha = (time - Knots[j]) / denum;

                    q[l] = alpha * q[l] + (1 - alpha) * q[l + 1];
                    j--;
                }
            }
            return q[0];
        }

        /// <summary>
        /// Returns the i where Knots[i] &lt;= time &lt; Knots[i+1], or -1 when there are fewer than
        /// count+order knots or no span matches.
        /// </summary>
        private int KnotIndex(float time)
        {
            int pcount = ControlPoints.Count + Order;
            if (pcount > Knots.Count())
            {
                Debug.Log("t out range");
                return -1;
            }

            for (int i = 0; i < (pcount - 1); i++)
            {
                if (time >= Knots[i] && time < Knots[i + 1])
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
