/*
 * Manages a fixed pool of 500 smoke pieces, each moving along its own Curver path. SendSmokePiece
 * starts a free piece rising from an emitter to a random point above MAX_SMOKE_HEIGHT. Update then
 * switches it to floating and chains short float curves, until VacuumSmokePiece pulls a floating
 * piece down to a position where it is disabled. ActiveSmokePieces tracks the enabled count.
 * ResourceController's Sustainability drops by SMOKE_PIECE_IMPACT for each piece sent and rises
 * again for each piece vacuumed or evicted.
 */
using Common;
using Curves;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace Game.GameObjects
{
    class SmokeController : IGameObject, ICustomDrawable
    {
        /// <summary>
        /// This is the pool size and also the cap on ActiveSmokePieces.
        /// </summary>
        private const int MAX_SMOKE_PIECES = 500;
        /// <summary>
        /// This is the Y of the control point for rising curves and the lowest height of their
        /// random destinations.
        /// </summary>
        private const float MAX_SMOKE_HEIGHT = 150;

        private PieceOfSmoke[] smoke = null;
        /// <summary>
        /// interpolators[i] holds the current path of smoke[i]; each new phase replaces it.
        /// </summary>
        private Curver[] interpolators = null;

        public int ActiveSmokePieces { get; set; }

        /// <summary>
        /// The field is static but set in the private constructor, so the static
        /// GetRandomControlPoint needs Instance to exist first.
        /// </summary>
        static Random randomizer;
        /// <summary>
        /// Every path, whether rising, floating or falling, gets the same 10 s, so longer curves
        /// move faster.
        /// </summary>
        TimeSpan smokeTravelTime = new TimeSpan(0, 0, 10);

        #region SingletonCode
        private static SmokeController _instance;

        public static SmokeController Instance
        {
            // The controller is created on first access, which loads content, so
            // Game.Instance.Content must be usable by then.
            get { if (_instance == null) { _instance = new SmokeController(); } return _instance; }
        }

        private SmokeController()
        {
            randomizer = new Random();

            smoke = new PieceOfSmoke[MAX_SMOKE_PIECES];
            interpolators = new Curver[MAX_SMOKE_PIECES];
            for (int i = 0; i < MAX_SMOKE_PIECES; ++i)
            {
                // ContentManager caches loaded assets, so all 500 pieces share one loaded "cloud"
                // model.
                smoke[i] = new PieceOfSmoke(Game.Instance.Content.Load<Model>("cloud"), 
                                            Vector3.Zero, 
                                            smokeTravelTime);
                smoke[i].Enabled = false;
            }
        }
        #endregion SingletonCode

        public void VacuumSmokePiece(Vector3 position)
        {
            int vacuumID = -1;
            // The lowest-index piece that is enabled and floating is chosen; if no piece floats,
            // the call does nothing.
            for (int i = 0; i < MAX_SMOKE_PIECES; ++i)
            {
                if (smoke[i].Enabled && smoke[i].SmokePieceMode == SmokePieceMode.FLOATING)
                {
                    vacuumID = i;
                    break;
                }
            }
            if (vacuumID == -1)
            {
                return;
            }
            // The falling path passes through a point 30 units above the target.
            Vector3 control = new Vector3(position.X, position.Y + 30, position.Z);

            interpolators[vacuumID] = SetInterpolator(smoke[vacuumID].Position, position, control);
            smoke[vacuumID].SmokePieceMode = SmokePieceMode.GOING_DOWN;
            smoke[vacuumID].CurveLength = interpolators[vacuumID].CurveLength;
            // TravelSpeed is curve length per millisecond of travel time; a 200 unit curve gives
            // 200 / 10000 = 0.02.
            smoke[vacuumID].TravelSpeed = smoke[vacuumID].CurveLength / (float)smokeTravelTime.TotalMilliseconds;
            smoke[vacuumID].PositionAtCurve = 0;
        }

        public void FloatSmokePiece(Vector3 startPoint, int index)
        {
            // Each float leg goes to a point within ±25 on X and Z and ±5 on Y of the start,
            // through a control point 20 units above that destination.
            Vector3 destination = GetRandomSmokeFloatDestination(startPoint);
            Vector3 controlPoint = new Vector3(destination.X, destination.Y + 20, destination.Z);

            interpolators[index] = SetInterpolator(startPoint, destination, controlPoint);
            smoke[index].CurveLength = interpolators[index].CurveLength;
            smoke[index].TravelSpeed = smoke[index].CurveLength / (float)smokeTravelTime.TotalMilliseconds;
            smoke[index].PositionAtCurve = 0;
            smoke[index].SmokePieceMode = SmokePieceMode.FLOATING;
        }

        private Vector3 GetRandomSmokeFloatDestination(Vector3 position)
        {
            int range = 25;

            float x = position.X + (float)(randomizer.NextDouble() * 50 - range);
            float z = position.Z + (float)(randomizer.NextDouble() * 50 - range);
            float y = position.Y + (float)(randomizer.NextDouble() * 10 - 5);

            return new Vector3(x, y, z);
        }

        private int FindFirstDisabled()
        {
            for (int i = 0; i < MAX_SMOKE_PIECES; ++i)
            {
                if (!smoke[i].Enabled)
                {
                    return i;
                }
            }
            // When every piece is enabled this returns 0, so slot 0 is reused.
            return 0;
        }

        public void SendSmokePiece(Vector3 startPoint)
        {
            ActiveSmokePieces = ActiveSmokePieces + 1;
            // Past the cap, the count stays at 500 and a random piece is disabled to free a slot;
            // rounding NextDouble times 499 gives an index from 0 to 499. The disabled piece's
            // sustainability cost is refunded.
            if (ActiveSmokePieces > MAX_SMOKE_PIECES)
            {
                ActiveSmokePieces = MAX_SMOKE_PIECES;
                smoke[(int)Math.Round(randomizer.NextDouble() * (MAX_SMOKE_PIECES - 1))].Enabled = false;
                ResourceController.Instance.Sustainability += Constants.SMOKE_PIECE_IMPACT;
            }
            int index = FindFirstDisabled();

            Vector3 destination = GetRandomSmokeSendDestination();
            // Start receives the final destination, which Update later compares against to end the
            // rise.
            smoke[index].Start(destination);

            // Rising curves bend through a point straight above the start at MAX_SMOKE_HEIGHT.
            interpolators[index] = SetInterpolator(startPoint, destination, new Vector3(startPoint.X, MAX_SMOKE_HEIGHT, startPoint.Z));
            smoke[index].CurveLength = interpolators[index].CurveLength;
            smoke[index].TravelSpeed = smoke[index].CurveLength / (float)smokeTravelTime.TotalMilliseconds;
            smoke[index].PositionAtCurve = 0;
            ResourceController.Instance.Sustainability -= Constants.SMOKE_PIECE_IMPACT;
        }

        public static Curver SetInterpolator(Vector3 startPosition, Vector3 endPosition, Vector3 controlPoint)
        {
            Curver interpolator = new Curver();

            // The curve has five points: start, start shifted by 1, control, end shifted by 1,
            // end.
            interpolator.AddPointAndKeepRest(startPosition);
            interpolator.AddPointAndKeepRest(GetNoisedPoint(startPosition));
            interpolator.AddPointAndKeepRest(controlPoint);
            interpolator.AddPointAndKeepRest(GetNoisedPoint(endPosition));
            interpolator.AddPointAndKeepRest(endPosition);

            return interpolator;
        }

        private static Vector3 GetNoisedPoint(Vector3 v)
        {
            float range = 1.0f;
            // The shift is a fixed +1 on every axis, with no randomness.
            return new Vector3(v.X + range, v.Y + range, v.Z + range);
        }

        public static Vector3 GetRandomControlPoint(Vector3 position)
        {
            double x = randomizer.NextDouble();
            double z = randomizer.NextDouble();

            float y = position.Y;

            return new Vector3(position.X, y, position.Z);
        }

        private Vector3 GetRandomSmokeSendDestination()
        {
            // Destinations spread over -100..100 on X and Z and 150..180 on Y.
            float x = (float)(randomizer.NextDouble() * 200 - 100);
            float z = (float)(randomizer.NextDouble() * 200 - 100);
            float y = (float)(randomizer.NextDouble() * 30 + MAX_SMOKE_HEIGHT);

            return new Vector3(x, y, z);
        }

        #region Interfaces
        public bool Enabled
        {
            get { return true; }
        }

        public event System.EventHandler<System.EventArgs> EnabledChanged;

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < MAX_SMOKE_PIECES; ++i)
            {
                PieceOfSmoke p = smoke[i];
                if (p.Enabled)
                {
                    if (p.SmokePieceMode == SmokePieceMode.GOING_UP)
                    {
                        // A rising piece switches to floating once it is within 10 units of its
                        // destination height, and the new float curve starts at its current
                        // position.
                        if (p.Position.Y >= p.Destination.Y - 10.0f)
                        {
                            FloatSmokePiece(p.Position, i);
                        }
                        p.Position = interpolators[i].GetPointAtNormalizedDistance(p.PositionAtCurve);

                        // Scale is sin of (height climbed / Destination.Y) times π/2, times 10.
                        // With start Y 0 and destination Y 160, Y 80 gives about 7.07 and Y 160
                        // gives 10.
                        p.Scale = (float)Math.Sin(((p.Position.Y - p.StartPosition.Y) / p.Destination.Y) * (Math.PI / 2)) * 10;
                    }
                    else if (p.SmokePieceMode == SmokePieceMode.FLOATING)
                    {
                        // A floating piece starts a new float leg at 90% of its curve, so it keeps
                        // drifting until it is vacuumed.
                        if (p.PositionAtCurve >= 0.9f)
                        {
                            FloatSmokePiece(p.Position, i);
                        }
                        
                        p.Position = interpolators[i].GetPointAtNormalizedDistance(p.PositionAtCurve);
                    }
                    else if (p.SmokePieceMode == SmokePieceMode.GOING_DOWN)
                    {
                        // Past 95% of the descent the piece is disabled, removed from the count
                        // and its sustainability cost refunded; its position is still set this
                        // frame.
                        if (p.PositionAtCurve >= 0.95f)
                        {
                            p.Enabled = false;
                            ActiveSmokePieces = ActiveSmokePieces - 1;
                            ResourceController.Instance.Sustainability += Constants.SMOKE_PIECE_IMPACT;
                        }
                        p.Position = interpolators[i].GetPointAtNormalizedDistance(p.PositionAtCurve);
                        p.Scale = (float)Math.Sin(((p.Position.Y - p.StartPosition.Y) / p.Destination.Y) * (Math.PI / 2)) * 10;
                    }

                    // p.Update runs after the position has been set from PositionAtCurve.
                    p.Update(gameTime);
                }
            }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> UpdateOrderChanged;

        public void BeforeDrawEffects(Microsoft.Xna.Framework.GameTime time)
        {
            for (int i = 0; i < MAX_SMOKE_PIECES; ++i)
            {
                // Every slot in the pool is forwarded to, here and in Draw, whether enabled or
                // not.
                smoke[i].BeforeDrawEffects(time);
            }
        }

        public void AfterDrawEffects(Microsoft.Xna.Framework.GameTime time)
        {
        }

        public void Draw(GameTime gameTime)
        {
            for (int i = 0; i < MAX_SMOKE_PIECES; ++i)
            {
                smoke[i].Draw(gameTime);
            }
        }

        public int DrawOrder
        {
            get { return 0; }
        }

        public event EventHandler<EventArgs> DrawOrderChanged;

        public bool Visible
        {
            get { return true; }
        }

        public event EventHandler<EventArgs> VisibleChanged;

        #endregion Interfaces
    }
}
