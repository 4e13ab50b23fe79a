#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

/// <summary>
/// One layer of the screen stack, with its own update and draw logic. A screen transitions on
/// when added, is hidden while a screen that is not a popup covers it, and transitions off when it
/// exits, after which the ScreenManager removes it.
/// </summary>
public abstract class GameScreen
{
    #region Fields

    bool m_isPopup = false;
    TimeSpan m_transitionOnTime = TimeSpan.Zero;
    TimeSpan m_transitionOffTime = TimeSpan.Zero;

    /// <summary>
    /// 0 when fully on, 1 when fully off.
    /// </summary>
    float m_transitionPosition = 1;
    ScreenState m_screenState = ScreenState.TransitionOn;
    bool m_isExiting = false;
    bool m_otherScreenHasFocus;
    ScreenManager m_screenManager;
    PlayerIndex? m_controllingPlayer;

    #endregion

    #region Properties

    /// <summary>
    /// A popup leaves the screens beneath it drawn and transitioned on.
    /// </summary>
    public bool IsPopup
    {
        get { return m_isPopup; }
        protected set { m_isPopup = value; }
    }

    public TimeSpan TransitionOnTime
    {
        get { return m_transitionOnTime; }
        protected set { m_transitionOnTime = value; }
    }

    public TimeSpan TransitionOffTime
    {
        get { return m_transitionOffTime; }
        protected set { m_transitionOffTime = value; }
    }

    public float TransitionPosition
    {
        get { return m_transitionPosition; }
        protected set { m_transitionPosition = value; }
    }

    /// <summary>
    /// 255 when fully on, 0 when fully off.
    /// </summary>
    public byte TransitionAlpha
    {
        get { return (byte)(255 - m_transitionPosition * 255); }
    }

    public ScreenState ScreenState
    {
        get { return m_screenState; }
        protected set { m_screenState = value; }
    }

    /// <summary>
    /// True while the screen is on or transitioning on and no screen above it has the focus.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return !m_otherScreenHasFocus &&
                   (m_screenState == ScreenState.TransitionOn ||
                    m_screenState == ScreenState.Active);
        }
    }

    public ScreenManager ScreenManager
    {
        get { return m_screenManager; }
        internal set { m_screenManager = value; }
    }

    /// <summary>
    /// The player whose input the screen reads, or null to read any player.
    /// </summary>
    public PlayerIndex? ControllingPlayer
    {
        get { return m_controllingPlayer; }
        internal set { m_controllingPlayer = value; }
    }

    #endregion

    #region Initialization

    public virtual void LoadContent() { }

    public virtual void UnloadContent() { }

    #endregion

    #region Update and Draw

    /// <summary>
    /// Runs every frame whatever the screen's state, unlike HandleInput, which only the active
    /// screen gets.
    /// </summary>
    public virtual void Update(GameTime gameTime, InputState inputState, bool otherScreenHasFocus,
                               bool coveredByOtherScreen)
    {
        m_otherScreenHasFocus = otherScreenHasFocus;

        if (m_isExiting)
        {
            m_screenState = ScreenState.TransitionOff;

            if (!UpdateTransition(gameTime, m_transitionOffTime, 1))
            {
                ScreenManager.RemoveScreen(this);
            }
        }
        else if (coveredByOtherScreen)
        {
            if (UpdateTransition(gameTime, m_transitionOffTime, 1))
                m_screenState = ScreenState.TransitionOff;
            else
                m_screenState = ScreenState.Hidden;
        }
        else
        {
            if (UpdateTransition(gameTime, m_transitionOnTime, -1))
                m_screenState = ScreenState.TransitionOn;
            else
                m_screenState = ScreenState.Active;
        }
    }

    /// <summary>
    /// Moves the transition position; returns false once it has reached its end.
    /// </summary>
    bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
    {
        float transitionDelta;

        if (time == TimeSpan.Zero)
            transitionDelta = 1;
        else
            transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

        m_transitionPosition += transitionDelta * direction;

        if ((direction < 0 && m_transitionPosition <= 0) ||
            (direction > 0 && m_transitionPosition >= 1))
        {
            m_transitionPosition = MathHelper.Clamp(m_transitionPosition, 0, 1);
            return false;
        }

        return true;
    }

    public virtual void HandleInput(InputState input) { }

    public virtual void Draw(GameTime gameTime) { }

    #endregion

    #region Public Methods

    /// <summary>
    /// Transitions the screen off, or removes it at once when it has no off time.
    /// </summary>
    public void ExitScreen()
    {
        if (m_transitionOffTime == TimeSpan.Zero)
            ScreenManager.RemoveScreen(this);
        else
            m_isExiting = true;
    }

    #endregion
}
