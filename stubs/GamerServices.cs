// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, trial and
// marketplace), which MonoGame does not have. Sign-in and billing services are not rebuilt:
// every local player is a signed-in profile, nothing signs in or out, and the game stays in
// trial, since no purchase can be made here. Only the members that the game calls are here.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return true; } }
    }

    public class SignedInGamer : Gamer
    {
#pragma warning disable CS0067 // nothing here signs in or out
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
#pragma warning restore CS0067

        public SignedInGamer(PlayerIndex player_index)
        {
            PlayerIndex = player_index;
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return true; } }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        private readonly SignedInGamer[] gamers = {
            new SignedInGamer(PlayerIndex.One), new SignedInGamer(PlayerIndex.Two),
            new SignedInGamer(PlayerIndex.Three), new SignedInGamer(PlayerIndex.Four)
        };

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public static class Guide
    {
        // The billing stand-in answers unpaid: the game is in trial unless a test's own call
        // sets SimulateTrialMode to false.
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        // No overlay is ever shown here.
        public static bool IsVisible { get { return false; } }

        // No marketplace here: nothing is bought and the game stays in trial.
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
