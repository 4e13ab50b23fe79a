/*
 * Shows a full-screen purchase image while the game runs in trial mode and lets the player buy
 * from it. Each update closes the screen once the game is no longer a trial. Pressing A checks the
 * pressing player's profile and either opens the marketplace or pushes an error popup. Pressing B
 * closes this screen and one more.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

public class BuyScreen : MenuScreen
{
    public BuyScreen() :
        base("")
    {
    }

    public override void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);

        // Once the game stops being a trial, for example after a purchase, the screen removes
        // itself on the next update.
        if (!Guide.IsTrialMode)
        {
            ScreenManager.RemoveScreen(this);
        }
    }

    public override void HandleInput(InputState input)
    {
        PlayerIndex playerIndex;
        // The null player filter accepts A from any controller, and playerIndex reports which one
        // pressed it, so the check and the marketplace use that controller's profile.
        if (input.IsButtonPress(Buttons.A, null, out playerIndex))
        {
            // Any exception thrown by the check, the marketplace call or the popup is swallowed,
            // so the press simply has no effect.
            try
            {
                if (CanPlayerBuyGame(playerIndex))
                {
                    Guide.ShowMarketplace(playerIndex);
                }
                else
                {
                    ScreenManager.AddScreen(new NoBuyRightsEcranAchatErrorMenuScreen(EvraRo.Inst.texMenu, playerIndex), playerIndex);
                }
            }
            catch
            { }
        }
        else if (input.IsButtonPress(Buttons.B, null))
        {
            ScreenManager.RemoveScreen(this);
            // After this screen is removed, the screen at the last index of the manager's screen
            // array is removed as well.
            this.ScreenManager.RemoveScreen(this.ScreenManager.GetScreens()[this.ScreenManager.GetScreens().GetUpperBound(0)]);
        }
    }

    /// <summary>
    /// Returns true only for a signed-in profile that is on Live and whose privileges allow
    /// purchasing content; failing any condition returns false.
    /// </summary>
    private bool CanPlayerBuyGame(PlayerIndex player)
    {
        SignedInGamer gamer = Gamer.SignedInGamers[player];

        if (gamer == null)
        {
            // Not signed in to a profile, so we can't be sure they'll be able to buy.
            return false;
        }

        if (!gamer.IsSignedInToLive)
        {
            return false;
        }

        return gamer.Privileges.AllowPurchaseContent;
    }

    public override void Draw(GameTime gameTime)
    {
        EvraRo.Inst.GraphicsDevice.Clear(Color.Black);
        EvraRo.Inst.SpriteBatch.Begin();
        // The fixed 1280x720 rectangle stretches the purchase image over the whole screen.
        EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texEcranAchat, new Rectangle(0, 0, 1280, 720), Color.White);
        EvraRo.Inst.SpriteBatch.End();
    }
}
