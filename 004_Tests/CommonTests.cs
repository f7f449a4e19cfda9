/*
 * Checks the shared library pieces that work without the game window: the state machine, the curve
 * sampler, triangle math, the timed notifier and a control's sequence of mouse events. Each fact
 * builds its subject from scratch, feeds it hand-made inputs and asserts on the results, so no
 * fact depends on another one or on GameHost. The static Mouse helper builds a MouseState in which
 * only the left button varies. The game tests reuse it to script clicks.
 */
using System;
using Common;
using Controls;
using Curves;
using FiniteStateMachine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        [Fact]
        public void StateMachineTraversesByNameAndObjectAndRefusesUnknownTransitions()
        {
            FSMclass machine = new FSMclass("door");
            machine.AddState("closed");
            machine.AddState("open");
            // Only closed gets a push transition, so a second push from open has nothing to
            // follow.
            machine.AddTransition("closed", "open", "push", null, true);
            // Choosing a start state that was never added throws a plain Exception, and this
            // happens before any valid start is set.
            Assert.Throws<Exception>(() => machine.SetStartState("ajar"));
            machine.SetStartState("closed");

            machine.Traverse("push");
            Assert.Equal("open", machine.CurrentState.Name);

            // The message of the refusal begins with "You cannot push", and the test pins that
            // prefix for both overloads of Traverse.
            Exception byName = Assert.Throws<Exception>(() => machine.Traverse("push"));
            Assert.StartsWith("You cannot push", byName.Message);
            // The transition is built by hand with open, the current state, as its source. The
            // test expects it to be refused as well, because open has no registered push.
            FSMTransition push = new FSMTransition("push", machine.CurrentState, null, true);
            Assert.StartsWith("You cannot push", Assert.Throws<Exception>(() => machine.Traverse(push)).Message);

            // Once closed loses its push transition, restarting at closed and pushing must fail
            // with the same message.
            machine.RemoveTransition("closed", "push");
            machine.SetStartState("closed");
            Assert.StartsWith("You cannot push", Assert.Throws<Exception>(() => machine.Traverse("push")).Message);
        }

        [Fact]
        public void CurverMeasuresAndSamplesAChainOfPoints()
        {
            // Three points make two legs, one from (0, 0) to (10, 10) and one from (10, 10) to
            // (20, 0).
            Curver curve = new Curver();
            curve.AddPointAndKeepRest(new Vector3(0, 0, 0));
            curve.AddPointAndKeepRest(new Vector3(10, 10, 0));
            curve.AddPointAndKeepRest(new Vector3(20, 0, 0));

            // The curve runs between the middles of the two legs, (5, 5) and (15, 5), bending
            // toward the corner: longer than that chord, shorter than the legs' halves.
            Assert.InRange(curve.CurveLength, 10f, 14.2f);
            // Normalized distance 0 gives the start at x = 5, and 1 gives the end at (15, 5).
            Assert.Equal(5f, curve.GetPointAtNormalizedDistance(0f).X, 3);
            Vector3 end = curve.GetPointAtNormalizedDistance(1f);
            Assert.Equal(15f, end.X, 2);
            Assert.Equal(5f, end.Y, 2);
            // The two legs mirror each other around x = 10, so the halfway point lies at x = 10.
            // It sits above the chord's height of 5 because the curve bends up toward (10, 10).
            Vector3 middle = curve.GetPointAtNormalizedDistance(0.5f);
            Assert.Equal(10f, middle.X, 1);
            Assert.InRange(middle.Y, 5.1f, 10f);

            // Evenly spaced points on a line: the straight run from (5, 0) to (15, 0).
            Curver straight = new Curver();
            straight.AddPointAndKeepRest(new Vector3(0, 0, 0));
            straight.AddPointAndKeepRest(new Vector3(10, 0, 0));
            straight.AddPointAndKeepRest(new Vector3(20, 0, 0));
            // With points on one line, the length is the chord, 15 − 5 = 10. A quarter of it lands
            // at 5 + 0.25 × 10 = 7.5.
            Assert.Equal(10f, straight.CurveLength, 3);
            Assert.Equal(7.5f, straight.GetPointAtNormalizedDistance(0.25f).X, 2);
        }

        [Fact]
        public void TrianglesAnswerInsideHeightAndRayCrossing()
        {
            // This is a right triangle with legs of 10 along x and y, and its hypotenuse is x + y
            // = 10. Point (2, 2) sums to 4 and is inside; point (8, 8) sums to 16 and is outside.
            Vector3 a = new Vector3(0, 0, 0), b = new Vector3(10, 0, 0), c = new Vector3(0, 10, 0);
            Assert.True(MathUtils.PointInTriangle(a, b, c, new Vector3(2, 2, 0)));
            Assert.False(MathUtils.PointInTriangle(a, b, c, new Vector3(8, 8, 0)));

            // A plane rising one unit of height per unit of x.
            float height = MathUtils.GetTriangleInsidePoint(new Vector3(0, 0, 0), new Vector3(0, 0, 10), new Vector3(10, 10, 0), 4, 3);
            // The three points lie on the plane y = x. A result of 4 shows that the first of the
            // two trailing numbers is read as x, and that z = 3 makes no difference.
            Assert.Equal(4f, height, 3);

            Vector3[] triangle = { a, b, c };
            Vector3 cross;
            // A ray pointing down from (2, 2, 5) meets the plane z = 0 at (2, 2, 0), which is
            // inside the triangle. From (9, 9) the ray meets the plane beyond the hypotenuse, so
            // GetCrossPoint returns false.
            Assert.True(GameUtils.GetCrossPoint(triangle, new Ray(new Vector3(2, 2, 5), -Vector3.UnitZ), out cross));
            Assert.Equal(new Vector3(2, 2, 0), cross);
            Assert.False(GameUtils.GetCrossPoint(triangle, new Ray(new Vector3(9, 9, 5), -Vector3.UnitZ), out cross));
        }

        [Fact]
        public void NotificatorFiresAfterItsTimeOnlyWhileEnabled()
        {
            int fired = 0;
            Notificator notificator = new Notificator(TimeSpan.FromSeconds(1), (s, e) => fired++);
            // Each update carries one elapsed second, which matches the notifier's period.
            GameTime second = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1));
            notificator.Update(second);
            notificator.Update(second);
            Assert.Equal(0, fired);

            notificator.Enabled = true;
            // If the two seconds passed while disabled had counted, this first enabled update
            // would fire. It does not, so time passed while disabled is dropped, and the handler
            // fires only on the second enabled second.
            notificator.Update(second);
            Assert.Equal(0, fired);
            notificator.Update(second);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void MouseStateGivesEnterOverDownUpClickAndLeave()
        {
            // The hit box is 100 × 50 at the origin, so (10, 10) is inside it and (200, 10) is
            // outside.
            Control control = new Control();
            control.Width = 100;
            control.Height = 50;
            string events = "";
            control.MouseEnter += (s, m, r, v) => events += "enter ";
            control.MouseOver += (s, m, r, v) => events += "over ";
            control.MouseDown += (s, m, r, v) => events += "down ";
            control.MouseUp += (s, m, r, v) => events += "up ";
            control.MouseClicked += (s, m, r, v) => events += "click ";
            control.MouseLeave += (s, m, r, v) => events += "leave ";

            Ray ray = new Ray();
            // A released move inside gives enter then over, and the press gives down. The release
            // gives over, then up, then click, in that order.
            control.DispatchMouseAction(Mouse(10, 10, ButtonState.Released), ray);
            control.DispatchMouseAction(Mouse(10, 10, ButtonState.Pressed), ray);
            control.DispatchMouseAction(Mouse(10, 10, ButtonState.Released), ray);
            // Moving past the width of 100 raises leave, and the dispatch reports false.
            Assert.False(control.DispatchMouseAction(Mouse(200, 10, ButtonState.Released), ray));

            Assert.Equal("enter over down over up click leave ", events);
        }

        /// <summary>
        /// Builds the state at (x, y) with wheel 0. The left button takes the given state, and the
        /// other four buttons are released.
        /// </summary>
        internal static MouseState Mouse(int x, int y, ButtonState left)
        {
            return new MouseState(x, y, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        }
    }
}
