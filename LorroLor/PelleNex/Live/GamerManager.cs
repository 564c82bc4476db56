/*
 * Keeps one Gamer record per controller slot and keeps those records in step with gamer-services
 * sign-in state. The constructor adds a GamerServicesComponent to the game, fills four slots and
 * marks the players already signed in. It then subscribes to the static SignedIn and SignedOut
 * events, so later changes reach the matching slot through its PlayerIndex. Callers read a slot by
 * PlayerIndex or by an integer from 0 to 3.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.IO.IsolatedStorage;

namespace PelleNex.Live
{
    /// <summary>
    /// Class to manage any user signin/signout information
    /// </summary>
    public class GamerManager
    {
        private Game game;
        private GamerServicesComponent gamerServicesComponent;
        /// <summary>
        /// Indexed by (int)PlayerIndex, so One through Four map to 0 through 3.
        /// </summary>
        private Gamer[] gamers;

        public GamerManager(Game game)
        {
            this.game = game;

            this.gamerServicesComponent = new GamerServicesComponent(this.game);
            // Added to Components so the game updates it; Guide and sign-in data depend on this
            // component running.
            this.game.Components.Add(this.gamerServicesComponent);

            //Initialize and prepare the Gamer Objects
            this.gamers = new Gamer[4];
            for (int i = 0; i < 4; i++)
                this.gamers[i] = new Gamer(i);

            //Get any signed in players and store there information
            SignedInGamerCollection signedInGamers = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers;
            // Players already signed in before construction do not raise SignedIn here, so they
            // are copied into their slots directly.
            for (int i = 0; i < signedInGamers.Count; i++)
            {
                PlayerIndex index = signedInGamers[i].PlayerIndex;
                int setIndex = (int)index;

                this.gamers[setIndex].SignedIn(signedInGamers[i]);
            }

            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(this.SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(this.SignedInGamer_SignedOut);
        }

        public Gamer GetGamerInformation(PlayerIndex index)
        {
            return this.GetGamerInformation((int)index);
        }

        public Gamer GetGamerInformation(int index)
        {
            // Only 0 through 3 are valid; anything else throws instead of indexing the array.
            if (index < 0 || index > 3)
                throw new Exception("Index is out of range");

            return this.gamers[index];
        }

        public void SetBackupTextures(Texture2D player1, Texture2D player2 = null, Texture2D player3 = null, Texture2D player4 = null)
        {
            // Player 1's texture is required because every missing slot falls back to it. For
            // example, passing only player1 and player3 gives slots 2 and 4 the player1 texture.
            if(player1 == null)
                throw new Exception("Player 1 Backup Texture must be specified");

            this.gamers[0].SetBackupTexture(player1);
            this.gamers[1].SetBackupTexture(player2 == null ? player1 : player2);
            this.gamers[2].SetBackupTexture(player3 == null ? player1 : player3);
            this.gamers[3].SetBackupTexture(player4 == null ? player1 : player4);
        }

        #region Network Functions

        /// <summary>
        /// Routes the event to the slot matching the gamer's controller.
        /// </summary>
        public void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            int index = (int)e.Gamer.PlayerIndex;
            this.gamers[index].SignedIn(e.Gamer);
        }

        public void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            int index = (int)e.Gamer.PlayerIndex;
            this.gamers[index].SignedOut();
        }

        #endregion
    }
}
