/*
 * Builds the main menu from texture entries: new game, up to two continue entries unlocked by
 * saved data, credits, a purchase entry shown only in trial mode, and quit. Each entry's Selected
 * handler pushes a gameplay, credits or error screen on top of the menu, opens the marketplace, or
 * exits the game. Update keeps the entry list in step with the trial status and the unlock flags,
 * which can change while the menu is open, before the base menu handles input on the corrected
 * list. Draw paints the full-screen background and then lets the base class draw the entries over
 * it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;


    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Both continue entries are fields so Update can test whether they are in the list and put
        /// them back in.
        /// </summary>
        MenuEntry continu;
        MenuEntry continu2;
        /// <summary>
        /// Kept as a field so Update can find and remove it once the game is no longer a trial.
        /// </summary>
        MenuEntry purchase;

        public MainMenuScreen(Texture2D pTexMenu, Texture2D pTexIntro)
            : base("")
        {
            // Create our menu entries.
            FirstItemPos = new Vector2(925, 280);

            MenuEntry newGame = new MenuEntry(EvraRo.Inst.texMenuItem_NewGameEnabled, null);


            continu = new MenuEntry(EvraRo.Inst.texMenuItem_CheckPoint1, null);
            continu2 = new MenuEntry(EvraRo.Inst.texMenuItem_CheckPoint2, null);
            // Each entry reports 59 through GetHeight instead of the MenuEntry default of 105.
            continu.m_height = 59;
            continu2.m_height = 59;

            continu.Selected += continuMenuEntrySelected;
            continu2.Selected += continu2MenuEntrySelected;

            MenuEntry credits = new MenuEntry(EvraRo.Inst.texMenuItem_CreditsEnabled, null);
            purchase = new MenuEntry(EvraRo.Inst.texMenuItem_PurchaseEnabled, null);
            MenuEntry exit = new MenuEntry(EvraRo.Inst.texMenuItem_QuitEnabled, null);

            newGame.m_height = 59;
            credits.m_height = 59;
            purchase.m_height = 59;
            exit.m_height = 59;

            // Hook up menu event handlers.

            newGame.Selected += newGameMenuEntrySelected;
            credits.Selected += creditsMenuEntrySelected;
            purchase.Selected += purchaseMenuEntrySelected;
            exit.Selected += quitEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(newGame);
            // Resulting order is new game, continue, continue 2, credits, purchase, quit; in a
            // trial with only continue unlocked, the list is new game, continue, credits,
            // purchase, quit, and continue 2 is left out even if unlocked.
            if (EvraRo.Inst.savedData.unlockedContinue)
                MenuEntries.Add(continu);
            if (EvraRo.Inst.savedData.unlockedContinue2 && !Guide.IsTrialMode)
                MenuEntries.Add(continu2);
            MenuEntries.Add(credits);
            if (Guide.IsTrialMode)
                MenuEntries.Add(purchase);
            MenuEntries.Add(exit);


        }


        public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            // Once the game is bought while the menu is open, the purchase entry goes away and the
            // selection returns to the first entry, so the selected index cannot point past the
            // shortened list.
            if (MenuEntries.Contains(purchase) && !Guide.IsTrialMode)
            {
                selectedEntry = 0;
                MenuEntries.Remove(purchase);
            }

            if (!MenuEntries.Contains(continu) && EvraRo.Inst.savedData.unlockedContinue)
            {
                // Index 1 puts a newly unlocked continue entry right after new game.
                MenuEntries.Insert(1, continu);
            }
            if (!MenuEntries.Contains(continu2) && EvraRo.Inst.savedData.unlockedContinue2 && !Guide.IsTrialMode)
            {
                // Index 2 is the slot right after continue when continue is present.
                MenuEntries.Insert(2, continu2);
            }

            // Runs after the list changes so this frame's input and entry updates use the
            // corrected list.
            base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);
        }



        public override void LoadContent()
        {


        }

        public override void UnloadContent()
        {
           
        }

        #region Handle Input
        /// <summary>
        /// Event handler for when the New Game menu entry is selected.
        /// </summary>
        void newGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The gameplay screen is pushed over the menu rather than replacing it, and the three
            // play entries differ only in the starting situation constant.
            ScreenManager.AddScreen(new GamePlayScreen(EvraRo.SITNUM_DEBUT, e.PlayerIndex),e.PlayerIndex);
        }

        void continuMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new GamePlayScreen(EvraRo.SITNUM_CONTINUE, e.PlayerIndex), e.PlayerIndex);
        }
        void continu2MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new GamePlayScreen(EvraRo.SITNUM_CONTINUE_2, e.PlayerIndex), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for the bestiary menu entry; it does nothing.
        /// </summary>
        void bestiaryMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
        }

        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        void creditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);
        }

        void purchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                // Players who cannot buy get an error screen instead of the marketplace; any
                // exception from either path is swallowed and the menu stays as it was.
                if (CanPlayerBuyGame(e.PlayerIndex))
                    Guide.ShowMarketplace(e.PlayerIndex);
                else
                    ScreenManager.AddScreen(new NoBuyRightsErrorMenuScreen(EvraRo.Inst.texMenu, e.PlayerIndex), e.PlayerIndex);
            }
            catch (Exception ex)
            {
                //let screen close
            }
        }

        bool CanPlayerBuyGame(PlayerIndex player)
        {
            // No signed-in gamer on that controller gives null, which counts as unable to buy.
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            if (gamer == null) return false;
            if (gamer.IsSignedInToLive == false) return false;
            // A Live profile can still be refused when its privileges block content purchases.
            return gamer.Privileges.AllowPurchaseContent;
        }

        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        void quitEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            EvraRo.Inst.Exit();
        }

        /// <summary>
        /// Cancelling the main menu does nothing.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            EvraRo.Inst.Exit();
        }

        #endregion

        #region Draw

        
        public override void Draw(GameTime gameTime)
        {
            EvraRo.Inst.GraphicsDevice.Clear(Color.Black);
            EvraRo.Inst.SpriteBatch.Begin();
            // The background goes in its own batch before base.Draw so the entries are drawn over
            // it.
            EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texMenu, new Rectangle(0, 0, 1280, 720), Color.White);
            EvraRo.Inst.SpriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion
    }
