/*
 * Popup pushed when the pressing controller cannot buy the game. Each frame, HandleInput drives a
 * Guide message box through a short sequence of states. It waits until the Guide is hidden and
 * then opens the box. Once the asynchronous result completes it ends the box, waits for the Guide
 * to be hidden again and then exits. When drawn, it fades the back buffer, draws its entries and
 * then clears to black and draws the purchase image.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

class NoBuyRightsEcranAchatErrorMenuScreen : MenuScreen
{
    /// <summary>
    /// Starts true and is cleared only after BeginShowMessageBox returns, so a call that throws is
    /// tried again on a later frame.
    /// </summary>
    bool m_isWaitingForMsgBoxToShow = true;
    Texture2D m_texMenu;
    /// <summary>
    /// Assigned by BeginShowMessageBox; the completion branch below can run only once the
    /// waiting-to-show flag is cleared, which happens after this is set.
    /// </summary>
    IAsyncResult m_msgBoxRes;
    IAsyncResult m_devSelRes;
    bool m_loadLevelSelectMenuAfter = false;
    bool m_isWaitingForMsgBoxToDisapear = false;
    bool m_isDone = false;
    const int REQ_HEIGHT = 310;
    PlayerIndex m_playerIndex;


    public NoBuyRightsEcranAchatErrorMenuScreen(Texture2D pTexMenu, PlayerIndex pPlayerIndex)
        : base("")
    {
        m_texMenu = pTexMenu;   
        m_playerIndex = pPlayerIndex;
        IsPopup = true;
        
        // Puts the single entry at a fixed position and turns off the sideways slide used by the
        // base Draw.
        FirstItemPos = new Vector2(600, 370);
        DoTransition = false;

        MenuEntry yes = new MenuEntry(m_texMenu,null);
        yes.m_height = 75;
        yes.Selected += yesMenuEntrySelected;
        MenuEntries.Add(yes);


     
    }


    public override void HandleInput(InputState input)
    {
        base.HandleInput(input);

        if (m_isWaitingForMsgBoxToShow)
        {
            // Opening is attempted only while the Guide is hidden.
            if (!Guide.IsVisible)
            {
                try
                {
                        List<string> myButtons = new List<string>();
                        myButtons.Add("Ok");
                                
                        m_msgBoxRes = Guide.BeginShowMessageBox(m_playerIndex, 
                            "Buy privileges required", 
                            "This controller is either not signed in to xbox live, or the account it is linked to does not have the rights necessary to purchase this game. After closing this message, please try again with a signed in controller that has purchase rights.", 
                            myButtons, 
                            0, // the index of the default selection
                            MessageBoxIcon.Alert, 
                            null, 
                            null);
                        m_isWaitingForMsgBoxToShow = false;
                }
                catch
                {                    
                }
            }
        }
        else if (m_isWaitingForMsgBoxToDisapear && !Guide.IsVisible)
        {
            m_isWaitingForMsgBoxToDisapear = false;
            this.m_isDone = true;
        }
        else if (!m_isWaitingForMsgBoxToDisapear && m_msgBoxRes.IsCompleted && !Guide.IsVisible)
        {
            // Read the result so we can avoid memory leaks.
            Guide.EndShowMessageBox(m_msgBoxRes);
            m_isWaitingForMsgBoxToDisapear = true;
        }
       
        // ExitScreen is called on the same frame the done flag is set, and again on any later
        // frame that still reaches this point.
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
        // Fades the back buffer by an amount proportional to TransitionAlpha before the base draws
        // the entry.
        ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 3 / 7);
        base.Draw(gameTime);

        EvraRo.Inst.GraphicsDevice.Clear(Color.Black);
        EvraRo.Inst.SpriteBatch.Begin();
        EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texEcranAchat, new Rectangle(0, 0, 1280, 720), Color.White);
        EvraRo.Inst.SpriteBatch.End();
    }
}
