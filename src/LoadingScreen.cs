using System;
using Microsoft.Xna.Framework;

#region Using Statements

#endregion 

/// <summary>
/// Stands in while earlier screens transition off, then removes itself and adds the screens it was
/// given.
/// </summary>
internal class LoadingScreen : GameScreen
{
    #region Fields

    bool loadingIsSlow;
    bool otherScreensAreGone;

    GameScreen[] screensToLoad;

    #endregion

    #region Initialization

    private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,GameScreen[] screensToLoad)
    {
        this.loadingIsSlow = loadingIsSlow;
        this.screensToLoad = screensToLoad;

        // With no fade-in the screen becomes Active at once, so Draw can start watching for the
        // other screens to be gone.
        this.TransitionOnTime = TimeSpan.Zero;
    }

    /// <summary>
    /// The constructor is private: loading screen activation is via the static Load method instead.
    /// </summary>
    public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                            PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
    {
        // Tell all the current screens to transition off.
        foreach (GameScreen screen in screenManager.GetScreens())
            screen.ExitScreen();

        // Create and activate the loading screen.
        LoadingScreen loadingScreen = new LoadingScreen(screenManager, loadingIsSlow, screensToLoad);

        screenManager.AddScreen(loadingScreen, controllingPlayer);
    }


    #endregion

    #region Update and Draw


    public override void Update(GameTime gameTime, InputState inputState,
                                bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        base.Update(gameTime, inputState, otherScreenHasFocus, coveredByOtherScreen);

        // If all the previous screens have finished transitioning
        // off, it is time to actually perform the load.
        if (otherScreensAreGone)
        {
            // This screen takes itself off the stack before the new screens are added, so it never
            // stays behind them.
            ScreenManager.RemoveScreen(this);

            foreach (GameScreen screen in screensToLoad)
            {
                // Null entries in screensToLoad are skipped.
                if (screen != null)
                { 
                     ScreenManager.AddScreen(screen, ControllingPlayer);
                    // Each new screen gets one Update in the same frame it is added.
                    screen.Update(gameTime,inputState,otherScreenHasFocus,coveredByOtherScreen);
                }
               
            }


            // Keeps the time spent loading from reaching the next Update as one long elapsed
            // frame.
            EvraRo.Inst.ResetElapsedTime();
        }
    }


    public override void Draw(GameTime gameTime)
    {
        // If we are the only active screen, that means all the previous screens
        // must have finished transitioning off. We check for this in the Draw
        // method, rather than in Update, because it isn't enough to just test
        // ScreenState == TransitionOff: we only want to perform the load right
        // at the end of the transition, at the point when it has become hidden.
        if (ScreenState == ScreenState.Active &&
            ScreenManager.GetScreens().Length == 1)
        {
            // Only sets the flag; the swap itself happens in the next Update.
            otherScreensAreGone = true;
        }
    }


    #endregion
}
