#region Using Statements
#endregion

/// <summary>
/// Enum describes the screen transition state.
/// </summary>
public enum ScreenState
{
    /// <summary>
    /// LoadingScreen checks for Active before it starts swapping in screens.
    /// </summary>
    TransitionOn,
    Active,
    TransitionOff,
    Hidden,
}
