/*
 * Wraps one of four local player slots. It holds an optional SignedInGamer and its profile so
 * callers can read gamer data without null checks. When no gamer or profile is present, each
 * property returns a fallback: zero, the Unknown zone, the current machine region, or null for
 * GameDefaults, Presence and Privileges. SignedIn attaches a gamer and fetches its profile only
 * when that gamer is signed in to Live. SignedOut clears the gamer, profile and storage container
 * together.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
namespace PelleNex.Live
{
    public class Gamer
    {
        public int GamerScore
        {
            get
            {
                if (gamerProfile != null)
                    return gamerProfile.GamerScore;
                else
                    return 0;
            }
        }

        public GamerZone GamerZone
        {
            get
            {
                if (gamerProfile != null)
                    return gamerProfile.GamerZone;
                else
                    return GamerZone.Unknown;
            }
        }

        public String GamerMotto
        {
            get
            {
                if (gamerProfile != null)
                    return gamerProfile.Motto;
                else
                    return "";
            }
        }

        public System.Globalization.RegionInfo RegionInfo
        {
            get
            {
                if (gamerProfile != null)
                    return gamerProfile.Region;
                else
                    return System.Globalization.RegionInfo.CurrentRegion;
            }
        }

        public float Reputation
        {
            get
            {
                if (gamerProfile != null)
                    return gamerProfile.Reputation;
                else
                    return 0f;
            }
        }

        public int TitlesPlayed
        {
            get
            {
                if (gamerProfile != null)
                    return gamerProfile.TitlesPlayed;
                else
                    return 0;
            }
        }

        public int TotalAchievements
        {
            get
            {
                if (gamerProfile != null)
                    return gamerProfile.TotalAchievements;
                else
                    return 0;
            }
        }

        public GameDefaults GameDefaults
        {
            get
            {
                if (signedInGamer != null)
                    return signedInGamer.GameDefaults;
                else
                    return null;
            }
        }

        /// <summary>
        /// With no gamer, the name comes from PlayerIndex, which falls back to the slot ID, so slot
        /// 2 reads "Player 3".
        /// </summary>
        public String GamerTag
        {
            get
            {
                if (signedInGamer != null)
                    return signedInGamer.Gamertag;
                else
                    return "Player " + ((int)PlayerIndex + 1);
            }
        }

        /// <summary>
        /// With no gamer, the slot counts as a guest.
        /// </summary>
        public bool IsGuest
        {
            get
            {
                if (signedInGamer != null && signedInGamer.IsGuest == false)
                    return false;
                else
                    return true;
            }
        }

        public bool IsSignedInToLive
        {
            get
            {
                if (signedInGamer != null && signedInGamer.IsSignedInToLive == true)
                    return true;
                else
                    return false;
            }
        }

        public int PartySize
        {
            get
            {
                if (signedInGamer != null)
                    return signedInGamer.PartySize;
                else
                    return 0;
            }
        }

        public PlayerIndex PlayerIndex
        {
            get
            {
                // The fallback casts the slot ID, so IDs 0 to 3 map to PlayerIndex.One to Four.
                if (signedInGamer != null)
                    return signedInGamer.PlayerIndex;
                else
                    return (PlayerIndex)ID;
            }
        }

        public GamerPresence Presence
        {
            get
            {
                if (signedInGamer != null)
                    return signedInGamer.Presence;
                else
                    return null;
            }
        }

        public GamerPrivileges Privileges
        {
            get
            {
                if (signedInGamer != null)
                    return signedInGamer.Privileges;
                else
                    return null;
            }
        }

        public StorageContainer StorageContainer
        {
            get {if (storageContainer != null)
                    return storageContainer;
                else
                    return null;
            }
        }

        private Texture2D backupTexture;

        private GamerProfile gamerProfile;
        private SignedInGamer signedInGamer;
        private StorageContainer storageContainer;
        private int ID;

        public Gamer(int id)
        {
            // The range matches the four PlayerIndex values that the PlayerIndex fallback casts
            // to.
            if (id < 0 || id > 3)
                throw new Exception("Gamer ID must be between 0 & 3 inclusively");

            this.ID = id;
            this.signedInGamer = null;
            this.gamerProfile = null;
            this.storageContainer = null;
        }

        /// <summary>
        /// gamer must not be null, because its IsSignedInToLive is read at once.
        /// </summary>
        public void SignedIn(SignedInGamer gamer)
        {
            signedInGamer = gamer;
            // Gamers who are not on Live are still kept for their tag, index and guest checks, but
            // no profile is fetched for them.
            if (this.signedInGamer.IsSignedInToLive == false)
                return;
            this.gamerProfile = this.signedInGamer.GetProfile();
        }

        public void SignedOut()
        {
            signedInGamer = null;
            gamerProfile = null;
            storageContainer = null;
        }

        public void SetBackupTexture(Texture2D texture)
        {
            backupTexture = texture;
        }
    }
}
