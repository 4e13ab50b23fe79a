#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

/// <summary>
/// Helper for reading input from keyboard and gamepad. This class tracks both
/// the current and previous state of both input devices, and implements query
/// properties for high level input actions such as "move up through the menu"
/// or "pause the game".
/// </summary>
public class InputState
{
    #region Fields

    /// <summary>
    /// Every per-player array is indexed by (int)PlayerIndex, so this must cover all four player
    /// indices.
    /// </summary>
    public const int MaxInputs = 4;
    public const int InputQueueSize = 10;

    public readonly KeyboardState[] m_currentKeyboardStates;
    private GamePadCapabilities[] m_capabilities = new GamePadCapabilities[MaxInputs];
    public GamePadState[] m_currentGamePadStates;

    /// <summary>
    /// Indexed as [frame age, player]: row 0 is the previous frame and row InputQueueSize - 1 the
    /// oldest kept.
    /// </summary>
    public readonly KeyboardState[,] m_lastKeyboardStates;
    public readonly GamePadState[,] m_lastGamePadStates;

    /// <summary>
    /// Set true the first time a pad is seen as acceptable and cleared by nothing here, unlike
    /// m_gamePadIsAcceptable, which is recomputed on every Update.
    /// </summary>
    public readonly bool[] m_gamePadWasAcceptable;
    public readonly bool[] m_gamePadIsAcceptable;

    /// <summary>
    /// Discard target for the out parameter of overloads that report no player. It is shared across
    /// calls, so its value carries no meaning.
    /// </summary>
    private PlayerIndex m_dummyOut;
    /// <summary>
    /// True from RemoveAllInputs until the next Update.
    /// </summary>
    private bool m_isFrozen;

    List<GamePadType> m_acceptableControllers = new List<GamePadType>();

    #endregion

    #region Initialization


    /// <summary>
    /// Constructs a new input state.
    /// </summary>
    public InputState()
    {
        m_currentKeyboardStates = new KeyboardState[MaxInputs];
        m_currentGamePadStates = new GamePadState[MaxInputs];

        m_lastKeyboardStates = new KeyboardState[InputQueueSize, MaxInputs];
        m_lastGamePadStates = new GamePadState[InputQueueSize, MaxInputs];

        m_gamePadWasAcceptable = new bool[MaxInputs];
        m_gamePadIsAcceptable= new bool[MaxInputs];


        m_acceptableControllers.Add(GamePadType.GamePad);
        m_acceptableControllers.Add(GamePadType.ArcadeStick);
        m_acceptableControllers.Add(GamePadType.BigButtonPad);
        m_acceptableControllers.Add(GamePadType.FlightStick);
        // A connected pad whose type is not in this list, such as a guitar or a wheel, never
        // counts as acceptable.
        m_acceptableControllers.Add(GamePadType.Unknown);
    }


    #endregion

    /// <summary>
    /// Blanks the current and historic states of every player. Because the history is empty
    /// afterwards, a button still held at the next Update reads as newly pressed there.
    /// </summary>
    public void RemoveAllInputs()
    {
        m_isFrozen = true;

        for (int i = 0; i < m_currentGamePadStates.Length; i++)
        {
            m_currentGamePadStates[i] = new GamePadState();
        }

        for (int i = 0; i < m_currentKeyboardStates.Length; i++)
        {
            m_currentKeyboardStates[i] = new KeyboardState();
        }

        for (int i = 0; i <= m_lastGamePadStates.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= m_lastGamePadStates.GetUpperBound(1); j++)
            {
                m_lastGamePadStates[i, j] = new GamePadState();
            }
        }

