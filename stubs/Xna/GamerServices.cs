// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices): sign-in and the
// marketplace. The game is not bought: trial mode is on, and only a test's own call turns it off.
// Player one is signed in as the setting XNA_GAMERTAG (else the OS user; set empty or blank, nobody).
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None
    }

    public static class Guide
    {
        static Guide()
        {
            SimulateTrialMode = true;
        }

        public static bool SimulateTrialMode { get; set; }

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// No overlay stays open.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Only prints one line and returns; XNA opens the Marketplace for the player.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace shown to player {0}; nothing was bought.", player);
        }

        /// <summary>
        /// Only prints the text and completes at once, ignoring the buttons and focus. The callback
        /// runs before this method returns, whereas in XNA it comes later, after the player
        /// answers.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("Message box for player {0}: {1}: {2}", player, title, text);
            return Completed.Make(null, callback, state);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Completed.Make(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((Completed)result).value;
        }

        private class Completed : IAsyncResult
        {
            internal object value;
            private object state;

            internal static IAsyncResult Make(object value, AsyncCallback callback, object state)
            {
                Completed result = new Completed { value = value, state = state };
                if (callback != null)
                {
                    callback(result);
                }
                return result;
            }

            public bool IsCompleted { get { return true; } }
            public bool CompletedSynchronously { get { return true; } }
            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
        }
    }

    public abstract class Gamer
    {
        private static readonly SignedInGamerCollection signedIn = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedIn; }
        }

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                if (index != PlayerIndex.One)
                {
                    return null;
                }
                string tag = Environment.GetEnvironmentVariable("XNA_GAMERTAG");
                if (tag == null)
                {
                    tag = Environment.UserName;
                }
                return tag.Trim().Length == 0 ? null : new SignedInGamer { Gamertag = tag };
            }
        }
    }
}
