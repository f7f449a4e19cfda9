/*
 * Runs the game loop and acts as the model the controller works against. The private constructor,
 * reached only through the static Instance property, sets up the graphics device and the
 * controller. Initialize and LoadContent then build the layers, ground, camera, buildings, trees,
 * bunnies, weapon views and HUD, and Update and Draw drive them every frame. While inGame is set,
 * cursor movement away from the screen centre steers the camera, WASD moves it, the left button
 * fires the gun and the right button throws dynamite. Objects queued for adding to or removing
 * from layers are applied only after the layers have updated, and Update ends the game with a
 * message box on defeat.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game.Panels;
using Game.GameObjects.Buildings;
using Common;
using Controls;
using Game.GameObjects;
using Game.GameObjects.Characters;
using Game.GameObjects.Weapons;
using Game.GameObjects.Tools;
using MessageBox = Game.Panels.MessageBox;

namespace Game
{
    public class Game : Microsoft.Xna.Framework.Game, IModel
    {
        /// <summary>
        /// Phase in radians that grows by 8 per second while walking and feeds Math.Sin for the
        /// camera roll; it is reset to zero when movement stops.
        /// </summary>
        private float walkingAnim;
        /// <summary>
        /// Set at the end of movement handling in CalculateCameraPosition, after the roll has been
        /// computed, so the roll always reacts to the previous frame's walking state.
        /// </summary>
        private bool walking;
        /// <summary>
        /// Chosen by NewGame, FreeGame or BeetTheClock; under FreePlay, Update keeps cash at 10000
        /// or more.
        /// </summary>
        private GamePlayType gamePlayType;
        /// <summary>
        /// Created as a Shotgun in Initialize; Update ticks it each frame, and it fires only while
        /// IsReadyToShot is true.
        /// </summary>
        private IGun gun;

        /// <summary>
        /// Update shows the losing message once this reaches zero or below.
        /// </summary>
        public int Health { get; set; } = 100;
        public GamePlayType GamePlayType { get { return gamePlayType; } }

        private const int ScreenWidth = 1024;
        private const int ScreenHeight = 768;
        /// <summary>
        /// Number of trees InitTrees scatters over the ground, each within ±200 on X and Z.
        /// </summary>
        private const uint TreesCount = 150;
        private const float MOVE_SPEED = .5f;

        /// <summary>
        /// Gates CalculateCameraPosition, so the camera, movement and weapons respond only while it
        /// is set. Escape and game over clear it; FreeGame and answering No to the quit dialog set
        /// it.
        /// </summary>
        private bool inGame;

        public LayerManager LayerManager
        {
            get { return layerManager; }
            set { layerManager = value; }
        }

        private Control tip;

        private GameTime gameTime;

        /// <summary>
        /// Keyed by object, so queuing the same object twice before the next Update makes
        /// Dictionary.Add throw ArgumentException; the same holds for objectsToAdd.
        /// </summary>
        private Dictionary<IGameObject, LayerID> objectsToRemove;
        private Dictionary<IGameObject, LayerID> objectsToAdd;

        private List<IProgressElement> progressElements = new List<IProgressElement>();

        private SpriteFont mainFont;

        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        private Hud mainMenu;
        private LayerManager layerManager;

        private GamePanelContainer panelContainer;

        private GameObjects.Buildings.BuildingController buildingManager;

        public MouseState ms;

        /// <summary>
        /// Fixed at 1024x768 in the constructor; used for the back buffer size, for re-centring the
        /// mouse and for centring panels.
        /// </summary>
        Microsoft.Xna.Framework.Point currentResolution;

        private Ground ground;
        private Texture2D toonMap;
        private Matrix projectionMatrix;
        private Camera camera;

        private IController ctrl;

        public static Effect CelShader;

        BeetTheClock beetTheClock;

        private Texture2D[] buyIcons;
        private Texture2D[] sellIcons;
        private Texture2D[] qualityIcons;

        /// <summary>
        /// Private, so only Instance creates the game. ContentLoader replaces the default content
        /// manager before anything is loaded. The device-settings handler is attached here so it
        /// runs when the device is later created, by which point currentResolution has been set
        /// below.
        /// </summary>
        private Game()
        {
            objectsToRemove = new Dictionary<IGameObject, LayerID>();
            objectsToAdd = new Dictionary<IGameObject, LayerID>();

            //инициализация графической компоненты
            graphics = new GraphicsDeviceManager(this);
            Content = new ContentLoader(Services, "Content");

            graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(
                graphics_PreparingDeviceSettings);

            // Links the controller to this model before any content exists; the controller's own
            // LoadContent is called later from LoadContent.
            ctrl = Controller.Instance;
            ctrl.SetModel(this);

            //меняем разрешение игры
            currentResolution = new Microsoft.Xna.Framework.Point(ScreenWidth, ScreenHeight);
            graphics.PreferredBackBufferWidth = currentResolution.X;
            graphics.PreferredBackBufferHeight = currentResolution.Y;
            // A borderless window of the game's size stands for full screen, which an X server
            // with no window manager (Xvfb) does not grant.
            graphics.IsFullScreen = false;
            Window.IsBorderless = true;
        }

        /// <summary>
        /// Registers the building classes that InitTrees and CreateStartBuildings later look up by
        /// name. LoadContent calls this first, so the lookups find them.
        /// </summary>
        private void LoadBuildingClasses()
        {
            Model barn = Content.Load<Model>("Buildings/Models/Barn/barn");
            Model tree = Content.Load<Model>("Buildings/Models/Tree/tree");

            Effect celShading = Content.Load<Effect>("Effects/StandardEffect");
            Effect previewEffect = Content.Load<Effect>("Effects/PreviewEffect");

            buildingManager = new GameObjects.Buildings.BuildingController();
            buildingManager.AddBuildingClass(new OboraClass(GraphicsDevice, barn, null, celShading, null));
            buildingManager.AddBuildingClass(new TreeClass(GraphicsDevice, tree, null));
        }

        private void InitializeResourcePanels()
        {
            SustainabilityPanel s = new SustainabilityPanel();
            LayerManager.AddGameObject(s, LayerID.HUD);
        }

        /// <summary>
        /// 45° field of view, aspect ratio from the viewport (1024/768 ≈ 1.333), near plane 1 and
        /// far plane 10000. It reads the viewport, so the graphics device must already exist.
        /// </summary>
        private void SetProjectionMatrix()
        {
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, (float)GraphicsDevice.Viewport.Width / GraphicsDevice.Viewport.Height, 1.0f, 10000.0f);
        }

        /// <summary>
        /// Needs the ground loaded and the "Tree" class registered. NextDouble()*2-1 spans [-1,1);
        /// for example 0.75 gives (1.5-1)*200 = 100. Y comes from the ground height, so each tree
        /// sits on the terrain.
        /// </summary>
        public void InitTrees()
        {
            Random rnd = new Random();
            treesPositions = new Vector3[TreesCount];
            for (uint i = 0; i < TreesCount; i++)
            {
                float x = ((float)(rnd.NextDouble() * 2 - 1)) * 200;
                float z = ((float)(rnd.NextDouble() * 2 - 1)) * 200;

                float y = ground.GetHeight(x, z);
                treesPositions[i] = new Vector3(x, y, z);

                BuildingClass b = buildingManager.FindBuildingClass("Tree");
                buildingManager.AddBuilding(b.CreateBuilding(treesPositions[i]), LayerID.Buildings);
            }
        }

        /// <summary>
        /// layerManager must exist before base.Initialize, because base.Initialize calls
        /// LoadContent, which adds objects to it. With inGame false, the camera ignores input until
        /// a menu choice starts play.
        /// </summary>
        protected override void Initialize()
        {
            layerManager = new LayerManager();

            IsMouseVisible = true;
            inGame = false;
            SetProjectionMatrix();
            base.Initialize();
            GraphicsDevice.RasterizerState = new RasterizerState { MultiSampleAntiAlias = false };
            // The clock is given a 10-minute span; it only becomes enabled through BeetTheClock.
            beetTheClock = new BeetTheClock(new TimeSpan(0, 10, 0));
            gun = new Shotgun();

            graphics.IsFullScreen = true;
        }

        /// <summary>
        /// Forces the back buffer to currentResolution each time the device settings are prepared,
        /// overriding whatever the device manager proposed.
        /// </summary>
        void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = currentResolution.X;
            e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = currentResolution.Y;
        }

        /// <summary>
        /// Building classes load first because InitTrees and CreateStartBuildings need them, and
        /// the ground loads before the camera and trees because both query its height.
        /// </summary>
        protected override void LoadContent()
        {
            LoadBuildingClasses();

            toonMap = Content.Load<Texture2D>("Toon");

            DrawingRoutines.ToonMap = toonMap;

            spriteBatch = new SpriteBatch(GraphicsDevice);

            mainMenu = new Hud();
            mainMenu.LoadContent(GraphicsDevice, Content);

            ground = new Ground();
            ground.LoadContent(Content);
            // The camera starts at the origin, raised to the terrain height there.
            Vector3 startingPosition = new Vector3(0, ground.GetHeight(0, 0), 0);

            camera = new Camera(startingPosition, ground, buildingManager);

            mainFont = Content.Load<SpriteFont>("MainFont");

            ((Controller)ctrl).LoadContent(GraphicsDevice, Content);

            layerManager.AddGameObject(ground, LayerID.Ground);

            layerManager.AddGameObject(SmokeController.Instance, LayerID.Ground);

            Sounds.Get().LoadContent(Content);

            panelContainer = new GamePanelContainer();

            new Controls.Button(spriteBatch, Content.Load<Texture2D>("btn_02_wide"), Content.Load<Texture2D>("btn_03_wide"), Content.Load<SpriteFont>("MainFont"));
            new Controls.Button(spriteBatch, Content.Load<Texture2D>("btn_02_wide"), Content.Load<Texture2D>("btn_03_wide"), Content.Load<SpriteFont>("MainFont"));

            // The menu lives on its own layer until NewGame or FreeGame removes it.
            gameMenu = new GameMenu(Content.Load<Texture2D>("game_menu_background"), Content.Load<Texture2D>("btn_02_wide"), Content.Load<Texture2D>("btn_03_wide"), Content.Load<SpriteFont>("MainFont"), spriteBatch);
            LayerManager.AddGameObject(gameMenu, LayerID.GameMenu);

            InitializeResourcePanels();

            
            InitTrees();

            // Registers the character supervisor on the Buildings layer, so the layer manager
            // updates and draws it together with the other objects there.
            LayerManager.AddGameObject(BodySupervisor.Instance, LayerID.Buildings);

            Model shotgunHand = Content.Load<Model>("Weapons/shotgun_hand");
            Model shotgunRifle = Content.Load<Model>("Weapons/shotgun_rifle");

            Model hbunny = Content.Load<Model>("Bunnies/hbunny");
            Model sbunny = Content.Load<Model>("Bunnies/sbunny");

            Model cloud = Content.Load<Model>("cloud");

            Model heartModel = Content.Load<Model>("heart");

            HUDView hudView = new HUDView(heartModel, spriteBatch);

            shotgunView = new ShotgunView(shotgunHand, shotgunRifle);
            LayerManager.AddGameObject(shotgunView, LayerID.Buildings);
            LayerManager.AddGameObject(hudView, LayerID.Buildings);
            // Must run before the CreateHealthyBunny and CreateSickBunny calls below.
            BunnyFactory.Initialize(hbunny, sbunny, cloud);

            Random rnd = new Random();

            // 20 healthy bunnies, each coordinate uniform in [-120,120). Unlike the trees, Y is
            // random too and is not taken from the ground height.
            for (int k = 0; k < 20; k++)
            {
                Vector3 position = new Vector3(
                    (Single)(rnd.NextDouble() * 2 - 1) * 120,
                    (Single)(rnd.NextDouble() * 2 - 1) * 120,
                    (Single)(rnd.NextDouble() * 2 - 1) * 120
                );

                BodySupervisor.Instance.AddCharacter(
                    BunnyFactory.CreateHealthyBunny(position)
                );
            }

            // 20 sick bunnies placed the same way; they draw from the same Random, so their
            // positions differ from the healthy ones.
            for (int k = 0; k < 20; k++)
            {
                Vector3 position = new Vector3(
                    (Single)(rnd.NextDouble() * 2 - 1) * 120,
                    (Single)(rnd.NextDouble() * 2 - 1) * 120,
                    (Single)(rnd.NextDouble() * 2 - 1) * 120
                );

                BodySupervisor.Instance.AddCharacter(
                    BunnyFactory.CreateSickBunny(position)
                );
            }
            
            
            // Loaded for the dynamite that a right click creates in CalculateCameraPosition.
            dynamiteModel = Instance.Content.Load<Model>("dynamite_model");
            boomModel = Instance.Content.Load<Model>("boom");
        }

        protected override void UnloadContent() { }


        /// <summary>
        /// Mouse-look works from the cursor's offset to the screen centre. For example, a cursor at
        /// (612,384) gives dx = 100, so yaw grows by 100/1024*2 ≈ 0.195. The cursor is re-centred
        /// at the end, so the next frame measures only new movement.
        /// </summary>
        private void CalculateCameraPosition(GameTime gameTime)
        {
            KeyboardState kb = Keyboard.GetState();
            MouseState ms = Mouse.GetState();

            Single dx = ms.X - currentResolution.X / 2;
            Single dy = ms.Y - currentResolution.Y / 2;
            
            camera.Pitch += dy / currentResolution.Y * 2;
            camera.Yaw += dx / currentResolution.X * 2;

            Vector3 moveVector = Vector3.Zero;

            Vector3 cameraForwardTarget = camera.GetMoveTarget();

            // Rotating the forward direction by +90° about Y gives the left direction; A adds it
            // and D subtracts it.
            Vector3 cameraLeftTarget = Vector3.Transform(cameraForwardTarget,
                Matrix.CreateRotationY(MathHelper.PiOver2));

            if (kb.IsKeyDown(Keys.A))
                moveVector += cameraLeftTarget;
            
            if (kb.IsKeyDown(Keys.D))
                moveVector -= cameraLeftTarget;

            if (kb.IsKeyDown(Keys.W))
                moveVector += cameraForwardTarget;
            
            if (kb.IsKeyDown(Keys.S))
                moveVector -= cameraForwardTarget;

            // canThrowDynamite makes this edge-triggered: one stick per press, re-armed only once
            // the button is released.
            if ((ms.RightButton == ButtonState.Pressed) && canThrowDynamite)
            {
                canThrowDynamite = false;
                Dynamite d = new Dynamite(dynamiteModel, boomModel, camera.Position, camera.GetLookTarget());
                layerManager.AddGameObject(d, LayerID.Buildings);
            }

            if (ms.RightButton == ButtonState.Released)
            {
                canThrowDynamite = true;
            }
            
            if (walking)
            {
                walkingAnim += (float)gameTime.ElapsedGameTime.TotalSeconds * 8;
                camera.Roll = (float)Math.Sin(walkingAnim) * .03f;
            }

            if (!walking)
            {
                walkingAnim = 0f;
                // When not walking, the roll shrinks by 5% each frame towards level.
                camera.Roll *= .95f;
            }

            // Opposite keys, such as W with S, cancel to zero; that counts as standing still and
            // avoids normalising a zero vector.
            if (moveVector != Vector3.Zero)
            {
                shotgunView.StartWalking();
                // Normalising gives combined keys the same length as a single direction, so the
                // speed below depends only on elapsed time.
                moveVector.Normalize();
                walking = true;
            }
            else
            {
                shotgunView.StopWalking();
                walking = false;
            }

            
            // Holding the button keeps firing whenever the gun reports ready. The ray goes through
            // (512,384), the centre of the 1024x768 screen.
            if ((ms.LeftButton == ButtonState.Pressed) && gun.IsReadyToShot)
            {
                Sounds.Get().PlayShot();
                shotgunView.Shoot();
                gun.Shot(GetMouseRay(512, 384));
            }
            
            // escPressed stops the quit dialog from reopening on every frame while Escape is held;
            // only a No answer in QuitGame clears it.
            if (kb.IsKeyDown(Keys.Escape) && !escPressed)
            {
                escPressed = true;
                inGame = false;
                IsMouseVisible = true;
                QuitGame();
            }
            
            // A unit vector times seconds times 20 gives 20 units per second; a 1/60 s frame moves
            // about 0.33 units.
            camera.MoveTarget = moveVector * (Single)gameTime.ElapsedGameTime.TotalSeconds * 20;

            camera.Update();

            Mouse.SetPosition(
                currentResolution.X / 2,
                currentResolution.Y / 2
            );
        }

        /// <summary>
        /// Unprojects the screen point at depth 0 (near plane) and depth 1 (far plane) with an
        /// identity world matrix. The ray starts on the near plane and points along the normalised
        /// difference of the two points.
        /// </summary>
        public Ray GetMouseRay(int x, int y)
        {
            Vector3 nearsource = new Vector3(x, y, 0.0f);
            Vector3 nearPoint = graphics.GraphicsDevice.Viewport.Unproject(nearsource, projectionMatrix, camera.ViewMatrix, Matrix.Identity);

            Vector3 farsource = new Vector3(x, y, 1.0f);
            Vector3 farPoint = graphics.GraphicsDevice.Viewport.Unproject(farsource, projectionMatrix, camera.ViewMatrix, Matrix.Identity);

            Vector3 direction = farPoint - nearPoint;
            direction.Normalize();


            return new Ray(nearPoint, direction);
        }

        /// <summary>
        /// Layers, progress elements and the base game update first; queued layer changes, the
        /// clock, the cash floor, the gun and the end-of-game checks follow.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            this.gameTime = gameTime;

            //обновляем контроллер
            ResourceController.Instance.Update(gameTime);
            
            // The Back button on the first gamepad exits immediately.
            if (Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
            {
                Exit();
            }
            if (inGame)
            {
                CalculateCameraPosition(gameTime);
            }
            // The mouse is dispatched to the layers every frame, even outside play, so menus and
            // dialogs receive clicks.
            MouseState ms = Microsoft.Xna.Framework.Input.Mouse.GetState();
            Ray mouseRay = GetMouseRay(ms.X, ms.Y);
            layerManager.DispatchMouseAction(Mouse.GetState(), mouseRay);
            layerManager.Update(gameTime);
            this.Camera.Update(gameTime);

            // Finished elements are dropped before the update loop, so one that finishes during
            // this frame is removed only on the next Update.
            progressElements.RemoveAll(ElementToRemove);

            foreach (IProgressElement element in progressElements)
            {
                element.Update(gameTime);
            }

            base.Update(gameTime);

            // Queued changes are applied after the layers have updated, removals before additions.
            // The LayerID is cast to an index into Layers.
            foreach (IGameObject go in objectsToRemove.Keys)
            {
                layerManager.Layers[(int)objectsToRemove[go]].HardRemoveGameObject(go);
            }

            objectsToRemove.Clear();

            foreach (IGameObject go in objectsToAdd.Keys)
            {
                layerManager.Layers[(int)objectsToAdd[go]].HardAddGameObject(go);
            }

            objectsToAdd.Clear();

            beetTheClock.Update(gameTime);

            // For example, cash of 2500 during FreePlay is raised back to 10000.
            if (GamePlayType == GamePlayType.FreePlay && ResourceController.Instance.Cash < 10000)
            {
                ResourceController.Instance.Cash = 10000;
            }
            gun.Update(gameTime);

            // game_over_on_screen allows one message box only. If both conditions hold in the same
            // frame, only this one appears.
            if (Health <= 0 && !game_over_on_screen)
            {
                game_over_on_screen = true;
                MessageBox msg = new MessageBox(
                    "You lose!!!\n\n" +
                    "Insane buninesh has fucked you to death!\n\n" +
                    "You killed " + BodySupervisor.Instance.HeadCount.ToString() + " bunnies!",
                    null, MessageBoxButtons.Ok);
                IsMouseVisible = true;
                inGame = false;                
                msg.MessageBoxClosed += new MessageBoxClosedHandler(msg_MessageBoxClosed);
                msg.Show();
            }

            if (BodySupervisor.Instance.NumHealthyRabbits == 0 && !game_over_on_screen)
            {
                game_over_on_screen = true;
                MessageBox msg = new MessageBox(
                    "GAME OVER!!!\n\n" +
                    "Pink Bunnies have extincted!\n\n" +
                    "You fragged " + BodySupervisor.Instance.HeadCount.ToString() + " bunnies!",
                    null, MessageBoxButtons.Ok);
                IsMouseVisible = true;
                inGame = false;
                msg.MessageBoxClosed += new MessageBoxClosedHandler(msg_MessageBoxClosed);
                msg.Show();
            }
        }

        /// <summary>
        /// Closing either game-over box exits the game.
        /// </summary>
        private void msg_MessageBoxClosed(object sender, MessageBoxResults results)
	    {
		    Exit();
	    }

        /// <summary>
        /// Predicate for RemoveAll on progressElements.
        /// </summary>
        private static bool ElementToRemove(IProgressElement element)
        {
            return element.Finished;
        }

        /// <summary>
        /// Resets depth testing and opaque blending before drawing, since earlier drawing may have
        /// changed them. Layers draw in three passes (BeforeDrawEffects, Draw, AfterDrawEffects),
        /// and the clock is drawn after all layers.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice state = GraphicsDevice;
            state.DepthStencilState = DepthStencilState.Default;
            state.BlendState = BlendState.Opaque;
            GraphicsDevice.Clear(Color.CornflowerBlue);

            layerManager.BeforeDrawEffects(gameTime);
            layerManager.Draw(gameTime);
            layerManager.AfterDrawEffects(gameTime);

            beetTheClock.Draw(gameTime);

            base.Draw(gameTime);
        }

        public void SetController(IController ctrl)
        {
            this.ctrl = ctrl;
        }

        public Matrix ProjectionMatrix
        {
            get { return projectionMatrix; }
        }

        public Matrix ViewMatrix
        {
            get { return camera.ViewMatrix; }
        }

        public GamePanelContainer GetGamePanels()
        {
            return panelContainer;
        }

        public void AddProgressElement(IProgressElement element)
        {
            progressElements.Add(element);
        }

        public void RemoveProgressElement(IProgressElement element)
        {
            progressElements.Remove(element);
        }

        public GameObjects.Buildings.BuildingController GetBuildingManager()
        {
            return buildingManager;
        }

        private static IModel _instance;
        private Vector3[] treesPositions;
        private ShotgunView shotgunView;
        private GameMenu gameMenu;
        private bool canThrowDynamite = true;
        private Model dynamiteModel;
        private Model boomModel;
        private bool game_over_on_screen;

        /// <summary>
        /// The first access constructs the game; later accesses return the same object.
        /// </summary>
        public static IModel Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Game();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Yes exits. No resumes play with the cursor hidden and clears escPressed so Escape can
        /// open the dialog again.
        /// </summary>
        public void QuitGame()
        {
            MessageBox msg = new MessageBox(
                    "Really wanna quit this ass-kicking game?",
                    null, MessageBoxButtons.YesNo);
            msg.MessageBoxClosed += (sender, result) =>
                {
                    switch (result)
                    {
                        case MessageBoxResults.Yes: Exit(); break;
                        case MessageBoxResults.No: escPressed = false; inGame = true; IsMouseVisible = false; break;
                    }
                };
            msg.Show();
        }

        private bool escPressed;

        public void NewGame()
        {
            this.gamePlayType = GamePlayType.Campaign;
            this.layerManager.RemoveGameObject(gameMenu, LayerID.GameMenu);

            CreateStartBuildings();
        }

        /// <summary>
        /// Replaces any previous tip. The black label is offset by 4 pixels and added before the
        /// white one, giving a shadow behind the text. A null or empty text only removes the
        /// current tip.
        /// </summary>
        public void ShowTipOnCursor(string tipText)
        {
            if (tip != null)
            {
                layerManager.RemoveGameObject(tip, LayerID.Tip);
            }

            if (!String.IsNullOrEmpty(tipText))
            {
                tip = new Control();
                tip.AddChild(new Controls.Label(GraphicsDevice, mainFont, tipText, new Vector2(4, 4), Color.Black));
                tip.AddChild(new Controls.Label(GraphicsDevice, mainFont, tipText, new Vector2(0, 0), Color.White));

                layerManager.AddGameObject(tip, LayerID.Tip);
            }
            else
            {
                tip = null;
            }
        }


        /// <summary>
        /// Hides the cursor and sets inGame, so camera control starts on the next Update.
        /// </summary>
        public void FreeGame()
        {
            IsMouseVisible = false;
            inGame = true;
            this.gamePlayType = GamePlayType.FreePlay;
            this.layerManager.RemoveGameObject(gameMenu, LayerID.GameMenu);

            CreateStartBuildings();
        }

        /// <summary>
        /// The barn is placed at fixed coordinates, including a fixed height. The tree at
        /// (-100,-150) takes its height from the ground.
        /// </summary>
        private void CreateStartBuildings()
        {
            BuildingClass barn = buildingManager.FindBuildingClass("Barn");

            BaseBuilding bb = barn.CreateBuilding(new Vector3(-142.7892f, 1.0356201f, -193.6624f));
            buildingManager.AddBuilding(bb, LayerID.Buildings);

            BuildingClass tree = buildingManager.FindBuildingClass("Tree");

            float y = ground.GetHeight(-100, -150);
            buildingManager.AddBuilding(tree.CreateBuilding(new Vector3(-100, y, -150)), LayerID.Buildings);
        }

        public Ground GetGroundObject()
        {
            return this.ground;
        }

        public GameTime CurrentGameTime
        {
            get { return this.gameTime; }
        }

        public Microsoft.Xna.Framework.Point CurrentResolution
        {
            get { return this.currentResolution; }
        }

        /// <summary>
        /// Centres a panel on screen; a 300x200 panel gets (512-150, 384-100) = (362,284). Integer
        /// division drops halves.
        /// </summary>
        public Microsoft.Xna.Framework.Point PanelPosition(int width, int height)
        {
            return new Microsoft.Xna.Framework.Point(
                currentResolution.X / 2 - width / 2,
                currentResolution.Y / 2 - height / 2
            );
        }

        public Camera Camera
        {
            get { return camera; }
        }

        /// <summary>
        /// Deferred until the end of the next Update so layers are not changed while they are
        /// updating.
        /// </summary>
        public void AddObjectToRemoveFromLayerList(IGameObject gameObject, LayerID layer)
        {
            objectsToRemove.Add(gameObject, layer);
        }

        public void AddObjectToAddToLayerList(IGameObject gameObject, LayerID layer)
        {
            objectsToAdd.Add(gameObject, layer);
        }

        public Texture2D[] QualityIcons
        {
            get { return qualityIcons; }
        }

        /// <summary>
        /// FreeGame sets FreePlay first; it is then overwritten with BeetTheTime, so the cash floor
        /// in Update no longer applies.
        /// </summary>
        public void BeetTheClock()
        {
            FreeGame();
            this.gamePlayType = GamePlayType.BeetTheTime;
            beetTheClock.Enabled = true;
        }

        /// <summary>
        /// Explicit implementations pass the base game's GraphicsDevice and Content through IModel.
        /// </summary>
        GraphicsDevice IModel.GraphicsDevice
        {
            get { return GraphicsDevice; }
        }

        ContentManager IModel.Content
        {
            get { return Content; }
        }

        public void QuitGameWithoutAsking()
        {
            Exit();
        }
    }
}
