/*
 * Drives the Triangle Man game through GameFixture with simulated key presses and checks its state
 * after each step. The static properties read named members of the game screen again on every
 * call, so each read sees the current level, objects and player, including new ones after a
 * restart. Start, WalkToTheDoor and Die are the shared steps, and the tests chain them in order:
 * title screen, level, pause menu, then back out. Trial and full-version runs differ in which
 * start levels and skip targets are reachable, and the tests check both.
 */
using System.Collections.Generic;
using System.Linq;
using LorroLor.GameObjs.TriangleMan;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using TriangleManLevelLib;
using Xunit;

namespace LorroLor.Tests
{
    [Collection("Game")]
    public class TriangleManTests
    {
        readonly GameFixture game;

        /// <summary>
        /// The fixture is shared by the "Game" collection, so the constructor returns to the main
        /// menu first and each test starts from the same screen, whatever the previous test left
        /// open.
        /// </summary>
        public TriangleManTests(GameFixture game)
        {
            this.game = game;
            game.Run(game.BackToMainMenu);
        }

        /// <summary>
        /// Every property below goes through this lookup on each access, so none of them caches a
        /// screen, level or player.
        /// </summary>
        static object Round { get { return Globals.screens.GetScreen(ScreenType.TRIANGLE_MAN_Game); } }
        static int LevelNumber { get { return GameFixture.Get<int>(Round, "levelNumber"); } }
        static uint Deaths { get { return GameFixture.Get<uint>(Round, "deathCounter"); } }
        static Level Map { get { return GameFixture.Get<Level>(Round, "level"); } }
        static List<GameObject> Objects { get { return GameFixture.Get<List<GameObject>>(Round, "objects"); } }
        static Player Me { get { return GameFixture.Get<Player>(Round, "player"); } }

        /// <summary>Main menu, Triangle Man, Enter at the start level: 1, or a full version's choice.</summary>
        void Start(int level = 1)
        {
            game.EnterGame(4, ScreenType.TRIANGLE_MAN_PressStart);
            object title = Globals.screens.GetScreen(ScreenType.TRIANGLE_MAN_PressStart);
            // The choice stays from an earlier full-version visit; a trial player always has 1.
            bool trial = Guide.SimulateTrialMode;
            Guide.SimulateTrialMode = false;
            // A frame runs between the mode change and the first key press.
            game.Frames(1);
            for (int i = 0; i < 10 && GameFixture.Get<int>(title, "startLevel") > level; i++)
                game.Press(Keys.Left);
            for (int i = 0; i < 10 && GameFixture.Get<int>(title, "startLevel") < level; i++)
                game.Press(Keys.Right);
            Guide.SimulateTrialMode = trial;
            game.Frames(1);
            game.Press(Keys.Enter);
            game.WaitFor(ScreenType.TRIANGLE_MAN_Game);
        }

        /// <summary>Holds Right until the level changes (the door is walked through).</summary>
        void WalkToTheDoor()
        {
            int level = LevelNumber;
            game.KeyDown(Keys.Right);
            // The screen check also ends the wait when leaving the last level goes back to the
            // title and LevelNumber stays unchanged.
            Assert.True(game.Until(() => LevelNumber != level || game.Screen != ScreenType.TRIANGLE_MAN_Game, 8), "never reached the door of " + level);
            game.KeyUp(Keys.Right);
            // Right is released before these two frames, so the next level starts with no key
            // held.
            game.Frames(2);
        }

        /// <summary>
        /// Space gives up the level. The wait requires the death counter to rise by exactly one
        /// from its value before the press.
        /// </summary>
        void Die()
        {
            uint deaths = Deaths;
            game.Press(Keys.Space);
            Assert.True(game.Until(() => Deaths == deaths + 1, 3), "no death");
        }

        [Fact]
        public void TitlePlaysMusicAndSpaceLeavesWithTheBaseSet()
        {
            game.Run(() =>
            {
                game.EnterGame(4, ScreenType.TRIANGLE_MAN_PressStart);
                Assert.Equal("Music", Globals.audio.GetCurrentMusic().Name);
                // The base set is the 320 by 176 screen. In trial mode, Right leaves the start
                // level at 1.
                Assert.Equal(320, Globals.SCREEN_WIDTH);
                Assert.Equal(176, Globals.SCREEN_HEIGHT);
                game.Press(Keys.Right);
                Assert.Equal(1, GameFixture.Get<int>(Globals.screens.GetScreen(ScreenType.TRIANGLE_MAN_PressStart), "startLevel"));
                game.Press(Keys.Space);
                game.ExpectMainMenu();
            });
        }

