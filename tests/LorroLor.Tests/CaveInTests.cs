/*
 * Plays Cave In, game 3 on the main menu, the same way: keyboard taps as pad One on the fixture's
 * game thread, with private state read by reflection. Two screens matter: the menu screen with its
 * falling board (Board), and the round screen (Round), whose gameState goes from PlayerSelect to
 * InGame and ends in Replay after a death or PostGame after a win. A board takes input only once
 * it has fallen, so ToMenu and RoundBoardDown wait for menuFallen before any press, and Choose
 * moves the cursor by rows. Tests that change the difficulty globals or trial mode save them and
 * restore them in finally, as the one game lives on between tests.
 */
using System.Collections.Generic;
using System.Linq;
using LorroLor.GameObjs.CaveIn;
using LorroLor.Screens.CaveIn;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using CavePlayer = LorroLor.GameObjs.CaveIn.GameObjects.Player;
using GO = LorroLor.GameObjs.CaveIn.GameObjects.GameObject;

namespace LorroLor.Tests
{
    /// <summary>
    /// Shares the one game with BopTests; the collection runs their tests one at a time.
    /// </summary>
    [Collection("Game")]
    public class CaveInTests
    {
        readonly GameFixture game;

        public CaveInTests(GameFixture game)
        {
            // Each test starts from the main menu with no key held.
            this.game = game;
            game.Run(game.BackToMainMenu);
        }

        static object Menu { get { return Globals.screens.GetScreen(ScreenType.CAVE_IN_Menu); } }
        static MenuDisplay Board { get { return GameFixture.Get<MenuDisplay>(Menu, "menuDisplay"); } }
        static object Round { get { return Globals.screens.GetScreen(ScreenType.CAVE_IN_Game); } }
        static GameState State { get { return GameFixture.Get<GameState>(Round, "gameState"); } }
        static bool Paused { get { return GameFixture.Get<bool>(Round, "paused"); } }
        /// <summary>
        /// The first Player in the round's object list, or null before the players drop in; after a
        /// retry it is a new object.
        /// </summary>
        static CavePlayer Me { get { return GameFixture.Get<List<GO>>(Round, "objectList").OfType<CavePlayer>().FirstOrDefault(); } }

        /// <summary>Waits for the round's own menu board to land, so it takes input.</summary>
        void RoundBoardDown()
        {
            // The round's board ignores input until it lands; five seconds is the limit.
            Assert.True(game.Until(() => GameFixture.Get<bool>(GameFixture.Get<MenuDisplay>(Round, "menuDisplay"), "menuFallen"), 5));
        }

        /// <summary>Main menu, Cave In, waits for the board to land.</summary>
        void ToMenu()
        {
            game.EnterGame(3, ScreenType.CAVE_IN_Menu);
            // The board's fall may take up to ten seconds; two more frames pass before the first
            // press.
            Assert.True(game.Until(() => GameFixture.Get<bool>(Board, "menuFallen"), 10), "the board never fell");
            game.Frames(2);
        }

        /// <summary>Moves the board's cursor to the row and presses A.</summary>
        void Choose(int row)
        {
            // The four rows wrap (Up from 0 gives 3), so at most three Down taps reach any row;
            // the four-tap bound stops the loop if Selection never matches.
            for (int i = 0; i < 4 && Board.Selection != row; i++)
                game.Press(Keys.Down);
            game.Press(Keys.A);
        }

        /// <summary>From the board: Play, A joins pad One, Enter starts; the players drop in.</summary>
        void StartRound()
        {
            Choose(0);
            game.WaitFor(ScreenType.CAVE_IN_Game);
            // In PlayerSelect, A joins pad One and Enter starts; Enter with nobody joined does
            // nothing, as the join test checks.
            Assert.True(game.Until(() => State == GameState.PlayerSelect, 2));
            game.Press(Keys.A);
            game.Press(Keys.Enter);
            Assert.True(game.Until(() => State == GameState.InGame, 10), "the round never began");
        }

        [Fact]
        public void TheBoardFallsWithMusicAndQuitReturnsToTheMainMenu()
        {
            game.Run(() =>
            {
                ToMenu();
                Assert.Equal("music", Globals.audio.GetCurrentMusic().Name);
                Assert.True(game.BankHas("victory"));
                // Up from row 0 wraps to row 3, the quit row that Choose(3) takes back to the main
                // menu.
                game.Press(Keys.Up);
                Assert.Equal(3, Board.Selection);
                Assert.Contains("menu1", game.Sounds);
                game.Press(Keys.Down);
                Assert.Equal(0, Board.Selection);
                Choose(3);
                game.ExpectMainMenu();
            });
        }

