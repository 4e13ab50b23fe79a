#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion // Using Statements

/// <summary>
/// Shows the credits image full-screen, and selecting returns to the screen below.
/// </summary>
public class CreditsScreen : MenuScreen
{
    public CreditsScreen()
        : base("")
    {

        // This entry exists only so that selecting it removes the screen.
        MenuEntry acceptEntry = new MenuEntry(null,null);

        acceptEntry.Selected += retMenuEntrySelected;

        MenuEntries.Add(acceptEntry);
    }

    /// <summary>
    /// Event handler for when the return menu entry is selected.
    /// </summary>
    private void retMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
        ScreenManager.RemoveScreen(this);

    }

    public override void Draw(GameTime gameTime)
    {
        EvraRo.Inst.GraphicsDevice.Clear(Color.Black);
   
        EvraRo.Inst.SpriteBatch.Begin();
        // Stretched to the 1280x720 back buffer set in the EvraRo constructor.
        EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texCredits, new Rectangle(0, 0, 1280, 720),
            Color.White);
      
        EvraRo.Inst.SpriteBatch.End();
    }
}