        [Fact]
        public void FullVersionLeftAndRightChooseTheStartLevel()
        {
            game.RunFullVersion(() =>
            {
                game.EnterGame(4, ScreenType.TRIANGLE_MAN_PressStart);
                object title = Globals.screens.GetScreen(ScreenType.TRIANGLE_MAN_PressStart);
                var seen = new List<int>();
                for (int i = 0; i < 9; i++)
                {
                    game.Press(Keys.Right);
                    seen.Add(GameFixture.Get<int>(title, "startLevel"));
                }
                // The choice rises in steps of five and is capped at 40, so the ninth press stays
                // at 40. Going back down, one Left gives 36, and seven more reach 1; the eighth
                // stays there.
                Assert.Equal(new[] { 6, 11, 16, 21, 26, 31, 36, 40, 40 }, seen);
                game.Press(Keys.Left);
                Assert.Equal(36, GameFixture.Get<int>(title, "startLevel"));
                for (int i = 0; i < 8; i++)
                    game.Press(Keys.Left);
                Assert.Equal(1, GameFixture.Get<int>(title, "startLevel"));
                game.Press(Keys.Space);
                game.WaitFor(ScreenType.Menu);
            });
        }

        [Fact]
        public void LevelOneIsLoadedThroughThePipelineAndWalkingIntoTheDoorWinsIt()
        {
            game.Run(() =>
            {
                Start();
                Assert.Equal(1, LevelNumber);
                Assert.Equal("First Steps", Map.name);
                // Row 10 is a solid floor of twenty wall tiles. Level 1's door starts open and
                // level 2's starts closed.
                Assert.Equal("####################", Map.tiles[10]);
                Assert.Contains(Map.objects, o => o.tile == 'S');
                Assert.True((bool)Objects.OfType<Door>().Single().GetParam("State"));
                // Heard is cleared so that only the sound of this walk is checked.
                game.Heard.Clear();
                WalkToTheDoor();
                Assert.Contains("win", game.Heard);
                Assert.Equal(2, LevelNumber);
                Assert.Equal("Coin Hop", Map.name);
                Assert.False((bool)Objects.OfType<Door>().Single().GetParam("State"));
            });
        }

        [Fact]
        public void GivingUpCostsALifeAndFiveOfThemOfferASkipThatFollowsTheTrialOrder()
        {
            game.Run(() =>
            {
                Start();
                WalkToTheDoor();
                Assert.Equal(2, LevelNumber);
                Player first = Me;
                // The player moves away from the start first, so the X of 32 after death shows a
                // respawn. NotSame shows that the respawn creates a new player object.
                game.Hold(Keys.Right, 20);
                Die();
                Assert.Contains("death", game.Sounds);
                Assert.NotSame(first, Me);
                Assert.Equal(32, Me.Position.X);
                for (int i = 0; i < 4; i++)
                    Die();
                // After five deaths, Enter pauses with a skip entry. Down then A picks it. In
                // trial mode it jumps from 2 to 11, and the counter reads 10: five deaths plus the
                // five lives the skip costs.
                game.Frames(2);
                game.Press(Keys.Enter);
                Assert.Equal(new[] { "Resume", "Skip Level (5 lives)", "Return to Main Menu", "Exit Game" },
                    Globals.controls.GMItems.ConvertAll(i => i.itemName));
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(11, LevelNumber);
                Assert.Equal(10u, Deaths);
            });
        }

        [Fact]
        public void SpikesKillAndTheLevelRestarts()
        {
            game.RunFullVersion(() =>
            {
                // Start(11) is reachable only in the full version. Holding Right walks into the
                // spikes, and the restart puts the player back near the left edge.
                Start(11);
                Assert.Equal(11, LevelNumber);
                Assert.Contains(Objects, o => o is Spikes);
                game.KeyDown(Keys.Right);
                Assert.True(game.Until(() => Deaths == 1, 5), "the spikes did not kill");
                game.KeyUp(Keys.Right);
                Assert.Equal(11, LevelNumber);
                Assert.True(Me.Position.X < 64, "not back at the start");
            });
        }

