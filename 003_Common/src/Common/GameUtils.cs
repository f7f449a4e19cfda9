/*
 * Finds where a ray hits a mesh given as consecutive vertex triples. For each triple it intersects
 * the ray with the triangle's plane, then uses MathUtils.PointInTriangle to check that the hit
 * lies inside the triangle.
 */
using Microsoft.Xna.Framework;

namespace Common
{
    public class GameUtils
    {
        public Vector3 GetMeanNormalVector(Vector3[] vertices, Ray ray, BoundingSphere sphere)
        {
            Vector3 result = Vector3.Zero;
            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 v = vertices[i];
            }
            return result;
        }

		public static bool GetCrossPoint(Vector3[] vertices, Ray ray, out Vector3 crossPoint)
		{
			// Vertices past the last full triple are ignored. The first triangle in array order
			// that the ray hits wins, not the nearest one along the ray.
			for (int i = 0; i < vertices.Length / 3; i++)
			{
				Vector3 vertex1 = vertices[i * 3];
				Vector3 vertex2 = vertices[i * 3 + 1];
				Vector3 vertex3 = vertices[i * 3 + 2];
				Plane plane = new Plane(vertex1, vertex2, vertex3);
				float? t = ray.Intersects(plane);
				if (t != null)
				{
					// t is the ray parameter, so the plane hit is Position + Direction * t.
					Vector3 planeCrossPoint = ray.Position + ray.Direction * (float)t;
					if (MathUtils.PointInTriangle(vertex1, vertex2, vertex3, planeCrossPoint))
					{
						crossPoint = planeCrossPoint;
						return true;
					}
				}
			}
			// On a miss the out parameter is still assigned, as zero, before returning false.
			crossPoint = Vector3.Zero;
			return false;
		}

		public void DrawPoint(Vector3 point)
		{
			
		}
    }
}
