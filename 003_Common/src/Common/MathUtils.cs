/*
 * Static geometry helpers on XNA vectors: the part of a vector perpendicular to another, distance
 * from a line, inclusive point-in-triangle and point-in-rectangle tests, height on a triangle's
 * plane, and the angle between unit vectors.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Common
{
    public class MathUtils
    {
        /// <summary>
        /// Subtracts from arm its projection onto base, leaving the part perpendicular to base. For
        /// example, base (2,0,0) and arm (1,1,0) give dot 1, projection (1,0,0) and result (0,1,0).
        /// </summary>
        public static Vector3 GetTriangleHeightVector(Vector3 @base, Vector3 arm)
        {
            Vector3 baseNormalized = @base;
            baseNormalized.Normalize();

            float dot = Vector3.Dot(baseNormalized, arm);


            @base = baseNormalized * dot;


            return arm - @base;

        }

        /// <summary>
        /// Distance to the infinite line through a and b, not to the segment. For a (0,0,0), b
        /// (2,0,0) and p (5,3,0): dot is 5, the foot is (5,0,0) and the distance is 3.
        /// </summary>
        public static float GetDistanceFromLine(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 diff = b - a;
            Vector3 d = p - a;
            Vector3 diffNorm = diff;
            diffNorm.Normalize();

            float dot = Vector3.Dot(diffNorm, d);
            Vector3 c = a + diffNorm * dot;
            return (c - p).Length();
        }

        /// <summary>
        /// Same-side test. Each line checks that P lies on the same side of one edge (AC, AB, then
        /// BC) as the triangle's third vertex, by comparing cross-product directions. Because of
        /// &gt;= 0, points on an edge or vertex count as inside.
        /// </summary>
        public static bool PointInTriangle(Vector3 A, Vector3 B, Vector3 C, Vector3 P)
        {
            Vector3 v0 = C - A;
            Vector3 v1 = B - A;
            Vector3 v2 = P - A;

            Vector3 AB = A - B;
            Vector3 BC = C - B;

            Vector3 BP = P - B;


            return (
                Vector3.Dot(Vector3.Cross(v0, v1), Vector3.Cross(v0, v2)) >= 0
                && Vector3.Dot(Vector3.Cross(v1, v0), Vector3.Cross(v1, v2)) >= 0
                && Vector3.Dot(Vector3.Cross(BC, AB), Vector3.Cross(BC, BP)) >= 0
            );
        }

        /// <summary>
        /// Bounds are inclusive, and Y grows upward: leftUpper must have the smaller X and the
        /// larger Y.
        /// </summary>
        public static bool PointInAlignedQuad(Vector2 leftUpper, Vector2 rightBottom, Vector2 p)
        {
            return p.X >= leftUpper.X && p.X <= rightBottom.X && p.Y <= leftUpper.Y && p.Y >= rightBottom.Y;
        }

        /// <summary>
        /// Solves the plane equation N·(x,y,z) + D = 0 for y. For a triangle lying in y = 2, the
        /// normal (0,1,0) with D = -2 gives (0 + 0 - 2) / -1 = 2. A vertical plane has no unique y,
        /// so NaN is returned.
        /// </summary>
        public static float GetTriangleInsidePoint(Vector3 a, Vector3 b, Vector3 c, float x, float z)
        {
            var p = new Plane(a, b, c);
            if (p.Normal.Y == 0)
                return float.NaN;

            return (p.Normal.X * x + p.Normal.Z * z + p.D) / -p.Normal.Y;
        }

        /// <summary>
        /// Lifts the 2D points to z = 0 and reuses the 3D same-side test.
        /// </summary>
        public static bool PointInTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
        {
        	return PointInTriangle(new Vector3(a, 0), new Vector3(b, 0), new Vector3(c, 0), new Vector3(p, 0));
        }

	    /// <summary>
	    /// Expects unit vectors and returns radians in 0..π. The dot is clamped to [-1, 1] so that
	    /// rounding just past 1 cannot make Acos return NaN.
	    /// </summary>
	    public static float GetAngle(Vector3 a, Vector3 b)
	    {
            float dot = Vector3.Dot(a, b);
	        dot = Math.Max(Math.Min(dot, 1), -1);
	        return (float)Math.Acos(dot);
	    }

        public static float GetAngle(Vector2 a, Vector2 b)
        {
            float dot = Vector2.Dot(a, b);
            dot = Math.Max(Math.Min(dot, 1), -1);
            return (float)Math.Acos(dot);
        }
    }
}
