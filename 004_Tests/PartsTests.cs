/*
 * Exercises pieces used by the game's characters, buildings and layers through the classes that
 * call them. Some run without the game thread, and the rest run inside GameHost.Run. Building
 * classes here get the barn model and null for their other arguments. Each created building is
 * released again so that the shared ResourceController ends as it began.
 */
using System;
using Common;
using Game;
using Game.GameObjects.Characters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The types that 001_Game lacked, through the classes that use them.
    /// </summary>
    public class PartsTests
    {
        [Fact]
        public void TurnActionTurnsTheBodyLeftOrRightAtItsRotationSpeed()
        {
            // The animal has no model. The turn action is called directly with a completion
            // handler that does nothing.
            BaseAnimal body = new Healthybunny(null, Vector3.Zero);
            BrainActionFactory.CreateTurnAction(TurnDirection.LEFT).Action(body, GameTests.Seconds(0.1), (s, e) => { });
            // LEFT adds and RIGHT subtracts elapsed time × rotation speed. Turning by 0.1 in 0.1 s
            // means 1 rad per second, and then 0.1 − 0.3 gives −0.2.
            Assert.Equal(0.1f, body.RotationY, 4);
            BrainActionFactory.CreateTurnAction(TurnDirection.RIGHT).Action(body, GameTests.Seconds(0.3), (s, e) => { });
            Assert.Equal(-0.2f, body.RotationY, 4);
        }

        [Fact]
        public void WindmillAndWaterFacilityChangeResourcesWhileTheyStand()
        {
            GameHost.Run(game =>
            {
                Model barn = game.Content.Load<Model>("Buildings/Models/Barn/barn");
                ResourceController resources = ResourceController.Instance;
                int electricity = resources.Electricity;
                BaseBuilding windmill = new WiatrakClass(game.GraphicsDevice, barn, null, null, null).CreateBuilding(Vector3.Zero);
                // Creating the windmill alone adds WINDMIL_POWER, and Release takes it back.
                Assert.Equal(electricity + Constants.WINDMIL_POWER, resources.Electricity);
                windmill.Release();
                Assert.Equal(electricity, resources.Electricity);

                TimeSpan respawn = resources.WaterUnitRespawnTime;
                BaseBuilding facility = new WtfClass(game.GraphicsDevice, barn, null, null, null).CreateBuilding(Vector3.Zero);
                // While the water facility stands, the water respawn time is shorter, and Release
                // restores it exactly.
                Assert.True(resources.WaterUnitRespawnTime < respawn);
                facility.Release();
                Assert.Equal(respawn, resources.WaterUnitRespawnTime);
            });
        }

        [Fact]
        public void ProductQualityMovesWithSustainabilityWithinTheScale()
        {
            ResourceController resources = ResourceController.Instance;
            // At sustainability 100 a GOOD product falls to BAD, at 1900 EXCELENT stays at the top
            // of the scale, and TOXIC does not move at all.
            Assert.Equal(Constants.Quality.BAD, resources.GetProductQuality(100, Constants.Quality.GOOD));
            Assert.Equal(Constants.Quality.EXCELENT, resources.GetProductQuality(1900, Constants.Quality.EXCELENT));
            Assert.Equal(Constants.Quality.TOXIC, resources.GetProductQuality(100, Constants.Quality.TOXIC));
        }

        [Fact]
        public void CapturedLayerAloneGetsTheMouseAndLayerChangesWaitForTheFrame()
        {
            GameHost.Run(game =>
            {
                Controls.Control control = new Controls.Control();
                control.Width = 1024;
                control.Height = 768;
                int clicks = 0;
                control.MouseClicked += (s, m, r, v) => clicks++;
                // The control covers the whole 1024 × 768 screen. ShowControl alone does not put
                // it on the layer; the next frame does.
                Controller.Instance.ShowControl(control, LayerID.Tip);
                Assert.DoesNotContain(control, GameTests.OnLayer(game, LayerID.Tip));
                game.RunOneFrame();
                Assert.Contains(control, GameTests.OnLayer(game, LayerID.Tip));

                // While the Cursor layer holds the capture, the control on Tip gets no click. Once
                // the capture is released, the same click reaches it.
                game.LayerManager.CaptureMouse(LayerID.Cursor);
                GameTests.Click(game, 900, 700);
                Assert.Equal(0, clicks);
                game.LayerManager.ReleaseCaptureMouse(LayerID.Cursor);
                GameTests.Click(game, 900, 700);
                Assert.Equal(1, clicks);

                Controller.Instance.HideControl(control, LayerID.Tip);
                game.RunOneFrame();
                Assert.DoesNotContain(control, GameTests.OnLayer(game, LayerID.Tip));
            });
        }
    }
}
