#region Using Statements
using System;
using Microsoft.Xna.Framework;
#endregion

    /// <summary>
    /// Custom event argument which includes the player with the event.
    /// </summary>
    public class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;

        /// <summary>
        /// The player index associated with the event.
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
    }