        [Fact]
        public void UpClimbsTheLadderAndDownClimbsBack()
        {
            game.RunFullVersion(() =>
            {
                // The same skip in the full version lands on the ladder level instead of 11.
                Start();
                WalkToTheDoor();
                for (int i = 0; i < 5; i++)
                    Die();
                game.Frames(2);
                game.Press(Keys.Enter);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal("Up the Ladder", Map.name);
                game.KeyDown(Keys.Right);
                Assert.True(game.Until(() => Me.Position.X >= 88, 5), "never reached the ladder");
                game.KeyUp(Keys.Right);
                // The twenty frames let the player settle at the ladder before the foot height is
                // taken. Up must then climb more than 32 pixels, and Down must get back to at
                // least that height.
                game.Frames(20);
                float foot = Me.Position.Y;
                game.KeyDown(Keys.Up);
                Assert.True(game.Until(() => Me.Position.Y < foot - 32, 3), "Up did not climb up");
                game.KeyUp(Keys.Up);
                game.KeyDown(Keys.Down);
                Assert.True(game.Until(() => Me.Position.Y >= foot, 3), "Down did not climb down");
                game.KeyUp(Keys.Down);
            });
        }

        [Fact]
        public void XFlipsTheSwitchThatOpensItsBarriers()
        {
            game.RunFullVersion(() =>
            {
                Start(6);
                Assert.Equal(6, LevelNumber);
                // The barriers are split by their state before the switch, so the test can check
                // that each group swaps after one X press.
                List<Barrier> solid = Objects.OfType<Barrier>().Where(b => (bool)b.GetParam("State")).ToList();
                List<Barrier> open = Objects.OfType<Barrier>().Where(b => !(bool)b.GetParam("State")).ToList();
                Assert.NotEmpty(solid);
                Assert.NotEmpty(open);
                GameObject lever = Objects.OfType<Switch>().Single();
                game.KeyDown(Keys.Right);
                // The player stops within four pixels left of the switch before X is pressed.
                Assert.True(game.Until(() => Me.Position.X > lever.Position.X - 4, 5));
                game.KeyUp(Keys.Right);
                game.Frames(10);
                game.Press(Keys.X);
                Assert.Contains("switch", game.Sounds);
                Assert.All(solid, b => Assert.False((bool)b.GetParam("State")));
                Assert.All(open, b => Assert.True((bool)b.GetParam("State")));
                WalkToTheDoor();
                Assert.Equal(7, LevelNumber);
            });
        }

        [Fact]
        public void TheLastLevelFollowsACoinLevelAndLeavingItReturnsToTheTitle()
        {
            game.RunFullVersion(() =>
            {
                Start(40);
                Assert.Equal(40, LevelNumber);
                WalkToTheDoor();
                // Level 41 is a coin level. Its door stays closed until the coin is picked up
                // while walking right. After 42, the walk ends on the title screen rather than on
                // a new level.
                Assert.Equal(41, LevelNumber);
                Door door = Objects.OfType<Door>().Single();
                Assert.False((bool)door.GetParam("State"));
                game.KeyDown(Keys.Right);
                Assert.True(game.Until(() => (bool)door.GetParam("State"), 5), "the coin did not open the door");
                Assert.Contains("coin", game.Sounds);
                game.KeyUp(Keys.Right);
                WalkToTheDoor();
                Assert.Equal(42, LevelNumber);
                WalkToTheDoor();
                game.WaitFor(ScreenType.TRIANGLE_MAN_PressStart);
            });
        }

        [Fact]
        public void TheThirdTileSetDrawsEarthUnderAShorterRowAsExposed()
        {
            // Eleven rows of "####" with row 3 cut to one tile. In tile set 2, row 4 under column
            // 2 has nothing above it and maps to (9,3), while column 0 lies under the short row's
            // tile and maps to (8,3).
            string[] rows = Enumerable.Repeat("####", 11).ToArray();
            rows[3] = "#";
            Level level = new Level("Short rows\n" + string.Join("\n", rows));
            Assert.Equal(new Vector2(9, 3), LevelRenderer.GetTileMapping('#', 2, level, 2, 4));
            Assert.Equal(new Vector2(8, 3), LevelRenderer.GetTileMapping('#', 2, level, 0, 4));
        }

        [Fact]
        public void PauseRestartsTheLevelReturnsToTheTitleOrExits()
        {
            game.Run(() =>
            {
                Start();
                // Pausing and choosing the entry one Down from the cursor restarts the level,
                // which counts as one death. The two Up presses pick the entry that goes to the
                // title, and a single Up from the third pause picks the one that ends at the main
                // menu.
                game.Press(Keys.Enter);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.True(game.Until(() => Deaths == 1, 3));
                game.Press(Keys.Enter);
                game.Press(Keys.Up);
                game.Press(Keys.Up);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.TRIANGLE_MAN_PressStart);
                game.Press(Keys.Enter);
                game.WaitFor(ScreenType.TRIANGLE_MAN_Game);
                game.Press(Keys.Enter);
                game.Press(Keys.Up);
                game.Press(Keys.A);
                game.ExpectMainMenu();
            });
        }
    }
}
