/*
 * Drives ScreenManager, GameScreen, LoadingScreen and InputState directly, without the game's
 * frame loop, and checks how screens transition, take input and leave the stack. Probe screens
 * count the calls the manager makes into them. Step feeds fixed 0.1-second frames, so each
 * transition time maps to a known number of steps. The input test fills InputState's current and
 * history arrays by hand, with the history slot as the first index and the player number as the
 * second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

/// <summary>
/// The screen framework: ScreenManager and GameScreen, LoadingScreen and InputState.
/// </summary>
[Collection("Game")]
public class FrameworkTests
{
    class Probe : GameScreen
    {
        public int Inputs, Draws, Loads, Unloads;

        public Probe(double onSeconds, double offSeconds, bool popup = false)
        {
            TransitionOnTime = TimeSpan.FromSeconds(onSeconds);
            TransitionOffTime = TimeSpan.FromSeconds(offSeconds);
            IsPopup = popup;
        }

        public override void LoadContent() { Loads++; }
        public override void UnloadContent() { Unloads++; }
        public override void HandleInput(InputState input) { Inputs++; }
        public override void Draw(GameTime gameTime) { Draws++; }
    }

    /// <summary>
    /// Each step claims 0.1 s elapsed, so a 0.2-second transition moves the position by 0.5 and
    /// takes two steps, while a zero time jumps the whole way in one.
    /// </summary>
    static readonly GameTime Tenth = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.1));

    static void Step(ScreenManager manager, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            manager.Update(Tenth);
            manager.Draw(Tenth);
        }
    }

    [Fact]
    public void ScreensTransitionOnAndAreCoveredOnlyByScreensThatAreNotPopups() => Play.Run(() =>
    {
        ScreenManager manager = new ScreenManager();
        Probe below = new Probe(0.2, 0.2);
        manager.AddScreen(below, PlayerIndex.One);
        Assert.Equal(1, below.Loads);
        // The position goes from 1 to 0.5, so alpha is 255 - 127.5, which the byte cast truncates
        // to 127; the range allows for float rounding.
        Step(manager);
        Assert.Equal(ScreenState.TransitionOn, below.ScreenState);
        Assert.InRange(below.TransitionAlpha, 126, 128);
        Step(manager);
        Assert.Equal(ScreenState.Active, below.ScreenState);
        Assert.Equal(255, below.TransitionAlpha);

        Probe popup = new Probe(0, 0, popup: true);
        manager.AddScreen(popup, null);
        // The popup takes the input and with it the focus, but as a popup it does not cover, so
        // below stays Active while its IsActive turns false.
        Step(manager, 3);
        Assert.Equal(ScreenState.Active, below.ScreenState);
        Assert.False(below.IsActive);
        Assert.True(popup.IsActive);

        manager.AddScreen(new Probe(0, 0), null);
        // The new top screen covers both: the popup has no off time and goes straight to Hidden,
        // while below climbs to 0.5 and is still drawn.
        Step(manager);
        Assert.Equal(ScreenState.TransitionOff, below.ScreenState);
        int draws = below.Draws;
        // The first of these steps brings below's position to 1 and makes it Hidden before its
        // Draw, so its draw count does not change.
        Step(manager, 2);
        Assert.Equal(ScreenState.Hidden, below.ScreenState);
        Assert.Equal(draws, below.Draws);
    });

    [Fact]
    public void OnlyTheTopScreenThatIsOnGetsInputAndExitingScreensAreRemoved() => Play.Run(() =>
    {
        ScreenManager manager = new ScreenManager();
        Probe below = new Probe(0, 0);
        Probe top = new Probe(0, 0.2);
        manager.AddScreen(below, null);
        manager.AddScreen(top, PlayerIndex.Two);
        Step(manager);
        Assert.Equal((0, 1), (below.Inputs, top.Inputs));
        Assert.Equal(PlayerIndex.Two, top.ControllingPlayer);

        top.ExitScreen();
        // An exiting screen is TransitionOff, so it neither takes the input nor covers, and below
        // turns Active again and gets this frame's input.
        Step(manager);
        Assert.Equal(ScreenState.TransitionOff, top.ScreenState);
        Assert.Equal((1, 1), (below.Inputs, top.Inputs));
        Step(manager);
        Assert.Equal(new GameScreen[] { below }, manager.GetScreens());
        Assert.Equal(1, top.Unloads);

        // With a zero off time, ExitScreen removes and unloads the screen at once, without another
        // step.
        below.ExitScreen();
        Assert.Empty(manager.GetScreens());
        Assert.Equal(1, below.Unloads);
    });

    [Fact]
    public void LoadingScreenAddsItsScreensOnceTheOthersHaveGone() => Play.Run(() =>
    {
        ScreenManager manager = new ScreenManager();
        Probe old = new Probe(0, 0.2);
        Probe next = new Probe(0, 0);
        manager.AddScreen(old, null);
        Step(manager);
        LoadingScreen.Load(manager, false, PlayerIndex.Three, next, null);
        Step(manager);
        Assert.Equal(2, manager.GetScreens().Length);
        Step(manager, 2);
        Assert.Equal(new GameScreen[] { next }, manager.GetScreens());
        Assert.Equal(PlayerIndex.Three, next.ControllingPlayer);
        Assert.Equal(ScreenState.Active, next.ScreenState);
    });

    static GamePadState Pad(params Buttons[] buttons)
    {
        return new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons);
    }

    [Fact]
    public void InputTellsNewPressesFromHeldAndRecentOnes() => Play.Run(() =>
    {
        InputState input = new InputState();
        PlayerIndex player;
        input.m_currentGamePadStates[2] = Pad(Buttons.A, Buttons.B);
        input.m_lastGamePadStates[0, 2] = Pad(Buttons.B);
        Assert.True(input.IsNewButtonPress(Buttons.A, null, out player));
        Assert.Equal(PlayerIndex.Three, player);
        Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One));
        // B is down now and was down last frame, so it is held rather than new, while
        // IsButtonPress only asks whether it is down now.
        Assert.False(input.IsNewButtonPress(Buttons.B, null));
        Assert.True(input.IsButtonPress(Buttons.B, null, out player));
        Assert.Equal(PlayerIndex.Three, player);

        // A press some frames back still counts as recent, until it leaves the history.
        input.m_currentGamePadStates[2] = Pad(Buttons.B);
        Assert.False(input.IsKindaNewButtonPress(Buttons.X, PlayerIndex.Three));
        input.m_lastGamePadStates[4, 2] = Pad(Buttons.X);
        // X is not down now, yet a press at history slot 4 counts as recent; at the history's last
        // slot it no longer does.
        Assert.True(input.IsKindaNewButtonPress(Buttons.X, null));
        input.m_lastGamePadStates[InputState.InputQueueSize - 1, 2] = Pad(Buttons.X);
        input.m_lastGamePadStates[4, 2] = Pad();
        Assert.False(input.IsKindaNewButtonPress(Buttons.X, PlayerIndex.Three));

        input.m_currentKeyboardStates[1] = new KeyboardState(Keys.Down, Keys.Enter);
        input.m_lastKeyboardStates[0, 1] = new KeyboardState(Keys.Enter);
        Assert.True(input.IsMenuDown(null));
        Assert.False(input.IsMenuSelect(PlayerIndex.Two, out player));

        // Update moves the current state into the history; RemoveAllInputs blanks both.
        input.Update();
        // Slot 0 takes the state that was current and slot 1 takes the old slot 0, while the X at
        // the last slot drops out.
        Assert.True(input.m_lastGamePadStates[0, 2].IsButtonDown(Buttons.B));
        Assert.True(input.m_lastGamePadStates[1, 2].IsButtonDown(Buttons.B));
        Assert.False(input.m_lastGamePadStates[InputState.InputQueueSize - 1, 2].IsButtonDown(Buttons.X));
        input.RemoveAllInputs();
        Assert.True(input.isFrozen);
        Assert.False(input.m_lastGamePadStates[0, 2].IsButtonDown(Buttons.B));

        // A flush blanks the buttons but the plugged-in pad stays acceptable.
        input.Update();
        Assert.True(input.m_gamePadIsAcceptable[0]);
        input.cpuFlush();
        Assert.True(input.m_gamePadIsAcceptable[0]);
    });
}
