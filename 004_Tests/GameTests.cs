/*
 * Drives the live game through GameHost, so every fact runs on the game thread against the same
 * Game instance and the shared singletons such as BodySupervisor, ResourceController and
 * SmokeController. Field and SetField read and write private state by reflection. OnLayer reads a
 * layer's private gameObjects list. Clicks go through the layer manager using CommonTests.Mouse.
 * State carries over from fact to fact, so EnsureRound leaves the menu only if it is still up, and
 * several facts put back health, resources, flags or queued objects before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common;
using Controls;
using Game;
using Game.GameObjects;
using Game.GameObjects.Buildings;
using Game.GameObjects.Characters;
using Game.Panels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using MessageBox = Game.Panels.MessageBox;

namespace Tests
{
    /// <summary>
    /// The jobs of a round, through the real Game started as Program starts it.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Finds only fields declared on the runtime type itself, because private fields of base
        /// types are not returned this way. A wrong name yields a null FieldInfo, and the call on
        /// it then throws.
        /// </summary>
        internal static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Writes a private field by the same lookup, which lets a fact put the game back into a
        /// state the next fact can use.
        /// </summary>
        internal static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        internal static List<IGameObject> OnLayer(Game.Game game, LayerID layer)
        {
            // The integer value of each LayerID indexes LayerManager.Layers. The list shows only
            // what a frame has already applied: a control shown through Controller appears in it
            // only after the next frame.
            return Field<List<IGameObject>>(game.LayerManager.Layers[(int)layer], "gameObjects");
        }

        internal static GameTime Seconds(double seconds)
        {
            // The elapsed part is the given span and the total is zero.
            return new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// Moves the mouse onto a point, presses and releases the left button there, as the game's
        /// own frame hands the mouse to its layers.
        /// </summary>
        internal static void Click(Game.Game game, int x, int y)
        {
            // Released, pressed, released at one point gives a move onto the spot, a press and a
            // release, which a control reads as a click. The ray is empty.
            foreach (ButtonState left in new[] { ButtonState.Released, ButtonState.Pressed, ButtonState.Released })
                game.LayerManager.DispatchMouseAction(CommonTests.Mouse(x, y, left), new Ray());
        }

        internal static void EnsureRound(Game.Game game)
        {
            // Because the fact leaves the menu only while it is showing, facts can run in any
            // order. The point (507, 509) falls inside the New Game button, which the first fact
            // pins at (432, 484) with size 150 × 50.
            if (OnLayer(game, LayerID.GameMenu).Count > 0)
            {
                Click(game, 507, 509);
                // The frame lets the click's effects take hold before the fact goes on.
                game.RunOneFrame();
            }
        }

        [Fact]
        public void StartShowsTheMenuWithItsNewGameButton()
        {
            GameHost.Run(game =>
            {
                // Once any fact has started a round the menu is gone, so the checks below apply
                // only when this fact runs first.
                if (game.GamePlayType == GamePlayType.BeetTheTime)
                    return;
                List<IGameObject> menu = OnLayer(game, LayerID.GameMenu);
                Assert.IsType<GameMenu>(Assert.Single(menu));
                // The button sits two levels below the menu control and is found by its text.
                Button button = ((Control)menu[0]).Children.SelectMany(c => c.Children).OfType<Button>().Single(b => b.Text == "New Game");
                Assert.Equal(new Rectangle(432, 484, 150, 50), button.GetOnScreenPosition());
                Assert.True(game.IsMouseVisible);
            });
        }

        [Fact]
        public void ContentLoaderBuildsEachNameOnceWithTheModelTag()
        {
            GameHost.Run(game =>
            {
                Model tree = game.Content.Load<Model>("Buildings/Models/Tree/tree");
                // Loading the same name twice must give the same Model object.
                Assert.Same(tree, game.Content.Load<Model>("Buildings/Models/Tree/tree"));
                // The model's Tag is a dictionary of data computed when it was loaded.
                Dictionary<string, object> tag = (Dictionary<string, object>)tree.Tag;
                Assert.False((bool)tag["AnimationEnabled"]);
                // Vertices are stored three per triangle, so the count is a multiple of 3.
                Assert.Equal(0, ((Vector3[])tag["Vertices"]).Length % 3);
                Assert.True(((BoundingSphere)tag["BoundingSphere"]).Radius > 0);
                Assert.Equal(10f, ((BoundingBox)tag["BoundingBox"]).Max.Y);
                Assert.NotNull(tree.Meshes[0].MeshParts[0].Effect.Techniques["Outline"]);
                // An unknown asset name throws ContentLoadException.
                Assert.Throws<ContentLoadException>(() => game.Content.Load<Texture2D>("no_such_asset"));
            });
        }

        [Fact]
        public void NewGameStartsTheTimedRound()
        {
            GameHost.Run(game =>
            {
                EnsureRound(game);
                Assert.Empty(OnLayer(game, LayerID.GameMenu));
                Assert.Equal(GamePlayType.BeetTheTime, game.GamePlayType);
                Assert.False(game.IsMouseVisible);
                // The round's clock lives in a private field and must be enabled once the round
                // has started.
                Assert.True(Field<BeetTheClock>(game, "beetTheClock").Enabled);
                // The forest of 150 trees, the barn and one more tree.
                Assert.Equal(152, Field<List<BaseBuilding>>(game.GetBuildingManager(), "buildings").Count);
                Assert.Single(OnLayer(game, LayerID.Buildings).OfType<Obora>());
            });
        }

        [Fact]
        public void CameraKeepsTheEyeOverTheGroundAndSlidesAlongATree()
        {
            GameHost.Run(game =>
            {
                // A new controller holding a single tree at the origin keeps the collision checks
                // apart from the round's forest.
                BuildingController trees = new BuildingController();
                BaseBuilding tree = game.GetBuildingManager().FindBuildingClass("Tree").CreateBuilding(Vector3.Zero);
                trees.AddBuilding(tree, LayerID.Buildings);
                // The camera starts 15 units short of the tree on x and 4 units off it on z. Every
                // update pushes it along +x.
                Camera camera = new Camera(new Vector3(-15, 0, 4), game.GetGroundObject(), trees);
                float radius = ((BoundingSphere)((Dictionary<string, object>)tree.BuildingClass.BuildingModel.Tag)["BoundingSphere"]).Radius;
                for (int i = 0; i < 60; i++)
                {
                    camera.MoveTarget = Vector3.UnitX;
                    camera.Update();
                    // On every step the eye must stay at height 3.
                    Assert.Equal(3f, camera.Position.Y);
                }
                Vector3 normal;
                ICollisionable with;
                // A point 0.5 to the +x side of the tree's centre collides with that same tree,
                // and the normal points from the centre toward the point. Twice the bounding
                // radius is clear.
                Assert.True(trees.CheckCollision(new Vector3(0.5f, 0, 0), out normal, out with));
                Assert.Same(tree, with);
                Assert.Equal(Vector3.UnitX, normal);
                Assert.False(trees.CheckCollision(new Vector3(radius * 2, 0, 0), out normal, out with));
                // After 60 steps the camera must have passed the tree on x rather than stopping
                // against it.
                Assert.True(camera.Position.X > 0, "passed the tree: " + camera.Position + " r " + radius);
                Assert.True(Math.Abs(camera.Position.Z) > 2, "slid sideways");
                trees.RemoveBuilding(tree, LayerID.Buildings);
            });
        }

        [Fact]
        public void ShotgunHitsTheBunnyOnTheCentreRayUntilItDies()
        {
            GameHost.Run(game =>
            {
                // The bunny stands 15 units along the look direction, so the ray through (512,
                // 384), the centre ray named in the fact, reaches it.
                BaseAnimal bunny = BunnyFactory.CreateHealthyBunny(game.Camera.Position + game.Camera.GetLookTarget() * 15);
                bunny.Brain = null;
                BodySupervisor.Instance.AddCharacter(bunny);
                BodySupervisor.Instance.Update(Seconds(0.01));
                // The world matrix is set by hand to the bunny's position for the hit test.
                bunny.WorldMatrix = Matrix.CreateTranslation(bunny.WorldPosition);
                // The count of kills before shooting is kept, and it must have grown once the
                // bunny dies.
                int kills = BodySupervisor.Instance.HeadCount;
                Shotgun gun = new Shotgun();
                Ray ray = game.GetMouseRay(512, 384);
                // Each shot leaves the gun unready. The following 1.5 s update must make it ready
                // for the next shot.
                for (int shot = 1; shot <= 3; shot++)
                {
                    Assert.True(gun.IsReadyToShot);
                    gun.Shot(ray);
                    Assert.False(gun.IsReadyToShot);
                    // The supervisor's update applies the hit. The bunny is still listed after
                    // shots 1 and 2 and gone after shot 3, when a DeadAnimal is listed.
                    BodySupervisor.Instance.Update(Seconds(0.01));
                    // A healthy bunny takes three hits of 10.
                    Assert.Equal(shot < 3, BodySupervisor.Instance.Animals.Contains(bunny));
                    gun.Update(Seconds(1.5));
                }
                Assert.True(BodySupervisor.Instance.HeadCount > kills);
                Assert.Contains(BodySupervisor.Instance.Animals, a => a is DeadAnimal);
            });
        }

        [Fact]
        public void DynamiteBlowsUpWhereItLandsAndHitsTheBunniesNearIt()
        {
            GameHost.Run(game =>
            {
                // The sick bunny is 2 units along x and 3 down from the drop point (238, 3, −240).
                // The healthy one is 40 units away along z.
                BaseAnimal near = BunnyFactory.CreateSickBunny(new Vector3(240, 0, -240));
                BaseAnimal far = BunnyFactory.CreateHealthyBunny(new Vector3(240, 0, -200));
                BodySupervisor.Instance.AddCharacter(near);
                BodySupervisor.Instance.AddCharacter(far);
                BodySupervisor.Instance.Update(Seconds(0.01));
                Model model = game.Content.Load<Model>("dynamite_model");
                Dynamite dynamite = new Dynamite(model, game.Content.Load<Model>("boom"), new Vector3(238, 3, -240), -Vector3.UnitY);
                int kills = BodySupervisor.Instance.HeadCount;
                // Twenty updates of 0.05 s, one second in all, let the dynamite fall along −Y and
                // blow up.
                for (int i = 0; i < 20; i++)
                    dynamite.Update(Seconds(0.05));
                // Exactly one kill is counted. After the next supervisor update the near bunny is
                // gone and the far one remains.
                Assert.Equal(kills + 1, BodySupervisor.Instance.HeadCount);
                BodySupervisor.Instance.Update(Seconds(0.01));
                Assert.DoesNotContain(near, BodySupervisor.Instance.Animals);
                Assert.Contains(far, BodySupervisor.Instance.Animals);
                // After the blast the dynamite waits in the game's objectsToRemove map rather than
                // leaving its layer at once.
                Assert.Contains(dynamite, Field<Dictionary<IGameObject, LayerID>>(game, "objectsToRemove").Keys);
            });
        }

        [Fact]
        public void MatingMakesAYoungOneAndASickBunnyInfectsItsPartner()
        {
            GameHost.Run(game =>
            {
                // The partners start 4 units apart on z.
                BaseAnimal sick = BunnyFactory.CreateSickBunny(new Vector3(-240, 0, 240));
                BaseAnimal healthy = BunnyFactory.CreateHealthyBunny(new Vector3(-240, 0, 236));
                int sickCount = BodySupervisor.Instance.NumSickRabbits;
                int healthyCount = BodySupervisor.Instance.NumHealthyRabbits;
                sick.Brain = new ChasingBrain(sick, healthy);
                // Hops toward the partner, rests, catches it and mates for five seconds.
                for (int i = 0; i < 200 && !(sick.Brain is WalkingBrain); i++)
                {
                    sick.Update(Seconds(0.05));
                    healthy.Update(Seconds(0.05));
                }
                Assert.IsType<WalkingBrain>(sick.Brain);
                // The young one is sick, and so is the partner now.
                Assert.Equal(sickCount + 2, BodySupervisor.Instance.NumSickRabbits);
                // Only the partner leaves the healthy count; the young one never enters it.
                Assert.Equal(healthyCount - 1, BodySupervisor.Instance.NumHealthyRabbits);
            });
        }

        [Fact]
        public void SickBunnyNearThePlayerBitesAtMostOnceASecond()
        {
            GameHost.Run(game =>
            {
                // The bunny is placed 3 units straight below the camera, which counts as near the
                // player.
                SickBunny bunny = (SickBunny)BunnyFactory.CreateSickBunny(game.Camera.Position - Vector3.UnitY * 3);
                bunny.Brain = null;
                game.Health = 100;
                bunny.Update(Seconds(0.01));
                bunny.Update(Seconds(0.5));
                // Over 0.01 s and 0.5 s, only one bite of 2 lands.
                Assert.Equal(98, game.Health);
                bunny.Update(Seconds(0.6));
                bunny.Update(Seconds(0.01));
                // After 0.6 s more, past a second since the first bite, a second bite of 2 lands,
                // leaving 96.
                Assert.Equal(96, game.Health);
                // Health and the supervisor's bunny count are put back for later facts.
                game.Health = 100;
                BodySupervisor.Instance.DecNumBunnies(bunny);
            });
        }

        [Fact]
        public void EscapeAsksToQuitAndNoReturnsToPlay()
        {
            GameHost.Run(game =>
            {
                EnsureRound(game);
                game.QuitGame();
                game.RunOneFrame();
                // One frame after QuitGame, the question stands alone as a MessageBox on the modal
                // layer.
                MessageBox box = Assert.Single(OnLayer(game, LayerID.Modal).OfType<MessageBox>());
                Assert.Equal("Really wanna quit this ass-kicking game?", Field<string>(box, "text"));
                // According to the fact's name, this click answers No. The box must then leave the
                // modal layer, the round keeps running and the cursor stays hidden.
                Click(game, 672, 519);
                game.RunOneFrame();
                Assert.Empty(OnLayer(game, LayerID.Modal));
                Assert.True(Field<bool>(game, "inGame"));
                Assert.False(game.IsMouseVisible);
            });
        }

        [Fact]
        public void HealthZeroShowsTheLosingBoxWithTheKills()
        {
            GameHost.Run(game =>
            {
                EnsureRound(game);
                // Health 0 on its own brings up the losing box on the next frame, and its text
                // includes the current kill count.
                game.Health = 0;
                game.RunOneFrame();
                MessageBox box = Assert.Single(OnLayer(game, LayerID.Modal).OfType<MessageBox>());
                Assert.StartsWith("You lose!!!", Field<string>(box, "text"));
                Assert.Contains("You killed " + BodySupervisor.Instance.HeadCount + " bunnies!", Field<string>(box, "text"));
                // Undoes the game over by hand: it restores health, removes the box, clears
                // game_over_on_screen and sets inGame again. The frame after that gives the next
                // fact a running round.
                game.Health = 100;
                game.LayerManager.RemoveGameObject(box, LayerID.Modal);
                SetField(game, "game_over_on_screen", false);
                SetField(game, "inGame", true);
                game.RunOneFrame();
            });
        }

        [Fact]
        public void ClockRunningOutShowsTheScoreAndTheRank()
        {
            GameHost.Run(game =>
            {
                // A separate clock with a 200 ms limit. Five updates of 0.1 s run it out, and it
                // must disable itself.
                BeetTheClock clock = new BeetTheClock(TimeSpan.FromMilliseconds(200));
                clock.Enabled = true;
                // With sustainability 1500 and cash 1000, the box must report a score of 750 and
                // the rank ecofarmer, with the quality_4 icon.
                ResourceController.Instance.Sustainability = 1500;
                ResourceController.Instance.Cash = 1000;
                for (int i = 0; i < 5; i++)
                    clock.Update(Seconds(0.1));
                Assert.False(clock.Enabled);
                Dictionary<IGameObject, LayerID> added = Field<Dictionary<IGameObject, LayerID>>(game, "objectsToAdd");
                // The box is still waiting in objectsToAdd, not on a layer. Taking it out keeps
                // any later frame from showing it.
                MessageBox box = added.Keys.OfType<MessageBox>().Single();
                Assert.Contains("Your score: 750", Field<string>(box, "text"));
                Assert.Contains("ecofarmer", Field<string>(box, "text"));
                Assert.Same(game.Content.Load<Texture2D>("Icons/quality_4"), Field<Texture2D>(box, "icon"));
                added.Remove(box);
                // Sustainability is set back to 2000 for the facts that follow.
                ResourceController.Instance.Sustainability = 2000;
            });
        }

        [Fact]
        public void SmokeRisesAndATreesEaterPullsItDown()
        {
            GameHost.Run(game =>
            {
                SmokeController smoke = SmokeController.Instance;
                // This is the controller's private pool. The new piece is the one that was
                // disabled before the send and is enabled after it.
                PieceOfSmoke[] pieces = Field<PieceOfSmoke[]>(smoke, "smoke");
                int sustainability = ResourceController.Instance.Sustainability;
                int active = smoke.ActiveSmokePieces;
                bool[] wasEnabled = pieces.Select(p => p.Enabled).ToArray();
                smoke.SendSmokePiece(new Vector3(0, 0, 0));
                // Each piece sent costs 3 sustainability.
                Assert.Equal(sustainability - 3, ResourceController.Instance.Sustainability);
                Assert.Equal(active + 1, smoke.ActiveSmokePieces);
                PieceOfSmoke piece = pieces.Where((p, i) => p.Enabled && !wasEnabled[i]).Single();

                // The piece rises while GOING_UP and must switch to FLOATING above a height of
                // 100. The wait is capped at 200 steps of 0.1 s.
                for (int i = 0; i < 200 && piece.SmokePieceMode == SmokePieceMode.GOING_UP; i++)
                    smoke.Update(Seconds(0.1));
                Assert.Equal(SmokePieceMode.FLOATING, piece.SmokePieceMode);
                Assert.True(piece.Position.Y > 100, "rose: " + piece.Position);

                // The eater at (50, 0, 50) with a 100 ms period brings every active piece down,
                // including pieces left by earlier facts.
                SmokeEater eater = new SmokeEater(new Vector3(50, 0, 50), TimeSpan.FromMilliseconds(100));
                eater.Enabled = true;
                for (int i = 0; i < 1000 && smoke.ActiveSmokePieces > 0; i++)
                {
                    smoke.Update(Seconds(0.1));
                    eater.Update(Seconds(0.1));
                }
                Assert.Equal(0, smoke.ActiveSmokePieces);
                // Each piece eaten returns its 3, so the total is the start − 3 + 3 × (active +
                // 1), which equals the start plus 3 × active.
                Assert.Equal(sustainability + 3 * active, ResourceController.Instance.Sustainability);
            });
        }
    }
}
