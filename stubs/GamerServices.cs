// A stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox Live's Guide, sign-in and
// marketplace), which MonoGame does not have. It holds only what the game calls, and it answers
// unpaid: the game stays in trial mode and nobody is signed in unless a test's own call says
// otherwise, and the marketplace sells nothing. A message box is written to standard output and
// closes at once with its focused button.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The component the game adds so that the Guide can run; it has nothing to do here.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert,
    }

    public static class Guide
    {
        /// <summary>
        /// True unless a test turns it off; nothing here can be bought.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        /// <summary>
        /// No overlay is ever left on the screen: message boxes close as they are shown.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace for " + player + ": nothing is for sale here.");
        }

        /// <summary>
        /// Writes the box to standard output and completes at once with the focused button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("Message box (" + icon + ") for " + player + ": " + title);
            Console.WriteLine(text);
            Console.WriteLine("[" + string.Join("] [", buttons) + "]");
            Task<int?> result = Task.FromResult<int?>(focusButton);
            if (callback != null)
                callback(result);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection m_signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return m_signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public bool IsSignedInToLive { get; internal set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    /// <summary>
    /// The gamer signed in on each pad, null where nobody is.
    /// </summary>
    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] m_gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return m_gamers[(int)index]; }
            internal set { m_gamers[(int)index] = value; }
        }
    }
}