        [Fact]
        public void HelpTurnsItsFourPagesAndBCloses()
        {
            game.Run(() =>
            {
                ToMenu();
                Choose(1);
                Assert.True(GameFixture.Get<bool>(Menu, "tutorial"));
                var pages = new List<int>();
                // Right and A both turn a page forward, stopping at page 3, and Left goes back, so
                // the pages read 1, 2, 3, 3, 2.
                foreach (Keys k in new[] { Keys.Right, Keys.A, Keys.Right, Keys.Right, Keys.Left })
                {
                    game.Press(k);
                    pages.Add(GameFixture.Get<short>(Menu, "tutorialSelection"));
                }
                Assert.Equal(new[] { 1, 2, 3, 3, 2 }, pages);
                game.Press(Keys.B);
                Assert.False(GameFixture.Get<bool>(Menu, "tutorial"));
                // The tutorial also closes with Enter, not only with B.
                Choose(1);
                game.Press(Keys.Enter);
                Assert.False(GameFixture.Get<bool>(Menu, "tutorial"));
            });
        }

        [Fact]
        public void DifficultyStopsAtFourInTrialAndNineInTheFullVersionAndShapesTheRound()
        {
            // Saved before the run and restored in finally, since the options change these globals
            // for later tests.
            int danger = Globals.CaveInDanger, speed = Globals.CaveInSpeed, distance = Globals.CaveInDistance;
            game.Run(() =>
            {
                try
                {
                    ToMenu();
                    Choose(2);
                    Assert.True(GameFixture.Get<bool>(Menu, "options"));
                    // Eight Right taps stop danger at 4 in trial mode; eight Left taps on the next
                    // row stop speed at 1.
                    for (int i = 0; i < 8; i++)
                        game.Press(Keys.Right);
                    Assert.Equal(4, Globals.CaveInDanger);
                    game.Press(Keys.Down);
                    for (int i = 0; i < 8; i++)
                        game.Press(Keys.Left);
                    Assert.Equal(1, Globals.CaveInSpeed);
                    // Trial mode is turned off by hand for the distance row alone, which then
                    // climbs to 9 on nine taps.
                    Guide.SimulateTrialMode = false;
                    game.Press(Keys.Down);
                    for (int i = 0; i < 9; i++)
                        game.Press(Keys.Right);
                    Assert.Equal(9, Globals.CaveInDistance);
                    // Back in trial mode, A on the row below distance closes the options, and
                    // distance reads 4 again, the trial cap.
                    Guide.SimulateTrialMode = true;
                    game.Press(Keys.Down);
                    game.Press(Keys.A);
                    Assert.False(GameFixture.Get<bool>(Menu, "options"));
                    Assert.Equal(4, Globals.CaveInDistance);

                    StartRound();
                    // With speed at 1 and distance at 4, the round's finishPos must be 4608 (1 * 4
                    // * 1152) and gameSpeed 2.5.
                    Assert.Equal(1 * 4 * 1152f, GameFixture.Get<float>(Round, "finishPos"));
                    Assert.Equal(2.5f, GameFixture.Get<float>(Round, "gameSpeed"));
                }
                finally
                {
                    // Restores trial mode too, in case an assertion threw between the two
                    // switches.
                    Guide.SimulateTrialMode = true;
                    Globals.CaveInDanger = danger;
                    Globals.CaveInSpeed = speed;
                    Globals.CaveInDistance = distance;
                }
            });
        }

        [Fact]
        public void JoinTakesOnePadInTrialBLeavesAndBWithNobodyReturns()
        {
            game.Run(() =>
            {
                ToMenu();
                Choose(0);
                game.WaitFor(ScreenType.CAVE_IN_Game);
                Assert.True(game.Until(() => State == GameState.PlayerSelect, 2));
                object register = GameFixture.Get<object>(Round, "registerPlayers");
                // Enter with nobody joined leaves the round in PlayerSelect.
                game.Press(Keys.Enter);
                Assert.Equal(GameState.PlayerSelect, State);
                // A joins pad One with the sand cue, B leaves again with the poot cue, and B with
                // nobody joined goes back to the menu board.
                game.Press(Keys.A);
                Assert.True(GameFixture.Get<bool[]>(register, "playing")[0]);
                Assert.Contains("sand", game.Sounds);
                game.Press(Keys.B);
                Assert.False(GameFixture.Get<bool[]>(register, "playing")[0]);
                Assert.Contains("poot", game.Sounds);
                game.Press(Keys.B);
                game.WaitFor(ScreenType.CAVE_IN_Menu);
            });
        }

