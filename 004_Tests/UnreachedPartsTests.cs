/*
 * Builds controls, panels, models and buildings directly and drives them the way the game's own
 * code would. Most facts run inside GameHost.Run because they need the graphics device and the
 * content manager. The private Click helper sends a click straight to one control instead of
 * through the layer manager. Blank textures of chosen sizes give each control its dimensions.
 * Facts that change shared state, such as the building controller's class list or electricity, put
 * it back before they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Controls;
using Game;
using Game.GameObjects;
using Game.GameObjects.Buildings;
using Game.Panels;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using Xunit;
using MessageBox = Game.Panels.MessageBox;

namespace Tests
{
    /// <summary>
    /// Parts that the round never creates or opens, called as their callers would call them.
    /// </summary>
    public class UnreachedPartsTests
    {
        /// <summary>
        /// The ray is empty, and only this control and its children see the three mouse states.
        /// </summary>
        private static void Click(Control control, int x, int y)
        {
            Ray ray = new Ray();
            foreach (ButtonState left in new[] { ButtonState.Released, ButtonState.Pressed, ButtonState.Released })
                control.DispatchMouseAction(CommonTests.Mouse(x, y, left), ray);
        }

        private static Texture2D Texture(Game.Game game, int width, int height)
        {
            // The texture holds no pixels, and its width and height set the size of the control
            // built from it.
            return new Texture2D(game.GraphicsDevice, width, height);
        }

        /// <summary>
        /// A building type that refuses to be built.
        /// </summary>
        private class LockedClass : BuildingClass
        {
            /// <summary>
            /// Only the icon is given; the model and the remaining arguments are null.
            /// </summary>
            public LockedClass(Game.Game game, Texture2D icon) : base(game.GraphicsDevice, null, icon, null, null) { }
            public override string Name { get { return "Locked"; } }
            public override string Description { get { return "Never"; } }
            public override BaseBuilding CreateBuilding(Vector3 position) { return null; }
            /// <summary>
            /// The refusal reason "No money" is what the panel must show in its message box.
            /// </summary>
            public override bool CanBeBuilt(out string WhyNot) { WhyNot = "No money"; return false; }
        }

        [Fact]
        public void RadioGroupKeepsOneCheckedBoxAndReportsTheSelection()
        {
            GameHost.Run(game =>
            {
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                int selections = 0;
                RadioGroup group = new RadioGroup(batch, Texture(game, 50, 50), Texture(game, 50, 50), game.GraphicsDevice,
                    game.Content.Load<SpriteFont>("MainFont"), (s, m, r, v) => selections++);
                // The first box added starts checked, so SelectedObject is 1 before any click.
                group.AddCheckBox("one", 1);
                group.AddCheckBox("two", 2);
                group.AddCheckBox("three", 3);
                Assert.Equal(1, group.SelectedObject);

                // With 50 px boxes stacked one under another, (25, 75) hits the second one. It
                // becomes the only checked box, and the selection handler runs once.
                Click(group, 25, 75);
                Assert.Equal(2, group.SelectedObject);
                Assert.Equal(1, selections);
                CheckBox[] boxes = group.Children.OfType<CheckBox>().ToArray();
                Assert.Equal(new[] { false, true, false }, boxes.Select(b => b.IsChecked));

                // A lone check box flips on every press.
                CheckBox box = new CheckBox(batch, Texture(game, 50, 50), Texture(game, 50, 50));
                // A new lone box starts checked, so the first press clears it and the second sets
                // it again.
                Click(box, 10, 10);
                Assert.False(box.IsChecked);
                Click(box, 10, 10);
                Assert.True(box.IsChecked);
            });
        }

        [Fact]
        public void ScrolledContainerPagesWithItsArrows()
        {
            GameHost.Run(game =>
            {
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                // The third argument, 2, is the number of items shown per page.
                ScrolledContainer container = new ScrolledContainer(batch, Texture(game, 30, 30), Texture(game, 30, 30), 2, true);
                List<string> clicked = new List<string>();
                for (int i = 0; i < 5; i++)
                {
                    Button item = new Button(batch, Texture(game, 100, 40), Texture(game, 100, 40));
                    string name = "item" + i;
                    item.MouseClicked += (s, m, r, v) => clicked.Add(name);
                    container.AddChild(item);
                }
                // One update lays the items out so that clicks can hit them.
                container.Update(GameTests.Seconds(0.01));
                // On the first page, the top row holds item0.
                Click(container, 10, 10);
                Button right = GameTests.Field<Button>(container, "rightButton");
                Button left = GameTests.Field<Button>(container, "leftButton");
                Rectangle arrow = right.GetOnScreenPosition();
                // After one press of the right arrow, the rows at y 10 and y 55 hold item2 and
                // item3.
                Click(container, arrow.X + 5, arrow.Y + 5);
                Click(container, 10, 10);
                Click(container, 10, 55);
                arrow = left.GetOnScreenPosition();
                // After two presses of the left arrow, the top row holds item4.
                Click(container, arrow.X + 5, arrow.Y + 5);
                Click(container, arrow.X + 5, arrow.Y + 5);
                Click(container, 10, 10);
                Assert.Equal(new[] { "item0", "item2", "item3", "item4" }, clicked);

                // Less than a page: the arrows' row is left out once, not on every frame.
                ScrolledContainer shortList = new ScrolledContainer(batch, Texture(game, 30, 30), Texture(game, 30, 30), 2, true);
                shortList.AddChild(new Button(batch, Texture(game, 100, 40), Texture(game, 100, 40)));
                shortList.Update(GameTests.Seconds(0.01));
                shortList.Update(GameTests.Seconds(0.01));
                Assert.Equal(90, shortList.Height);
            });
        }

        [Fact]
        public void RowButtonsCallTheirHandlers()
        {
            GameHost.Run(game =>
            {
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                SpriteFont font = game.Content.Load<SpriteFont>("MainFont");
                Texture2D[] icons = { Texture(game, 40, 40), Texture(game, 40, 40) };
                Texture2D[] qualities = Enumerable.Range(0, 5).Select(i => Texture(game, 40, 40)).ToArray();
                string done = "";
                // The sell and buy handlers are the last two arguments. The recorded order shows
                // that the click at x 340 reaches buy and the one at x 490 reaches sell.
                MarketEntry market = new MarketEntry(game.GraphicsDevice, font, batch, icons, icons, qualities, true, true,
                    "Milk", icons[0], 3, Constants.Quality.GOOD, 20, 30, () => done += "sell ", () => done += "buy ");
                Click(market, 340, 20);
                Click(market, 490, 20);
                Assert.Equal("buy sell ", done);

                object argument = new object();
                object received = null;
                // The entry must hand its stored argument object back to the handler unchanged.
                IconQualityNameQuantityEntry entry = new IconQualityNameQuantityEntry(game.GraphicsDevice, batch, icons[0], icons[1],
                    "Milk", 3, font, args => received = args, argument);
                Click(entry, 25, 25);
                Assert.Same(argument, received);

                int pressed = 0;
                // The click at (60, 60) lands on the entry's first child, where an extra handler
                // counts the press.
                BuildingPanelEntry building = new BuildingPanelEntry(game.GraphicsDevice, font, batch, Texture(game, 128, 128), "100", "Barn", "Cows");
                building.Children[0].MouseClicked += (s, m, r, v) => pressed++;
                IconNameValueButton valueButton = new IconNameValueButton(batch, Texture(game, 150, 50), Texture(game, 150, 50), Texture(game, 32, 32), font);
                valueButton.Value = 7;
                valueButton.MouseClicked += (s, m, r, v) => pressed++;
                Click(building, 60, 60);
                Click(valueButton, 60, 20);
                Assert.Equal(2, pressed);
                // Drawing both rows after the clicks must complete without throwing.
                building.Draw(GameTests.Seconds(0.01));
                valueButton.Draw(GameTests.Seconds(0.01));
            });
        }

        [Fact]
        public void ModelPreviewDrawsInItsOwnViewportAndRestoresTheOldOne()
        {
            GameHost.Run(game =>
            {
                // Drawing the preview must leave the device's viewport bounds as they were before
                // the call.
                Viewport before = game.GraphicsDevice.Viewport;
                ModelPreview preview = new ModelPreview(game.Content.Load<Model>("Bunnies/hbunny"), null, game.GraphicsDevice, 100, 100, 200, 100);
                preview.World = Matrix.CreateTranslation(0, 0, -10);
                preview.Draw(GameTests.Seconds(0.01));
                Assert.Equal(before.Bounds, game.GraphicsDevice.Viewport.Bounds);
            });
        }

        [Fact]
        public void BuildingsPanelListsTheClassesTipsTheirNamesExplainsRefusalsPicksAndCloses()
        {
            GameHost.Run(game =>
            {
                BuildingController buildings = game.GetBuildingManager();
                // Every class gets a blank icon so the panel can lay out a button for it.
                foreach (BuildingClass buildingClass in buildings.GetBuildingClasses())
                    buildingClass.BuildingIcon = Texture(game, 64, 64);
                // The controller outlives a single fact, so the locked class is added only if it
                // is missing. It is removed again at the end.
                if (buildings.FindBuildingClass("Locked") == null)
                    buildings.AddBuildingClass(new LockedClass(game, Texture(game, 64, 64)));
                BuildingsPanel panel = new BuildingsPanel();
                panel.LoadContent(game.GraphicsDevice, game.Content);
                Controller.Instance.ShowControl(panel, LayerID.BuildingsPanel);
                // The raw value 1 is cast into the tool state. Closing the panel must set it back
                // to HAND.
                Controller.Instance.ToolBoxState = (ToolBoxState)1;
                game.RunOneFrame();
                // Entry buttons carry their BuildingClass in Tag and follow the controller's
                // order, so the Locked class, added last, is the last entry.
                List<Button> entries = panel.Children[0].Children[0].Children.OfType<Button>().Where(b => b.Tag is BuildingClass).ToList();
                Assert.Equal(buildings.GetBuildingClasses(), entries.Select(b => (BuildingClass)b.Tag));

                Rectangle locked = entries.Last().GetOnScreenPosition();
                // A released move over the locked entry puts up a tip on the Tip layer by the next
                // frame. The tip reads the name, a blank line, then the description.
                panel.DispatchMouseAction(CommonTests.Mouse(locked.X + 2, locked.Y + 2, ButtonState.Released), new Ray());
                game.RunOneFrame();
                Label tip = GameTests.OnLayer(game, LayerID.Tip).OfType<Control>().Last().Children.OfType<Label>().Last();
                Assert.Equal("Locked\n\nNever", tip.Text);
                // A full click asks CanBeBuilt and shows the refusal reason in a message box on
                // the modal layer.
                Click(panel, locked.X + 2, locked.Y + 2);
                game.RunOneFrame();
                MessageBox refusal = GameTests.OnLayer(game, LayerID.Modal).OfType<MessageBox>().Single();
                Assert.Equal("No money", GameTests.Field<string>(refusal, "text"));
                game.LayerManager.RemoveGameObject(refusal, LayerID.Modal);

                // Clicking Close must take the panel off its layer and set the tool back to HAND.
                Rectangle close = panel.Children[0].Children[0].Children.OfType<Button>().Single(b => b.Text == "Close").GetOnScreenPosition();
                Click(panel, close.X + 5, close.Y + 5);
                game.RunOneFrame();
                Assert.Empty(GameTests.OnLayer(game, LayerID.BuildingsPanel));
                Assert.Equal(ToolBoxState.HAND, Controller.Instance.ToolBoxState);

                Controller.Instance.ShowControl(panel, LayerID.BuildingsPanel);
                game.RunOneFrame();
                Rectangle first = entries.First().GetOnScreenPosition();
                // Clicking a buildable entry must close the panel and make its class the
                // Controller's selected building class.
                Click(panel, first.X + 2, first.Y + 2);
                game.RunOneFrame();
                Assert.Empty(GameTests.OnLayer(game, LayerID.BuildingsPanel));
                Assert.Same(entries.First().Tag, Controller.Instance.SelectedBuildingClass);
                // The locked class is removed so the controller's list is as before.
                buildings.GetBuildingClasses().RemoveAll(c => c is LockedClass);
            });
        }

        [Fact]
        public void ContextMenuButtonsFlyOutOnACircleAndCloseHidesIt()
        {
            GameHost.Run(game =>
            {
                ContextMenu menu = new ContextMenu();
                int chosen = 0;
                // Button labels map to MouseHandler delegates. With one action added, the menu
                // holds two buttons, and clicking the second one hides the menu.
                Hashtable actions = new Hashtable();
                actions["Demolish"] = (MouseHandler)((s, m, r, v) => chosen++);
                menu.AddButtons(actions);
                // Three updates of 0.1 s run before Show, and the buttons must then sit at their
                // places on the circle.
                for (int i = 0; i < 3; i++)
                    menu.Update(GameTests.Seconds(0.1));
                menu.Show();
                game.RunOneFrame();
                Assert.Contains(menu, GameTests.OnLayer(game, LayerID.ContextMenu));
                // Two slots on a circle of radius 90 round the centre (165, 165): above and below.
                Assert.Equal(new Rectangle(90, 50, 150, 50), menu.Children[0].GetOnScreenPosition());
                Assert.Equal(new Rectangle(90, 230, 150, 50), menu.Children[1].GetOnScreenPosition());
                // The point (165, 75) lies inside the upper slot and calls the Demolish handler
                // once.
                Click(menu, 165, 75);
                Assert.Equal(1, chosen);
                Click(menu, 165, 255);
                game.RunOneFrame();
                Assert.DoesNotContain(menu, GameTests.OnLayer(game, LayerID.ContextMenu));
            });
        }

        [Fact]
        public void PanelContainerKeepsEachPanelUnderOneKey()
        {
            GamePanelContainer panels = new GamePanelContainer();
            Control market = new Control();
            // Panels are kept by key. Adding the same panel under a second key throws, and a
            // removed key looks up null.
            panels.AddPanel("market", market);
            Assert.Same(market, panels.GetPanelByKey("market"));
            Assert.Throws<Exception>(() => panels.AddPanel("shop", market));
            panels.RemovePanel("market");
            Assert.Null(panels.GetPanelByKey("market"));
        }

        [Fact]
        public void CowInfoAnimatesAndDrawsItsSkinnedModel()
        {
            GameHost.Run(game =>
            {
                // A one-second clip on bone 0 goes from the identity matrix to a rotation of 1 rad
                // about Y.
                AnimationClip clip = new AnimationClip(TimeSpan.FromSeconds(1), new List<Keyframe>
                {
                    new Keyframe(0, TimeSpan.Zero, Matrix.Identity),
                    new Keyframe(0, TimeSpan.FromSeconds(1), Matrix.CreateRotationY(1))
                });
                // The clip's name, the one bone's matrices, and −1 as that bone's parent index.
                SkinningData data = new SkinningData(new Dictionary<string, AnimationClip> { { "Idle", clip } },
                    new List<Matrix> { Matrix.Identity }, new List<Matrix> { Matrix.Identity }, new List<int> { -1 });
                AnimationPlayer player = new AnimationPlayer(data);
                player.StartClip(clip);
                // The cow's matrix moves to z = −5. Half a second in, the skin transform must
                // carry that translation and a part of the rotation, so its forward vector has
                // changed.
                CowInfo cow = new CowInfo(game.Content.Load<Model>("farmer"), player, Matrix.CreateTranslation(0, 0, -5));
                cow.Update(GameTests.Seconds(0.5));
                Assert.Equal(new Vector3(0, 0, -5), player.GetSkinTransforms()[0].Translation);
                Assert.NotEqual(Matrix.Identity.Forward, player.GetSkinTransforms()[0].Forward);
                // Both draw passes only have to run without throwing.
                cow.BeforeDrawEffects(GameTests.Seconds(0.01), Matrix.Identity);
                cow.Draw(GameTests.Seconds(0.01), Matrix.Identity);
            });
        }

        [Fact]
        public void HiveAndShedStandDrawAndComeDown()
        {
            GameHost.Run(game =>
            {
                Model barn = game.Content.Load<Model>("Buildings/Models/Barn/barn");
                Hive hive = (Hive)new HiveClass(game.GraphicsDevice, barn, null, null, null).CreateBuilding(new Vector3(20, 0, 20));
                // A new hive holds twenty bees in its private list, and it can be deleted straight
                // away.
                Assert.Equal(20, GameTests.Field<List<Hive.Bee>>(hive, "bees").Count);
                hive.Draw(GameTests.Seconds(0.02));
                Assert.True(hive.CanBeDeleted());
                hive.Release();

                BaseBuilding shed = new ShedClass(game.GraphicsDevice, barn, null, null, null).CreateBuilding(Vector3.Zero);
                // A shed built on the barn model reports the Name "Barn".
                Assert.Equal("Barn", shed.Name);
                Assert.True(shed.CanBeDeleted());
                shed.Release();
            });
        }

        [Fact]
        public void AirFilterHoldsElectricityWhileSmokeExists()
        {
            GameHost.Run(game =>
            {
                ResourceController resources = ResourceController.Instance;
                int electricity = resources.Electricity;
                // Electricity is raised by 100 so the filter's use of it shows.
                resources.Electricity = electricity + 100;
                AirFilter filter = new AirFilter(game.GetBuildingManager().FindBuildingClass("Barn"), Vector3.Zero);
                // With the smoke count set by hand to 1, the filter takes 60 electricity and
                // refuses deletion. With the count at 0 it gives the 60 back and can be deleted.
                SmokeController.Instance.ActiveSmokePieces = 1;
                filter.Update(GameTests.Seconds(0.01));
                Assert.Equal(electricity + 40, resources.Electricity);
                Assert.False(filter.CanBeDeleted());
                SmokeController.Instance.ActiveSmokePieces = 0;
                filter.Update(GameTests.Seconds(0.01));
                Assert.Equal(electricity + 100, resources.Electricity);
                Assert.True(filter.CanBeDeleted());
                resources.Electricity = electricity;
            });
        }

        [Fact]
        public void BoomRemovesTheDemolishedBuildingAfterItsExplosion()
        {
            GameHost.Run(game =>
            {
                ResourceController resources = ResourceController.Instance;
                int electricity = resources.Electricity;
                // The windmill is placed at (−230, 0, −230) and registered as a building.
                BaseBuilding windmill = new WiatrakClass(game.GraphicsDevice, game.Content.Load<Model>("Buildings/Models/Barn/barn"), null, null, null)
                    .CreateBuilding(new Vector3(-230, 0, -230));
                game.GetBuildingManager().AddBuilding(windmill, LayerID.Buildings);
                // The Boom must take the windmill out of the controller within 60 frames. One more
                // frame leaves neither of them on the buildings layer, and electricity is back at
                // its starting value.
                Boom boom = new Boom(windmill);
                for (int i = 0; i < 60 && GameTests.Field<List<BaseBuilding>>(game.GetBuildingManager(), "buildings").Contains(windmill); i++)
                    game.RunOneFrame();
                game.RunOneFrame();
                Assert.DoesNotContain(boom, GameTests.OnLayer(game, LayerID.Buildings));
                Assert.DoesNotContain(windmill, GameTests.OnLayer(game, LayerID.Buildings));
                Assert.Equal(electricity, resources.Electricity);
            });
        }

        [Fact]
        public void FarmerWalksToItsDestinationFacingIt()
        {
            GameHost.Run(game =>
            {
                Farmer farmer = new Farmer();
                farmer.LoadContent(game.Content);
                // One second moves the farmer to x 6 facing +x, a roll angle of π/2. The next
                // second stops it exactly at 10 rather than past it.
                farmer.SetDestinationPosition(new Vector3(10, 0, 0));
                farmer.Update(GameTests.Seconds(1));
                Assert.Equal(new Vector3(6, 0, 0), GameTests.Field<Vector3>(farmer, "position"));
                Assert.Equal(MathHelper.PiOver2, GameTests.Field<float>(farmer, "rollAngle"), 3);
                farmer.Update(GameTests.Seconds(1));
                Assert.Equal(new Vector3(10, 0, 0), GameTests.Field<Vector3>(farmer, "position"));
                // Facing -Z is a quarter turn away: a quarter second turns 0.5 rad toward it.
                farmer.SetDestinationPosition(new Vector3(10, 0, -10));
                farmer.Update(GameTests.Seconds(0.25));
                Assert.Equal(MathHelper.PiOver2 + 0.5f, GameTests.Field<float>(farmer, "rollAngle"), 3);
                // Drawing with the game's projection and view matrices must not throw.
                farmer.Draw(GameTests.Seconds(0.01), game.ProjectionMatrix, game.ViewMatrix);
            });
        }

        [Fact]
        public void SmokeEmitterSendsSmokeOnlyWhileEnabled()
        {
            GameHost.Run(game =>
            {
                SmokeController smoke = SmokeController.Instance;
                int sustainability = ResourceController.Instance.Sustainability;
                int active = smoke.ActiveSmokePieces;
                // The emitter sends without being enabled first. Ten updates of 0.1 s must send
                // three to five pieces, each costing 3 sustainability.
                SmokeEmitter emitter = new SmokeEmitter(new Vector3(0, 0, 0));
                for (int i = 0; i < 10; i++)
                    emitter.Update(GameTests.Seconds(0.1));
                int sent = smoke.ActiveSmokePieces - active;
                Assert.InRange(sent, 3, 5);
                Assert.Equal(sustainability - 3 * sent, ResourceController.Instance.Sustainability);
                // Once disabled, it sends nothing, so the active count stays where it was.
                emitter.Enabled = false;
                for (int i = 0; i < 10; i++)
                    emitter.Update(GameTests.Seconds(0.1));
                Assert.Equal(active + sent, smoke.ActiveSmokePieces);
            });
        }
    }
}
