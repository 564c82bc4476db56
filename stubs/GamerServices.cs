// Stands in for Xbox Live: XNA's Microsoft.Xna.Framework.GamerServices (sign-in, marketplace), which
// MonoGame does not have. Only the members LorroLor calls. Nobody is ever signed in, the Guide is
// never visible, the marketplace opens nothing, and the game always runs as the trial version.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>
        /// Starts true (unpaid). Only a test's own call may set it false to reach the full-version
        /// branches.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static bool IsVisible { get { return false; } }

        /// <summary>There is no marketplace: nothing opens.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    /// <summary>A plain component: there is no service behind it.</summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(new List<SignedInGamer>());

        /// <summary>Always empty: nobody signs in.</summary>
        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers)
            : base(gamers)
        {
        }
    }

    public sealed class SignedInGamer : Gamer
    {
        SignedInGamer()
        {
        }

#pragma warning disable 67 // nobody signs in or out
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
#pragma warning restore 67

        public PlayerIndex PlayerIndex { get; private set; }
        public string Gamertag { get; private set; }
        public bool IsGuest { get; private set; }
        public bool IsSignedInToLive { get; private set; }
        public int PartySize { get; private set; }
        public GameDefaults GameDefaults { get; private set; }
        public GamerPresence Presence { get; private set; }
        public GamerPrivileges Privileges { get; private set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; private set; }
    }

    public enum GamerZone
    {
        Unknown,
    }

    public sealed class GamerProfile
    {
        public int GamerScore { get; private set; }
        public GamerZone GamerZone { get; private set; }
        public string Motto { get; private set; }
        public RegionInfo Region { get; private set; }
        public float Reputation { get; private set; }
        public int TitlesPlayed { get; private set; }
        public int TotalAchievements { get; private set; }
    }

    public sealed class GameDefaults
    {
    }

    public sealed class GamerPresence
    {
    }

    public sealed class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; private set; }
    }
}
