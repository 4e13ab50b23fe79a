/*
 * Shows a splash screen until a player presses Start or A, then asks for a storage device, opens a
 * save container on it, loads saved progress and replaces itself with the main menu. Update polls
 * the storage requests once per frame and moves through them in order: begin the selector, end it
 * and begin opening the container, then end the container open. Any cancelled or failed stage sets
 * the game-wide StorageDeviceDiscarded flag, which blocks new selector requests and also lets the
 * menu load go ahead without storage. The constructor starts the loader thread and the menu music,
 * and LoadContent puts the splash and menu textures on the shared game instance for later screens.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;

    class IntroScreen : GameScreen
    {
        ContentManager contentIntro;
        ContentManager contentMenu;

        IAsyncResult m_storageDeviceRequestResult;

        double m_introStartTick = double.MaxValue;

        bool m_warningPassed = false;
        /// <summary>
        /// Total game time in milliseconds at the frame the splash was passed; stays 0 until then.
        /// </summary>
        double m_timeOfWarningPass;

        bool m_startWanted = false;

        public bool m_loadingComplete = false;

        GameLoader m_gameLoader = null;
        Thread m_gameLoaderThread = null;

        IAsyncResult m_openContainerRequestResult;
        /// <summary>
        /// Once set, the selector-result branch is skipped, so EndShowSelector is not called again
        /// for this screen.
        /// </summary>
        bool m_containerOpenStarted = false;

        /// <summary>
        /// Filled by the out parameter of the button checks in Update and passed on as the
        /// controlling player of the main menu.
        /// </summary>
        PlayerIndex controllingPlayer;

        public IntroScreen()
        {
            TransitionOnTime = TimeSpan.Zero;
            TransitionOffTime = TimeSpan.Zero;

            // The thread object is held only in a local, so nothing here joins or tracks the
            // loader thread.
            m_gameLoader = new GameLoader(this);
            Thread loaderThread = new Thread(m_gameLoader.LoadData);
            loaderThread.Start();

            EvraRo.Inst.PlayMusic("mainmenu");
        }

        public override void LoadContent()
        {
            
            // The intro and menu managers are created only when missing, while the five image
            // managers on the game instance below are replaced on every call.
            if (contentIntro == null)
                contentIntro = new ContentManager(EvraRo.Inst.Services, "Content");
            if (contentMenu == null)
                contentMenu = new ContentManager(EvraRo.Inst.Services, "Content");

            EvraRo.Inst.contentImageNow = new ContentManager(EvraRo.Inst.Services, "Content");
            EvraRo.Inst.contentImageOptionX = new ContentManager(EvraRo.Inst.Services, "Content");
            EvraRo.Inst.contentImageOptionY = new ContentManager(EvraRo.Inst.Services, "Content");
            EvraRo.Inst.contentImageOptionA = new ContentManager(EvraRo.Inst.Services, "Content");
            EvraRo.Inst.contentImageOptionB = new ContentManager(EvraRo.Inst.Services, "Content");


            // These go on the game instance because MainMenuScreen receives texMenu and texIntro,
            // and MenuEntry draws its selection cursor from texMenuFee1 and texMenuFee2.
            EvraRo.Inst.texIntro = contentIntro.Load<Texture2D>("Images\\SPLASHSCREEN_PRESS_START");
            EvraRo.Inst.texMenu = contentMenu.Load<Texture2D>("Images\\SPLASHSCREEN_sans_items");
            EvraRo.Inst.texMenuFee1 = contentMenu.Load<Texture2D>("Images\\curseurFEE_1");
            EvraRo.Inst.texMenuFee2 = contentMenu.Load<Texture2D>("Images\\curseurFEE_2");

            EvraRo.Inst.ResetElapsedTime();
        }


        public override void UnloadContent()
        {
            
        }

        /// <summary>
        /// Exits the screen when it is cancelled.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Event handler that forwards to OnCancel.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }


        public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);

            if (!m_warningPassed)
            {
                // Checked only while the splash is up; a B press on any controller, given by the
                // null player, exits the game.
                if (inputState.IsButtonPress(Buttons.B, null))
                {
                    EvraRo.Inst.Exit();
                }
                // The || chain stops at the first press found, so controllingPlayer holds that
                // player; for example, A on player three with no press on player one or two leaves
                // PlayerIndex.Three.
                if (inputState.IsButtonPress(Buttons.Start, PlayerIndex.One, out controllingPlayer) ||
                    inputState.IsButtonPress(Buttons.A, PlayerIndex.One, out controllingPlayer) ||
                    inputState.IsButtonPress(Buttons.Start, PlayerIndex.Two, out controllingPlayer) ||
                    inputState.IsButtonPress(Buttons.A, PlayerIndex.Two, out controllingPlayer) ||
                    inputState.IsButtonPress(Buttons.Start, PlayerIndex.Three, out controllingPlayer) ||
                    inputState.IsButtonPress(Buttons.A, PlayerIndex.Three, out controllingPlayer) ||
                    inputState.IsButtonPress(Buttons.Start, PlayerIndex.Four, out controllingPlayer) ||
                    inputState.IsButtonPress(Buttons.A, PlayerIndex.Four, out controllingPlayer))
                {
                    m_timeOfWarningPass = gameTime.TotalGameTime.TotalMilliseconds;
                    m_warningPassed = true;
                }
            }

            // A selector is begun only once the splash is passed, no request is pending, no device
            // is chosen or discarded, and the Guide is hidden, since XNA refuses to show the
            // selector while the Guide is visible.
            if (m_warningPassed && m_storageDeviceRequestResult==null && EvraRo.Inst.StorageDevice == null && !EvraRo.Inst.StorageDeviceDiscarded && !Guide.IsVisible)
            {
                try
                {
                    m_storageDeviceRequestResult = StorageDevice.BeginShowSelector(null, null);
                }
                catch
                {
                    // Leaves m_storageDeviceRequestResult null, so the same request is tried again
                    // next frame.
                    return;
                }
            }

            if (m_storageDeviceRequestResult != null && m_storageDeviceRequestResult.IsCompleted && !m_containerOpenStarted)
            {
                try
                {
                    // A null device from a dismissed selector, or a disconnected device, marks
                    // storage as discarded instead of opening a container.
                    EvraRo.Inst.StorageDevice = StorageDevice.EndShowSelector(m_storageDeviceRequestResult);
                    if (EvraRo.Inst.StorageDevice != null && EvraRo.Inst.StorageDevice.IsConnected)
                    {
                        m_openContainerRequestResult = EvraRo.Inst.StorageDevice.BeginOpenContainer("Labyrinth X", null, null);
                        m_containerOpenStarted = true;
                    }
                    else
                        EvraRo.Inst.StorageDeviceDiscarded = true;
                }
                catch
                {
                    EvraRo.Inst.StorageDeviceDiscarded = true;
                }
                // Clearing the handle makes this branch run once per request, and with a device
                // now set or the discarded flag raised, the check above starts no second selector.
                m_storageDeviceRequestResult = null;
            }

            if (m_openContainerRequestResult != null && m_openContainerRequestResult.IsCompleted)
            {
                try
                {
                    if (EvraRo.Inst.StorageDevice != null && EvraRo.Inst.StorageDevice.IsConnected)
                    {
                        // A null container counts as a failure, just like an exception or a device
                        // unplugged while the open was pending.
                        EvraRo.Inst.StorageContainer = EvraRo.Inst.StorageDevice.EndOpenContainer(m_openContainerRequestResult);
                        if (EvraRo.Inst.StorageContainer == null)
                            EvraRo.Inst.StorageDeviceDiscarded = true;
                        
                    }
                    else
                        EvraRo.Inst.StorageDeviceDiscarded = true;
                }
                catch
                {
                    EvraRo.Inst.StorageDeviceDiscarded = true;
                }
                m_openContainerRequestResult = null;
            }

            if (m_warningPassed)
            {
                // Runs when a container is open or storage was given up; with no container,
                // SavedData.Load fails inside its own catch and both unlock flags stay false.
                if (EvraRo.Inst.StorageContainer != null || EvraRo.Inst.StorageDeviceDiscarded)
                {
                    //load game

                    EvraRo.Inst.savedData = new SavedData();
                    // Loading must come before the menu is built, because MainMenuScreen's
                    // constructor reads savedData to decide which continue entries to show.
                    EvraRo.Inst.savedData.Load();

                    // The menu is added before this screen removes itself, so the screen manager
                    // always has a screen to show.
                    this.ScreenManager.AddScreen(new MainMenuScreen(EvraRo.Inst.texMenu, EvraRo.Inst.texIntro), controllingPlayer);
                    this.ScreenManager.RemoveScreen(this);


                }
            }
        }
       
        public override void Draw(GameTime gameTime)
        {
            double introWaitTime = (gameTime.TotalGameTime.TotalMilliseconds - m_timeOfWarningPass) / 1000.0;
            EvraRo.Inst.GraphicsDevice.Clear(Color.Black);

            //draw background
            SpriteBatch spriteBatch = EvraRo.Inst.SpriteBatch;
            spriteBatch.Begin();

            //startSplashScreen
            EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texIntro, new Rectangle(0, 0, 1280, 720), Color.White);
            EvraRo.Inst.SpriteBatch.End();

            // Blocks the game thread for 15 ms on every draw of this screen.
            Thread.Sleep(15);

        }


    }
