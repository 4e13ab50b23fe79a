#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
#endregion

/// <summary>
/// Holds the stack of screens: it updates each of them, hands the input to the topmost one that
/// is on or transitioning on, and draws those that are not hidden, bottom first.
/// </summary>
public class ScreenManager
{
    #region Fields

    List<GameScreen> m_screens = new List<GameScreen>();
    List<GameScreen> m_screensToUpdate = new List<GameScreen>();

    InputState m_input = new InputState();

    #endregion

    #region Update and Draw

    public void Update(GameTime gameTime)
    {
        m_input.Update();

        // A copy, so that screens can add or remove screens while they update.
        m_screensToUpdate.Clear();
        m_screensToUpdate.AddRange(m_screens);

        bool otherScreenHasFocus = false;
        bool coveredByOtherScreen = false;

        while (m_screensToUpdate.Count > 0)
        {
            GameScreen screen = m_screensToUpdate[m_screensToUpdate.Count - 1];
            m_screensToUpdate.RemoveAt(m_screensToUpdate.Count - 1);

            screen.Update(gameTime, m_input, otherScreenHasFocus, coveredByOtherScreen);

            if (screen.ScreenState == ScreenState.TransitionOn ||
                screen.ScreenState == ScreenState.Active)
            {
                // The first such screen takes the input; those below it lose the focus.
                if (!otherScreenHasFocus)
                {
                    screen.HandleInput(m_input);
                    otherScreenHasFocus = true;
                }

                if (!screen.IsPopup)
                    coveredByOtherScreen = true;
            }
        }
    }

    public void Draw(GameTime gameTime)
    {
        foreach (GameScreen screen in m_screens)
        {
            if (screen.ScreenState == ScreenState.Hidden)
                continue;

            screen.Draw(gameTime);
        }
    }

    #endregion

    #region Public Methods

    public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
    {
        screen.ControllingPlayer = controllingPlayer;
        screen.ScreenManager = this;
        screen.LoadContent();

        m_screens.Add(screen);
    }

    /// <summary>
    /// Removes the screen at once, without a transition; ExitScreen transitions it off first.
    /// </summary>
    public void RemoveScreen(GameScreen screen)
    {
        screen.UnloadContent();

        m_screens.Remove(screen);
        m_screensToUpdate.Remove(screen);
    }

    /// <summary>
    /// A copy of the stack, bottom first.
    /// </summary>
    public GameScreen[] GetScreens()
    {
        return m_screens.ToArray();
    }

    /// <summary>
    /// Draws black over the whole back buffer at the given alpha, 0 to 255.
    /// </summary>
    public void FadeBackBufferToBlack(int alpha)
    {
        EvraRo.Inst.SpriteBatch.Begin();
        EvraRo.Inst.SpriteBatch.Draw(EvraRo.Inst.texBlank, new Rectangle(0, 0, 1280, 720), new Color(0, 0, 0, alpha));
        EvraRo.Inst.SpriteBatch.End();
    }

    #endregion
}
