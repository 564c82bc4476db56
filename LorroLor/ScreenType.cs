/*
 * Shared screens come first, then each minigame's screens grouped under a common name prefix such
 * as BOP_ or CAVE_IN_.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;

namespace LorroLor
{
    /// <summary>
    /// The different game screens.
    /// </summary>
    public enum ScreenType
    {
        /// <summary>
        /// This is the zero value, so a ScreenType field left unassigned holds None.
        /// </summary>
        None,
        Logo,
        Menu,
        Credits,
        BOP_Menu,
        BOP_CharacterSelect,
        BOP_Game,
        HIGH_HOPES_Menu,
        HIGH_HOPES_Register,
        HIGH_HOPES_Controls,
        HIGH_HOPES_Game,
        JURASSIC_BAR_Difficulty,
        JURASSIC_BAR_Story,
        JURASSIC_BAR_HighScore,
        JURASSIC_BAR_Menu,
        JURASSIC_BAR_Credits,
        JURASSIC_BAR_Game,
        JURASSIC_BAR_Select,
        JURASSIC_BAR_Controls,
        SOLAR_FLARE_Menu,
        SOLAR_FLARE_CharSel,
        SOLAR_FLARE_Logo,
        SOLAR_FLARE_Game,
        SOLAR_FLARE_Options,
        TRIANGLE_MAN_PressStart,
        TRIANGLE_MAN_Game,
        CHEMIA_AUTOMATA_Title,
        CHEMIA_AUTOMATA_Game,
        CAVE_IN_Menu,
        CAVE_IN_Game
    }
}
