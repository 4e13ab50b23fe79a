/*
 * Pops up over the menu to tell a player that their profile cannot buy the game, then closes
 * itself. HandleInput walks through a fixed sequence of flag states: wait for the Guide to hide,
 * begin the message box, wait for the box to complete, end it, wait for the Guide to hide again,
 * then exit. Draw fades the back buffer and draws the base menu, then clears to black and draws
 * the menu background.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

    class NoBuyRightsErrorMenuScreen : MenuScreen
    {
        const int REQ_HEIGHT = 310;

        Texture2D m_texMenu;

        /// <summary>
        /// True until the message box has been begun; the first stage of the sequence.
        /// </summary>
        bool m_isWaitingForMsgBoxToShow = true;
        IAsyncResult m_msgBoxRes, m_devSelRes;
        bool m_loadLevelSelectMenuAfter = false;
        bool m_isWaitingForMsgBoxToDisapear = false;
        bool m_isDone = false;

        PlayerIndex m_playerIndex;

        public NoBuyRightsErrorMenuScreen(Texture2D pTexMenu, PlayerIndex pPlayerIndex)
            : base("")
        {
            m_texMenu = pTexMenu;

            this.m_playerIndex = pPlayerIndex;

            IsPopup = true;

            FirstItemPos = new Vector2(600, 370);
            DoTransition = false;

            // Its only entry is the menu texture, with a handler that does nothing.
            MenuEntry yes = new MenuEntry(m_texMenu, null);
            yes.m_height = 75;
            
            yes.Selected += yesMenuEntrySelected;
            MenuEntries.Add(yes);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            if (m_isWaitingForMsgBoxToShow)
            {
                // The message box can be begun only while the Guide is hidden; if it throws, the
                // flag stays true and the call is retried on the next input pass.
                if (!Guide.IsVisible)
                {
                    try
                    {
                        List<string> ordered = new List<string>();
                        ordered.Add("Ok");
                        // The single "Ok" button is both the only choice and the focused one at
                        // index 0.
                        m_msgBoxRes = Guide.BeginShowMessageBox(m_playerIndex, "Buy priviledges required", "This controller is either not signed in to xbox live, or the account it is linked to does not have the rights necessary to purchase this game. After closing this message, please sign in to an account that has purchase rights and try again.", ordered, 0, MessageBoxIcon.Alert, null, null);
                        m_isWaitingForMsgBoxToShow = false;
                    }
                    catch { }

                }
            }
            else if (m_isWaitingForMsgBoxToDisapear)
            {
                if (!Guide.IsVisible)
                {

                    m_isWaitingForMsgBoxToDisapear = false;
                    m_isDone = true;
                }
            }
            else if (!m_isWaitingForMsgBoxToDisapear && m_msgBoxRes.IsCompleted)
            {
                if (!Guide.IsVisible)
                {
                    // The chosen button is not read; ending the box only completes the async call
                    // before the last wait.
                    Guide.EndShowMessageBox(m_msgBoxRes);
                    m_isWaitingForMsgBoxToDisapear = true;
                }
            }

            // The screen exits in the same pass in which the final wait ends.
            if (m_isDone)
            {
                ExitScreen();

            }
        }

        void yesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

        }
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 3 / 7);

            base.Draw(gameTime);

            EvraRo.Inst.GraphicsDevice.Clear(Color.Black);

        
            EvraRo.Inst.SpriteBatch.Begin();
            // Draws the menu background full screen on the buffer just cleared to black.
            EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texMenu, new Rectangle(0, 0, 1280, 720), Color.White);
            EvraRo.Inst.SpriteBatch.End();
        }


    }