        [Fact]
        public void RoundScrollsThePlayerRunsAndJumpsAndOneLeftBehindDiesToTheGameOverMenu()
        {
            game.Run(() =>
            {
                ToMenu();
                StartRound();
                Assert.False(Globals.controls.SwitchGlobalMenuHook);
                float screen = GameFixture.Get<Microsoft.Xna.Framework.Vector2>(Round, "screenPos").X;
                // The jump is tried only once the player stands Idle; if it never does, the
                // message names the state it is in.
                Assert.True(game.Until(() => Me.GetState == GameObjs.CaveIn.GameObjects.PlayerState.Idle, 3), "not on the ground: " + Me.GetState);
                float y = Me.Position.Y;
                // Heard gathers cues over every frame stepped, unlike Sounds, which shows only the
                // cues playing now; clearing it here means land must come from the jump's two
                // frames.
                game.Heard.Clear();
                game.KeyDown(Keys.A);
                game.Frames(2);
                game.KeyUp(Keys.A);
                Assert.Equal(GameObjs.CaveIn.GameObjects.PlayerState.Jumping, Me.GetState);
                Assert.True(Me.Position.Y < y, "did not jump");
                Assert.Contains("land", game.Heard);
                float x = Me.Position.X;
                // Fifteen frames of Right must move the player more than 20 and scroll screenPos.
                game.Hold(Keys.Right, 15);
                Assert.True(Me.Position.X > x + 20, "did not run");
                Assert.True(GameFixture.Get<Microsoft.Xna.Framework.Vector2>(Round, "screenPos").X > screen, "no scroll");

                // Left idle, the player is overtaken within 30 seconds: the round pauses in Replay
                // with a death mark in slot 0 and a game-over board of three options and an empty
                // fourth.
                Assert.True(game.Until(() => State == GameState.Replay, 30), "the idle player was never left behind");
                Assert.True(Paused, "not paused");
                Assert.True(GameFixture.Get<float[]>(Round, "deathMarks")[0] >= 0, "no death mark");
                Assert.Equal(new[] { "Retry", "Main Menu", "Quit", "" }, GameFixture.Get<string[]>(GameFixture.Get<MenuDisplay>(Round, "menuDisplay"), "options"));

                CavePlayer first = Me;
                RoundBoardDown();
                // Retry (A on row 0) restarts in PreGame with a new Player object, which dies the
                // same way.
                game.Press(Keys.A);
                Assert.Equal(GameState.PreGame, State);
                Assert.NotSame(first, Me);
                Assert.True(game.Until(() => State == GameState.Replay, 30), "no second game over");
                RoundBoardDown();
                // Row 1, Main Menu, leads to the Cave In board, not to the program's main menu.
                game.Press(Keys.Down);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.CAVE_IN_Menu);
            });
        }

        [Fact]
        public void ReachingTheEndAliveWinsWithCoinsAndTheIdol()
        {
            int danger = Globals.CaveInDanger, speed = Globals.CaveInSpeed, distance = Globals.CaveInDistance;
            game.Run(() =>
            {
                try
                {
                    // Sets all three to 1, the floor the options stop at, before the round starts.
                    Globals.CaveInDanger = 1;
                    Globals.CaveInSpeed = 1;
                    Globals.CaveInDistance = 1;
                    ToMenu();
                    StartRound();
                    game.Heard.Clear();
                    // Run right, jumping all the way, until the course ends.
                    game.KeyDown(Keys.Right);
                    // Each loop is a tap (four frames) and two more frames, six in all, so 600
                    // loops bound the run at 3600 frames; the loop stops as soon as the state
                    // leaves InGame.
                    for (int i = 0; i < 600 && State == GameState.InGame; i++)
                    {
                        game.Press(Keys.A);
                        game.Frames(2);
                    }
                    game.KeyUp(Keys.Right);
                    // Reaching the end alive gives PostGame with the victory and aura cues; a
                    // second later coinParticles is not empty and an Idol is in the object list.
                    Assert.Equal(GameState.PostGame, State);
                    Assert.Contains("victory", game.Heard);
                    Assert.Contains("aura", game.Heard);
                    game.Seconds(1);
                    Assert.NotEmpty(GameFixture.Get<System.Collections.IList>(Round, "coinParticles"));
                    Assert.Contains(GameFixture.Get<List<GO>>(Round, "objectList"), o => o.type == GameObjs.CaveIn.GameObjects.ObjectType.Idol);
                }
                finally
                {
                    Globals.CaveInDanger = danger;
                    Globals.CaveInSpeed = speed;
                    Globals.CaveInDistance = distance;
                }
            });
        }

        [Fact]
        public void EnterOpensCaveInsOwnMenuNotTheGlobalOne()
        {
            game.Run(() =>
            {
                ToMenu();
                StartRound();
                // Enter pauses the round with Cave In's own four-option board, while the global
                // pause menu stays closed.
                game.Press(Keys.Enter);
                Assert.True(Paused);
                Assert.False(Globals.pauseMenuActive);
                Assert.Equal(new[] { "Resume", "Retry", "Main Menu", "Quit" }, GameFixture.Get<string[]>(GameFixture.Get<MenuDisplay>(Round, "menuDisplay"), "options"));
                RoundBoardDown();
                // A on Resume unpauses. Enter then reopens the board, Up from Resume wraps to
                // Quit, and Quit leaves for the main menu.
                game.Press(Keys.A);
                Assert.False(Paused);
                game.Press(Keys.Enter);
                RoundBoardDown();
                game.Press(Keys.Up);
                game.Press(Keys.A);
                game.ExpectMainMenu();
            });
        }
    }
}
