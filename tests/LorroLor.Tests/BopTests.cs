/*
 * Plays the Bop! minigame end to end through GameFixture. Every test runs on the game's thread,
 * enters game 0 from the main menu and drives it with keyboard taps read as pad One. It checks
 * state, much of it read by reflection from private fields of the screens and fighters. The
 * constructor walks back to the main menu first, so each test starts from the same place even
 * though the fixture's one game lives on between tests. Trial tests use Run, which leaves trial
 * mode on; the others use RunFullVersion, which turns it off only for the action. StartFight is
 * the shared route from the main menu to a running fight with a chosen character.
 */
using LorroLor.GameObjs.Bop;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorroLor.Tests
{
    /// <summary>
    /// The "Game" collection shares the one GameFixture with CaveInTests, and xUnit runs the tests
    /// of one collection one at a time, which the shared game and keyboard need.
    /// </summary>
    [Collection("Game")]
    public class BopTests
    {
        readonly GameFixture game;

        public BopTests(GameFixture game)
        {
            this.game = game;
            // xUnit builds a new instance for each test, so this walk back to the main menu, which
            // also releases every key, runs before each test.
            game.Run(game.BackToMainMenu);
        }

        object Screen(ScreenType type) { return Globals.screens.GetScreen(type); }

        /// <summary>
        /// The fight screen's "chars" array: index 0 is pad One's fighter and index 1 the opponent,
        /// which is the AI unless a second pad joined.
        /// </summary>
        Character[] Fighters { get { return GameFixture.Get<Character[]>(Screen(ScreenType.BOP_Game), "chars"); } }

        void StartFight(int character)
        {
            game.EnterGame(0, ScreenType.BOP_Menu);
            game.Press(Keys.A);
            game.WaitFor(ScreenType.BOP_CharacterSelect);
            // Taps Right until pad One's selection is the wanted character, at most three times.
            // The list wraps (Left from 0 gives 2, Right twice from 2 gives 1), so two taps reach
            // any of the three. In trial mode Right leaves the selection at 0, so only character 0
            // is reachable there.
            for (int i = 0; i < 3 && GameFixture.Get<int[]>(Screen(ScreenType.BOP_CharacterSelect), "selection")[0] != character; i++)
                game.Press(Keys.Right);
            game.Press(Keys.A);
            game.WaitFor(ScreenType.BOP_Game);
        }

        [Fact]
        public void MainMenuAOpensTheTitleIn320x180WithItsMusic()
        {
            game.Run(() =>
            {
                game.EnterGame(0, ScreenType.BOP_Menu);
                // Entering Bop! switches the shared globals to its 320x180 screen and its own
                // sound bank; ExpectMainMenu later checks they are back at 1280 with the base
                // bank.
                Assert.Equal(320, Globals.SCREEN_WIDTH);
                Assert.Equal(180, Globals.SCREEN_HEIGHT);
                Assert.Equal("music", Globals.audio.GetCurrentMusic().Name);
                Assert.True(game.BankHas("bopmusic2"));
            });
        }

        [Fact]
        public void TitleCursorMovesAndTheSecondOptionLeavesWithTheBaseSet()
        {
            game.Run(() =>
            {
                game.EnterGame(0, ScreenType.BOP_Menu);
                object title = Screen(ScreenType.BOP_Menu);
                // The title's cursor wraps over two options: Up from 0 gives 1, Down gives 0
                // again, and a second Down lands on 1, which A takes back to the main menu.
                game.Press(Keys.Up);
                Assert.Equal(1, GameFixture.Get<int>(title, "option"));
                Assert.Contains("select", game.Sounds);
                game.Press(Keys.Down);
                Assert.Equal(0, GameFixture.Get<int>(title, "option"));
                game.Press(Keys.Down);
                game.Press(Keys.A);
                game.ExpectMainMenu();
            });
        }

        [Fact]
        public void TrialPlaysJellyfishAgainstAnAiOpponent()
        {
            game.Run(() =>
            {
                game.EnterGame(0, ScreenType.BOP_Menu);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.BOP_CharacterSelect);
                Assert.Contains("start", game.Sounds);
                // In trial mode Right does not move the cursor, so the pick stays at 0, the
                // jellyfish.
                game.Press(Keys.Right);
                Assert.Equal(0, GameFixture.Get<int[]>(Screen(ScreenType.BOP_CharacterSelect), "selection")[0]);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.BOP_Game);
                Assert.IsType<Jellyfish>(Fighters[0]);
                Assert.False(Fighters[0].isAI);
                Assert.True(Fighters[1].isAI);
                Assert.Equal("bopmusic2", Globals.audio.GetCurrentMusic().Name);
            });
        }

        [Fact]
        public void FullVersionPicksACharacterAndColourAndSpaceBacksOut()
        {
            game.RunFullVersion(() =>
            {
                game.EnterGame(0, ScreenType.BOP_Menu);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.BOP_CharacterSelect);
                object select = Screen(ScreenType.BOP_CharacterSelect);
                // In the full version the three characters wrap: Left from 0 gives 2, and Right
                // twice goes 2, 0, 1.
                game.Press(Keys.Left);
                Assert.Equal(2, GameFixture.Get<int[]>(select, "selection")[0]);
                game.Press(Keys.Right);
                game.Press(Keys.Right);
                Assert.Equal(1, GameFixture.Get<int[]>(select, "selection")[0]);
                // X flips pad One's alternate colour; Space backs out of the select screen to the
                // title.
                game.Press(Keys.X);
                Assert.True(GameFixture.Get<bool[]>(select, "altColor")[0]);
                game.Press(Keys.Space);
                game.WaitFor(ScreenType.BOP_Menu);
            });
        }

        [Fact]
        public void ASecondPadJoinsWithStartAndWhoeverJoinsAfterOneLeftMustConfirmToo()
        {
            game.RunFullVersion(() =>
            {
                // Pad Two on the keyboard through the program's own custom mapping.
                GamepadEmulationControlsDefinition two = new GamepadEmulationControlsDefinition();
                // T joins pad Two; R then G (A then Back) end with pad Two gone again, as
                // secondPlayerActive shows.
                two.mapping[Buttons.Start] = Keys.T;
                two.mapping[Buttons.A] = Keys.R;
                two.mapping[Buttons.Back] = Keys.G;
                Globals.controls.DefineEmulationControls(PlayerIndex.Two, two);
                try
                {
                    game.EnterGame(0, ScreenType.BOP_Menu);
                    game.Press(Keys.A);
                    game.WaitFor(ScreenType.BOP_CharacterSelect);
                    object select = Screen(ScreenType.BOP_CharacterSelect);
                    game.Press(Keys.T);
                    Assert.True(GameFixture.Get<bool>(select, "secondPlayerActive"));
                    game.Press(Keys.R);
                    game.Press(Keys.G);
                    Assert.False(GameFixture.Get<bool>(select, "secondPlayerActive"));

                    // After pad Two rejoins, pad One's A alone must not start the fight: no fade
                    // begins until pad Two confirms with R.
                    game.Press(Keys.T);
                    game.Press(Keys.A);
                    Assert.False(game.Fading, "started without player two's pick");
                    game.Press(Keys.R);
                    game.WaitFor(ScreenType.BOP_Game);
                    // With pad Two in, the second fighter is played, not the AI.
                    Assert.False(Fighters[1].isAI);
                }
                finally
                {
                    // Restores pad Two's default mapping even when an assertion throws, since the
                    // controls manager outlives this test.
                    Globals.controls.DefineEmulationControls(PlayerIndex.Two, new GamepadEmulationControlsDefinition());
                }
            });
        }

        /// <summary>
        /// Runs once per character, each in the full version, since trial mode only reaches
        /// character 0.
        /// </summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        public void EachFighterRunsJumpsAndUsesItsXAndBMoves(int character)
        {
            game.RunFullVersion(() =>
            {
                StartFight(character);
                Character me = Fighters[0];
                // The moves come first, before the AI opponent has crossed the stage.
                float x = me.Position.X;
                switch (character)
                {
                    // Jellyfish: B slides (slipVal), two A taps use up the jumps so jumpsLeft
                    // reads 0, and holding X for two frames in the air sets flat.
                    case 0:
                        game.Press(Keys.B);
                        Assert.True(GameFixture.Get<float>(me, "slipVal") > 0, "slide");
                        Assert.Contains("jelly", game.Sounds);
                        game.Press(Keys.A);
                        game.Press(Keys.A);
                        Assert.Equal(0, GameFixture.Get<int>(me, "jumpsLeft"));
                        game.KeyDown(Keys.X);
                        game.Frames(2);
                        Assert.True(GameFixture.Get<bool>(me, "flat"), "glide");
                        game.KeyUp(Keys.X);
                        break;
                    // X teleports more than 100 pixels from the start, B starts cloneTimer, and B
                    // in the air after an A jump plays the stomp cue.
                    case 1:
                        game.Press(Keys.X);
                        Assert.True(System.Math.Abs(me.Position.X - x) > 100, "teleport");
                        Assert.Contains("maskmagic", game.Sounds);
                        game.Press(Keys.B);
                        Assert.True(GameFixture.Get<float>(me, "cloneTimer") > 0, "clones");
                        game.Press(Keys.A);
                        game.Press(Keys.B);
                        Assert.Contains("stomp", game.Sounds);
                        break;
                    // B turns the fighter invisible until visible returns within eight seconds; X
                    // fires a bolt; after 40 frames an A jump then B plays the teleport cue.
                    case 2:
                        game.Press(Keys.B);
                        Assert.False(GameFixture.Get<bool>(me, "visible"), "invisible");
                        Assert.Contains("invisible", game.Sounds);
                        Assert.True(game.Until(() => GameFixture.Get<bool>(me, "visible"), 8), "never visible again");
                        game.Press(Keys.X);
                        Assert.NotNull(GameFixture.Get<object>(me, "bolt"));
                        Assert.Contains("fabricamagic", game.Sounds);
                        game.Frames(40);
                        game.Press(Keys.A);
                        game.Press(Keys.B);
                        Assert.Contains("teleport", game.Sounds);
                        break;
                }
                // These Until waits ignore their result, so only the push assertion below fails
                // the test. The fighter must land and its inertia settle below 1, so that the push
                // measured comes from the arrow.
                game.Until(() => me.IsState(PlayerState.OnGround), 2);
                // Arrows push the fighter (the inertia counts: a confused one may be pushed
                // into the wall).
                game.Until(() => System.Math.Abs(me.Inertia.X) < 1, 3);
                // Pushes toward the side with more room: from X 100 it holds Right, from X 200 it
                // holds Left.
                game.KeyDown(me.Position.X < 150 ? Keys.Right : Keys.Left);
                game.Frames(5);
                Assert.True(System.Math.Abs(me.Inertia.X) > 10, "arrows did not push");
                // Releases the arrow and steps a frame before the jump tap; a Y under 165 is read
                // as airborne.
                game.KeysUp();
                game.Press(Keys.A);
                Assert.True(me.Position.Y < 165, "jump");
            });
        }

        [Fact]
        public void TheAiBopsAnIdlePlayerToTheBannerAndStartGoesBackToTheTitle()
        {
            game.Run(() =>
            {
                // Trial mode: character 0 against the AI, with pad One left idle for the whole
                // fight.
                StartFight(0);
                object fight = Screen(ScreenType.BOP_Game);
                Character me = Fighters[0];
                // A bop is read as the bops count dropping under 7, within 60 seconds. One frame
                // later charHeight must be 8 per bop left, so 6 bops give 48.
                Assert.True(game.Until(() => GameFixture.Get<int>(me, "bops") < 7, 60), "never bopped");
                Assert.Contains("bop", game.Sounds);
                game.Frames(1);
                Assert.Equal(8 * GameFixture.Get<int>(me, "bops"), GameFixture.Get<int>(me, "charHeight"));

                // Waits up to 90 seconds for gameWinner; the winner field must then read 0.
                Assert.True(game.Until(() => GameFixture.Get<bool>(fight, "gameWinner"), 90), "no winner");
                Assert.Contains("win", game.Sounds);
                Assert.Equal(0, GameFixture.Get<int>(fight, "winner"));

                // Enter on the banner goes back to the title, where B must not open the global
                // pause menu and Down must still move the cursor to 1.
                game.Press(Keys.Enter);
                game.WaitFor(ScreenType.BOP_Menu);
                game.Press(Keys.B);
                Assert.False(Globals.pauseMenuActive);
                game.Press(Keys.Down);
                Assert.Equal(1, GameFixture.Get<int>(Screen(ScreenType.BOP_Menu), "option"));
            });
        }

        [Fact]
        public void PauseReturnsToTheTitleOrExitsToTheMainMenu()
        {
            game.Run(() =>
            {
                StartFight(0);
                game.Press(Keys.Enter);
                // The global pause menu lists three items. From Resume, Down picks Return to Main
                // Menu, which lands on the Bop! title, not the main menu.
                Assert.Equal(new[] { "Resume", "Return to Main Menu", "Exit Game" }, Globals.controls.GMItems.ConvertAll(i => i.itemName));
                game.Press(Keys.Down);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.BOP_Menu);

                game.Press(Keys.A);
                game.WaitFor(ScreenType.BOP_CharacterSelect);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.BOP_Game);
                game.Press(Keys.Enter);
                // Up from Resume wraps to Exit Game, which leaves Bop! for the main menu.
                game.Press(Keys.Up);
                game.Press(Keys.A);
                game.ExpectMainMenu();
            });
        }
    }
}