        for (int i = 0; i <= m_lastKeyboardStates.GetUpperBound(0); i++)
        {
            for (int j = 0; j <= m_lastKeyboardStates.GetUpperBound(1); j++)
            {
                m_lastKeyboardStates[i, j] = new KeyboardState();
            }
        }
    }

    /// <summary>
    /// Reads the latest state of the keyboard and gamepad.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < MaxInputs; i++)
        {
            // Shift from the oldest slot downward so every entry is copied before it is
            // overwritten. With 10 slots, 8 moves to 9 first and the old slot 9 drops out.
            for (int j = InputQueueSize - 2; j >= 0; j--)
            {
                m_lastKeyboardStates[j + 1, i] = m_lastKeyboardStates[j, i];
                m_lastGamePadStates[j + 1, i] = m_lastGamePadStates[j, i];
            }

            // Row 0 takes the state that was current, so the IsNew checks compare this frame with
            // the one before.
            m_lastKeyboardStates[0, i] = m_currentKeyboardStates[i];
            m_lastGamePadStates[0, i] = m_currentGamePadStates[i];

            m_currentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
            m_currentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

            // Capabilities must be read before IsAcceptablePad, which uses them.
            m_capabilities[i] = GamePad.GetCapabilities((PlayerIndex)i);


            m_gamePadIsAcceptable[i] = IsAcceptablePad((PlayerIndex)i);

            if (m_gamePadIsAcceptable[i])
            {
                m_gamePadWasAcceptable[i] = true;
            }
        }

        m_isFrozen = false;
    }

    /// <summary>
    /// Advances the history like Update but stores an empty gamepad state as current, so no button
    /// reads as down and no new press is seen this frame. The keyboard is still read, and
    /// m_isFrozen is left unchanged.
    /// </summary>
    public void cpuFlush()
    {
        for (int i = 0; i < MaxInputs; i++)
        {
            for (int j = InputQueueSize - 2; j >= 0; j--)
            {
                m_lastKeyboardStates[j + 1, i] = m_lastKeyboardStates[j, i];
                m_lastGamePadStates[j + 1, i] = m_lastGamePadStates[j, i];
            }

            m_lastKeyboardStates[0, i] = m_currentKeyboardStates[i];
            m_lastGamePadStates[0, i] = m_currentGamePadStates[i];

            m_currentKeyboardStates[i] = Keyboard.GetState((PlayerIndex)i);
            m_currentGamePadStates[i] = new GamePadState();

            m_capabilities[i] = GamePad.GetCapabilities((PlayerIndex)i);

            m_gamePadIsAcceptable[i] = IsAcceptablePad((PlayerIndex)i);

            if (m_gamePadIsAcceptable[i])
            {
                m_gamePadWasAcceptable[i] = true;
            }
        }
    }


    /// <summary>
    /// Helper for checking if a key was newly pressed during this update. The
    /// controllingPlayer parameter specifies which player to read input for.
    /// If this is null, it will accept input from any player. When a keypress
    /// is detected, the output playerIndex reports which player pressed it.
    /// </summary>
    public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer)
    {
        return IsNewKeyPress(key, controllingPlayer, out m_dummyOut);
    }

    /// <summary>
    /// With no controlling player, players One to Four are tried in order and playerIndex names the
    /// first one that pressed. If none did, it is left as Four.
    /// </summary>
    public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
    {
        if (controllingPlayer.HasValue)
        {
            // Read input from the specified player.
            playerIndex = controllingPlayer.Value;

            int i = (int)playerIndex;

            return (m_currentKeyboardStates[i].IsKeyDown(key) &&
                    m_lastKeyboardStates[0, i].IsKeyUp(key));
        }
        else
        {
            // Accept input from any player.
            return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                    IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
        }
    }


  public bool IsButtonPress(Buttons button, PlayerIndex? controllingPlayer)
  {
      return IsButtonPress(button, controllingPlayer, out m_dummyOut);
  }

  public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer)
    {
        return IsNewButtonPress(button, controllingPlayer, out m_dummyOut);
    }

    /// <summary>
    /// Helper for checking if a gamepad button was newly pressed during this
    /// update. The controllingPlayer parameter specifies which player to read
    /// input for. If this is null, it will accept input from any player. When
    /// a button press is detected, the output playerIndex reports which player
    /// pressed it.
    /// </summary>
    public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                 out PlayerIndex playerIndex)
    {
        if (controllingPlayer.HasValue)
        {
            // Read input from the specified player.
            playerIndex = controllingPlayer.Value;

            int i = (int)playerIndex;

            return (m_currentGamePadStates[i].IsButtonDown(button) &&
                    m_lastGamePadStates[0, i].IsButtonUp(button));
        }
        else
        {
            // Accept input from any player.
            return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                    IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                    IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                    IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
        }
    }

    
    /// <summary>
    /// Looks back InputQueueSize frames to see if a button was newly pressed. It adds a small amount
    /// of "fuzz" to the input to make the user's input more forgiving.
    /// </summary>
    public bool IsKindaNewButtonPress(Buttons button, PlayerIndex? controllingPlayer)
    {
        return IsKindaNewButtonPress(button, controllingPlayer, out m_dummyOut);
    }

    /// <summary>
    /// Also true if, within the kept history, the button went from up to down between two
    /// consecutive older frames. A press up to about ten frames old still counts even if it has
    /// since been released, so several calls in a row can return true for the same press.
    /// </summary>
    public bool IsKindaNewButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                 out PlayerIndex playerIndex)
    {
        if (controllingPlayer.HasValue)
        {
            // Read input from the specified player.
            playerIndex = controllingPlayer.Value;

            int i = (int)playerIndex;
            if (m_currentGamePadStates[i].IsButtonDown(button) &&
                    m_lastGamePadStates[0, i].IsButtonUp(button))
            {
                return true;
            }

            // Row j is newer than row j + 1, so this finds a frame where the button was down right
            // after a frame where it was up.
            for (int j = 0; j < InputQueueSize - 1; j++)
            {
                if (m_lastGamePadStates[j, i].IsButtonDown(button) &&
                    m_lastGamePadStates[j + 1, i].IsButtonUp(button))
                {
                    return true;
                }
                
            }
            return false;
        }
        else
        {
            // Accept input from any player.
            return (IsKindaNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                    IsKindaNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                    IsKindaNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                    IsKindaNewButtonPress(button, PlayerIndex.Four, out playerIndex));
        }
    }

    /// <summary>
    /// Reports holding, not a new press: true on every frame the button is down.
    /// </summary>
    public bool IsButtonPress(Buttons button, PlayerIndex? controllingPlayer,
                                                 out PlayerIndex playerIndex)
    {
        if (controllingPlayer.HasValue)
        {
            // Read input from the specified player.
            playerIndex = controllingPlayer.Value;

            int i = (int)playerIndex;

            return m_currentGamePadStates[i].IsButtonDown(button);
            
        }
        else
        {
            // Accept input from any player.
            return (IsButtonPress(button, PlayerIndex.One, out playerIndex) ||
                    IsButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                    IsButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                    IsButtonPress(button, PlayerIndex.Four, out playerIndex));
        }
    }

    /// <summary>
    /// Returns 0 unless the stick counts as pushed in one of the four directions, which acts as a
    /// dead zone around the centre.
    /// </summary>
    public float LeftThumbX(PlayerIndex pPlayerIndex)
    {
        if (LeftThumbActive(pPlayerIndex))
        {
            return m_currentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X;
        }

        return 0;
    }

    public float LeftThumbY(PlayerIndex pPlayerIndex)
    {
        if (LeftThumbActive(pPlayerIndex))
        {
            return m_currentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y;
        }

        return 0;
    }


    PlayerIndex outBidon = new PlayerIndex() ;

    public bool LeftThumbActive(PlayerIndex pPlayerIndex)
    {
        return IsButtonPress(Buttons.LeftThumbstickLeft, pPlayerIndex, out outBidon) ||
            IsButtonPress(Buttons.LeftThumbstickUp, pPlayerIndex, out outBidon) ||
            IsButtonPress(Buttons.LeftThumbstickRight, pPlayerIndex, out outBidon) ||
            IsButtonPress(Buttons.LeftThumbstickDown, pPlayerIndex, out outBidon);
    }


    /// <summary>
    /// Checks for a press that should "select" a menu item
    /// </summary>
    public bool IsMenuSelect(PlayerIndex? controllingPlayer,
                                       out PlayerIndex playerIndex)
    {
        // Start both selects here and pauses in IsPauseGame, and Escape both cancels and pauses,
        // so a screen checking both sees one press as both actions.
        return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
               IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
    }

    /// <summary>
    /// Checks for a press that should "cancel" in a menu. Note that we
    /// look for:
    ///     ESC key
    ///     B button
    ///     Back button
    /// </summary>
    public bool IsMenuCancel(PlayerIndex? controllingPlayer,
                                       out PlayerIndex playerIndex)
    {
        return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
    }

    /// <summary>
    /// Checks for a press that should cause an item in a menu to move up
    /// </summary>
    public bool IsMenuUp(PlayerIndex? controllingPlayer)
    {
        PlayerIndex playerIndex;

        return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
    }


    /// <summary>
    /// Checks for a press that should cause an item in a menu to move down
    /// </summary>
    public bool IsMenuDown(PlayerIndex? controllingPlayer)
    {
        PlayerIndex playerIndex;

        return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
    }

    /// <summary>
    /// Checks for a press that should be handled as a pause game command
    /// </summary>
    public bool IsPauseGame(PlayerIndex? controllingPlayer)
    {
        PlayerIndex playerIndex;

        return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
    }

    public bool IsPauseGame(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
    {
        return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
               IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
    }

    public bool IsAcceptablePad(PlayerIndex index)
    {
        return m_capabilities[(int)index].IsConnected && m_acceptableControllers.Contains(m_capabilities[(int)index].GamePadType);
    }

    public bool isFrozen
    {
        get { return m_isFrozen; }
    }

}
