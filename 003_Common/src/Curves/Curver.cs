/*
 * Turns a point sequence into a smooth path made of quadratic pieces. Each three consecutive
 * points give one PolyCurve that runs from the midpoint of the first pair to the midpoint of the
 * second pair, with the middle point as its Bézier control. Neighbouring pieces therefore meet
 * with matching tangents. Each piece records its arc length and cumulative distances, so queries
 * turn a normalized distance 0..1 into a piece and a local parameter found by bisection. ComplyB
 * then stores a 2x2 mix on each piece so its normal and binormal continue the previous piece's end
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Curves
{
	public class Curver:IDisposable
	{
		/// <summary>
		/// Control points; curves are rebuilt or appended from these.
		/// </summary>
		protected List<Vector3> points = new List<Vector3>();
		/// <summary>
		/// Pieces in path order. FullDistance_Start and FullDistance hold each piece's range along
		/// myLength.
		/// </summary>
		protected List<PolyCurve> krzy = new List<PolyCurve>();

		public Vector3[] Points
		{
			// Replaces all points and rebuilds every piece and the total length from scratch.
			set
			{
				points.Clear();
				for (var i = 0; i < value.Length; i++)
				{
					points.Add(value[i]);
				}
				ConvertPointsToCurves();
			}
		}

        /// <summary>
        /// Keeps a window of the last four points and at most two pieces, appending one piece per
        /// new point once three points exist. myLength and the stored distances keep counting every
        /// piece ever added, including removed ones.
        /// </summary>
        public void AddPointAndRemoveIfNeccesery(Vector3 pkt)
        {
            points.Add(pkt);

            if (points.Count()>4)
            {
                points.RemoveAt(0);
            }

            if (points.Count() > 2)
            {
                krzy.Add(new PolyCurve(points[points.Count() - 3], points[points.Count() - 2], points[points.Count() - 1]));
                krzy[krzy.Count() - 1].FullDistance_Start = myLength;
                myLength += krzy[krzy.Count() - 1].CurveLength;
                krzy[krzy.Count() - 1].FullDistance = myLength;
                if (krzy.Count() > 1)
                {
                    // Links the new piece's frame to the previous one before the oldest is
                    // dropped, so the link always has both pieces.
                    ComplyB(krzy.Count() - 1);
                }
                if (krzy.Count() > 2)
                {
                    krzy.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Appends a piece from the last three points without discarding anything, so the path
        /// grows with each point.
        /// </summary>
        public void AddPointAndKeepRest(Vector3 pkt)
        {
            points.Add(pkt);
            if (points.Count() > 2)
            {
                krzy.Add(new PolyCurve(points[points.Count() - 3], points[points.Count() - 2], points[points.Count() - 1]));
                krzy[krzy.Count() - 1].FullDistance_Start = myLength;
                myLength += krzy[krzy.Count() - 1].CurveLength;
                krzy[krzy.Count() - 1].FullDistance = myLength;
                if (krzy.Count() > 1)
                {
                    ComplyB(krzy.Count() - 1);
                }
            }
        }

        protected float myLength;
        
        public float CurveLength
		{
			get
			{
				return (myLength);
			}
		}

		/// <summary>
		/// Returns an all-zero matrix when d is outside 0..1 or no piece exists. Otherwise it
		/// scales d to a distance, finds the first piece whose FullDistance reaches it, and bisects
		/// for t inside that piece.
		/// </summary>
		public Matrix GetCoordSystemAtNormalizedDistance(float d)
		{
			if(d<0 || d>1 || krzy.Count() == 0)
			{
				return new Matrix();
			}
			float distance = d * myLength;
			int index = 0;
			// With pieces of length 2 and 3, d = 0.6 gives distance 3. Piece 0 ends at 2, so index
			// becomes 1, whose local distance is 3 - 2 = 1.
			while (distance > krzy[index].FullDistance && index<krzy.Count())
			{
				index++;
			}
			float val = krzy[index].getTforDistance(distance - krzy[index].FullDistance_Start);
			return krzy[index].getCoordinateSystem(val);
		}

        /// <summary>
        /// Same lookup as GetCoordSystemAtNormalizedDistance; returns the zero vector for
        /// out-of-range d or no pieces.
        /// </summary>
        public Vector3 GetPointAtNormalizedDistance(float d)
        {
            if (d < 0 || d > 1 || krzy.Count() == 0)
            {
                return new Vector3();
            }
            float distance = d * myLength;
            int index = 0;
            while (distance > krzy[index].FullDistance && index < krzy.Count())
            {
                index++;
            }
            float val = krzy[index].getTforDistance(distance - krzy[index].FullDistance_Start);
            return krzy[index].getPointAt(val);
        }
		public Vector3 GetTangentAtNormalizedDistance(float d)
        {
            if (d < 0 || d > 1 || krzy.Count() == 0)
            {
                return new Vector3();
            }
            float distance = d * myLength;
            int index = 0;
            while (distance > krzy[index].FullDistance && index < krzy.Count())
            {
                index++;
            }
            float val = krzy[index].getTforDistance(distance - krzy[index].FullDistance_Start);
            return krzy[index].getTangentAt(val);
        }
        /// <summary>
        /// Returns the frame-adjusted normal, so it includes the ComplyB mix.
        /// </summary>
        public Vector3 GetNormalAtNormalizedDistance(float d)
        {
            if (d < 0 || d > 1 || krzy.Count() == 0)
            {
                return new Vector3();
            }
            float distance = d * myLength;
            int index = 0;
            while (distance > krzy[index].FullDistance && index < krzy.Count())
            {
                index++;
            }
            float val = krzy[index].getTforDistance(distance - krzy[index].FullDistance_Start);
            return krzy[index].getNormalAt(val);
        }
        
        public Vector3 GetBinormalAtNormalizedDistance(float d)
        {
            if (d < 0 || d > 1 || krzy.Count() == 0)
            {
                return new Vector3();
            }
            float distance = d * myLength;
            int index = 0;
            while (distance > krzy[index].FullDistance && index < krzy.Count())
            {
                index++;
            }
            float val = krzy[index].getTforDistance(distance - krzy[index].FullDistance_Start);
            return krzy[index].getBiNormalAt(val);
        }
		/// <summary>
		/// Builds one piece per consecutive triple, so n points give n - 2 pieces. Fewer than three
		/// points leave no pieces and zero length.
		/// </summary>
		protected void ConvertPointsToCurves()
		{
			krzy.Clear();
			myLength = 0;
			if (points.Count() > 2)
			{
				for (var a = 0; a < (points.Count() - 2); a++)
				{
					krzy.Add(new PolyCurve(points[a], points[a + 1], points[a + 2]));
				    krzy[a].FullDistance_Start = myLength;
					myLength += krzy[a].CurveLength;
					krzy[a].FullDistance = myLength;


				}
				if (krzy.Count() > 1)
				{
					// Runs forward from index 1, so each piece is linked to a predecessor whose
					// own coefficients were already set.
					for (var a = 1; a < (krzy.Count()); a++)
					{
						ComplyB(a);
					}
				}

			}
		}
		/// <summary>
		/// Stores dot products between the previous piece's adjusted end frame and this piece's
		/// start frame. On a fresh piece the coefficients are still identity, so normal2 and
		/// binormal2 are its own Frenet vectors. Later normal and binormal queries mix the Frenet
		/// pair with these weights.
		/// </summary>
		protected void ComplyB(int index)
		{
		    Vector3 normal1 = krzy[index - 1].getNormalAt(1.0f);
		    Vector3 binormal1 = krzy[index - 1].getBiNormalAt(1.0f);
		    Vector3 normal2 = krzy[index].getNormalAt(0.0f);
		    Vector3 binormal2 = krzy[index].getBiNormalAt(0.0f);


			krzy[index].a00 = Vector3.Dot(binormal1, binormal2);
			krzy[index].a01 = Vector3.Dot(binormal1, normal2);
            krzy[index].a10 = Vector3.Dot(normal1, binormal2);
            krzy[index].a11 = Vector3.Dot(normal1, normal2);

		}
		public void Dispose()
		{
		    points.Clear();
		    krzy.Clear();

		}
		/// <summary>
		/// One quadratic piece P(t) = a t² + b t + c for t in 0..1.
		/// </summary>
		protected class PolyCurve
		{
			protected Vector3 a;
			protected Vector3 b;
			protected Vector3 c;
			/// <summary>
			/// Coefficients of the squared speed |P'(t)|² = c1 t² + c2 t + c3. delta is the
			/// discriminant used by getInt.
			/// </summary>
			protected float c1;
			protected float c2;
		    protected float c3;
            
			protected float delta;
			protected float myLength;

			/// <summary>
			/// Frame-mixing weights set by ComplyB. The defaults a00 = a11 = 1 and a01 = a10 = 0
			/// leave the Frenet frame unchanged.
			/// </summary>
			public float a01;
			public float a10;
			public float a00 = 1;
			public float a11 = 1;
			public float FullDistance_Start;
			public float FullDistance;

			public float CurveLength
			{
				get
				{
					return (myLength);
				}
			}

			#region Private Methods
			/// <summary>
			/// The squared speed |2at + b|² at t.
			/// </summary>
			protected float getPoly(float t)
			{
				return (t * (c1 * t + c2) + c3);
			}
			/// <summary>
			/// Antiderivative of the square root of getPoly, so getInt(t)-getInt(0) is the arc
			/// length up to t. A straight segment (a zero) has the constant speed |b|.
			/// </summary>
			protected float getInt(float t)
			{
				if (c1 == 0)
				{
					return ((float)Math.Sqrt(c3) * t);
				}

				return (((2 * c1 * t + c2) * (float)Math.Sqrt(getPoly(t))) / (4 * c1) - (delta / (8 * c1 * (float)Math.Sqrt(c1))) * (float)Math.Log(Math.Abs(2 * (Math.Sqrt(c1 * getPoly(t))) + 2 * c1 * t + c2)));
			}
			#endregion
			#region Public Methods
			public PolyCurve(Vector3 p0, Vector3 p1, Vector3 p2)
			{

				// Start and end points of the piece: the midpoints of p0p1 and p1p2.
				Vector3 dp = (p0 + p1) / 2;
				Vector3 dl = (p1 + p2) / 2;

				// The point the piece passes through at t = 0.5. Solving with it makes p1 the
				// control point. For (0,0,0), (2,0,0), (4,0,0), this gives a = 0 and b = (2,0,0),
				// a straight piece of length 2 from (1,0,0) to (3,0,0).
				Vector3 l2 = (6 * p1) / 8 + (p0 + p2) / 8;

				a = (2 * dp + 2 * dl) - 4 * l2;
				b = 4 * l2 - 3 * dp - dl;
				c = dp;

				c1 = 4 * Vector3.Dot(a, a);
				c2 = 4 * Vector3.Dot(a, b);
                c3 = Vector3.Dot(b, b);
				
				delta = c2 * c2 - 4 * c1 * (c3);
				myLength = getInt(1) - getInt(0);
			}

			public Vector3 getPointAt(float t)
			{
				return (t * (a * t + b) + c);

			}
			/// <summary>
			/// Unit direction of motion. A zero derivative is returned as the zero vector instead
			/// of dividing by zero.
			/// </summary>
			public Vector3 getTangentAt(float t)
			{
				Vector3 res = 2 * a * t + b;
				float RealL = res.Length();
				if(RealL!=0)
				{
					res /= RealL;
				}
                return (res);
			}
			/// <summary>
			/// Principal normal: the second derivative 2a minus its component along the tangent,
			/// then normalized. For a straight piece a is zero and the result is the zero vector.
			/// </summary>
			public Vector3 getNormalAtNoth(float t)
			{
				Vector3 der = 2 * a;
				Vector3 tan = getTangentAt(t);
				float dot = Vector3.Dot(der,tan);
				der = der - dot*tan;
				float realLenght = der.Length();
				if(realLenght!=0)
				{
					der /= realLenght;
				}
				return (der);
			}
			/// <summary>
			/// Completes the right-handed Frenet triple: tangent × normal.
			/// </summary>
			public Vector3 getBiNormalAtNoth(float t)
			{
				return (Vector3.Cross(getTangentAt(t), getNormalAtNoth(t)));
			}

			public Vector3 getNormalAt(float t)
			{
				Vector3 normalNoth = getNormalAtNoth(t);
				Vector3 biNormalNoth = getBiNormalAtNoth(t);
				return (a10 * biNormalNoth + a11 * normalNoth);
			}

			public Vector3 getBiNormalAt(float t)
			{
				Vector3 normalNoth = getNormalAtNoth(t);
				Vector3 biNormalNoth = getBiNormalAtNoth(t);
				return (a00 * biNormalNoth + a01 * normalNoth);
			}

			/// <summary>
			/// Right, Up and Forward are filled with the adjusted binormal, adjusted normal and
			/// tangent, and Translation with the point.
			/// </summary>
			public Matrix getCoordinateSystem(float t)
			{

				Vector3 pos = getPointAt(t);
				Vector3 normalNoth = getNormalAtNoth(t);
				Vector3 biNormalNoth = getBiNormalAtNoth(t);
                Vector3 tangentAt = getTangentAt(t);

				Vector3 normal = a10 * biNormalNoth + a11 * normalNoth;
				Vector3 binormal = a00 * biNormalNoth + a01 * normalNoth;


                Matrix normalMat = new Matrix() { Translation = pos, Right = binormal, Up = normal, Forward = tangentAt };
                return normalMat;

			}

		    /// <summary>
		    /// Bisection for the t whose arc length from 0 equals d, relying on arc length rising
		    /// with t. It starts at 0.5 with steps 0.25, 0.125 and so on. Twenty halvings leave t
		    /// within about 0.5/2^20 of the answer. A d outside 0..CurveLength ends near 0 or 1.
		    /// </summary>
		    public float getTforDistance(float d)
			{
				float result = 0.5f;
				float bit = 0.5f;
				const int iterations = 20;
				float x0 = getInt(0);
				for(int i = 0;i<iterations;i++)
				{
					float val = getInt(result) - x0;
					bit /= 2.0f;
					if (val > d)
					{
						result -= bit;
					}
					else
					{
						result += bit;
					}

				}
				return (result);
			}
			#endregion
		}
	}
}
