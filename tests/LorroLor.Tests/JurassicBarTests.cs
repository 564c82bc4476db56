/*
 * Plays Jurassic Bar through its story, title menu, dinosaur pick, controls countdown and rounds.
 * It presses simulated keys and reads fields by name or through the level's public members.
 * ToTitleMenu and StartRound chain along the usual path. StandingCavemen swaps the level's cavemen
 * for fixed targets, so attack tests get a known layout. Difficulty lives in a static field on the
 * difficulty screen's type and so outlasts a test. The one test that changes it restores it, and
 * trial mode, in a finally block.
 */
using System;
using LorroLor.GameObjs.JurassicBar;
using LorroLor.GameObjs.JurassicBar.Cavemen;
using LorroLor.GameObjs.JurassicBar.Players;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using JBGameScreen = LorroLor.Screens.JurassicBar.GameScreen;

namespace LorroLor.Tests
{
    [Collection("Game")]
    public class JurassicBarTests
    {
        readonly GameFixture game;

        public JurassicBarTests(GameFixture game)
        {
            this.game = game;
            game.Run(game.BackToMainMenu);
        }

        static object Screen(ScreenType type) { return Globals.screens.GetScreen(type); }

        /// <summary>
        /// Element i of the menu screen's players array holds pad i's join state, arrow position
        /// and pick.
        /// </summary>
        static object Slot(int i) { return GameFixture.Get<Array>(Screen(ScreenType.JURASSIC_BAR_Menu), "players").GetValue(i); }

        /// <summary>
        /// Both accessors pass the screen's Type rather than the screen object, because the field
        /// is static.
        /// </summary>
        static int Difficulty
        {
            get { return GameFixture.Get<int>(Screen(ScreenType.JURASSIC_BAR_Difficulty).GetType(), "difficulty"); }
            set { GameFixture.Set(Screen(ScreenType.JURASSIC_BAR_Difficulty).GetType(), "difficulty", value); }
        }

        /// <summary>Main menu, Jurassic Bar, Enter skips the story and joins pad One.</summary>
        void ToTitleMenu()
        {
            game.EnterGame(2, ScreenType.JURASSIC_BAR_Story);
            game.Press(Keys.Enter);
            game.WaitFor(ScreenType.JURASSIC_BAR_Select);
        }

        /// <summary>From the title menu, New Game, pick the slot's dinosaur, through the controls to a round.</summary>
        Player StartRound(int slot)
        {
            game.Press(Keys.A);
            game.WaitFor(ScreenType.JURASSIC_BAR_Menu);
            // This presses Right up to four times until slot 0's arrow sits on the wanted index.
            // In trial mode the arrow cycles only 0 and 1, so a slot such as 3 is reached only
            // under RunFullVersion.
            for (int i = 0; i < 4 && GameFixture.Get<int>(Slot(0), "SelectionIconLocationMultiplier") != slot; i++)
                game.Press(Keys.Right);
            game.Press(Keys.A);
            // Picking starts a countdown of about 2 seconds before the controls screen, so the
            // wait allows up to 6.
            game.WaitFor(ScreenType.JURASSIC_BAR_Controls, 6);
            // Enter on the controls screen is ignored at first (see the join test), so the test
            // waits 1.6 seconds before pressing it.
            game.Seconds(1.6f);
            game.Press(Keys.Enter);
            game.WaitFor(ScreenType.JURASSIC_BAR_Game);
            // Pad One's dinosaur is player 0 of the static level.
            return JBGameScreen.level.players[0];
        }

        [Fact]
        public void StoryPlaysIntroAndEnterSkipsItJoiningPadOne()
        {
            game.Run(() =>
            {
                game.EnterGame(2, ScreenType.JURASSIC_BAR_Story);
                Assert.Equal("Intro", Globals.audio.GetCurrentMusic().Name);
                game.Press(Keys.Enter);
                game.WaitFor(ScreenType.JURASSIC_BAR_Select);
                Assert.Equal("Battle", Globals.audio.GetCurrentMusic().Name);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.JURASSIC_BAR_Menu);
                Assert.True(GameFixture.Get<bool>(Slot(0), "InGame"));
            });
        }

        [Fact]
        public void TitleMenuSkipsDifficultyInTrialAndExitRestoresTheBaseSet()
        {
            game.Run(() =>
            {
                ToTitleMenu();
                object title = Screen(ScreenType.JURASSIC_BAR_Select);
                // In trial mode Down from New Game skips index 1 (difficulty) and lands on 2. Up
                // comes back to 0, and a further Up reaches the exit button, whose A leads to the
                // main menu.
                game.Press(Keys.Down);
                Assert.Equal(2, GameFixture.Get<int>(title, "buttonIndex"));
                game.Press(Keys.Up);
                Assert.Equal(0, GameFixture.Get<int>(title, "buttonIndex"));
                game.Press(Keys.Up);
                game.Press(Keys.A);
                game.ExpectMainMenu();
            });
        }

        [Fact]
        public void FullVersionDifficultyIsSetAtOnceAndBReturns()
        {
            // The value is read before the run so the finally block can put it back.
            int before = Difficulty;
            game.Run(() =>
            {
                try
                {
                    // With trial mode off, the title menu offers index 1, which leads to the
                    // difficulty screen.
                    Guide.SimulateTrialMode = false;
                    ToTitleMenu();
                    game.Press(Keys.Down);
                    Assert.Equal(1, GameFixture.Get<int>(Screen(ScreenType.JURASSIC_BAR_Select), "buttonIndex"));
                    game.Press(Keys.A);
                    game.WaitFor(ScreenType.JURASSIC_BAR_Difficulty);
                    // A sets the difficulty straight away to the highlighted row. Row 0 gives 0,
                    // and after three Downs row 3 gives 3.
                    game.Press(Keys.A);
                    Assert.Equal(0, Difficulty);
                    game.Press(Keys.Down);
                    game.Press(Keys.Down);
                    game.Press(Keys.Down);
                    game.Press(Keys.A);
                    Assert.Equal(3, Difficulty);
                    game.Press(Keys.B);
                    game.WaitFor(ScreenType.JURASSIC_BAR_Select);
                }
                finally
                {
                    // Trial mode and the static difficulty are restored whether or not an
                    // assertion failed, because later tests expect both.
                    Guide.SimulateTrialMode = true;
                    Difficulty = before;
                }
            });
        }

        [Fact]
        public void JoinAndPickOffersTwoDinosaursInTrialAndCountsDownToTheRound()
        {
            game.Run(() =>
            {
                ToTitleMenu();
                game.Press(Keys.A);
                game.WaitFor(ScreenType.JURASSIC_BAR_Menu);
                // A full-version round may have left the arrow on a later dinosaur.
                for (int i = 0; i < 4 && GameFixture.Get<int>(Slot(0), "SelectionIconLocationMultiplier") != 0; i++)
                    game.Press(Keys.Right);
                // In trial mode Right cycles over two dinosaurs: 0 to 1, then back to 0.
                game.Press(Keys.Right);
                Assert.Equal(1, GameFixture.Get<int>(Slot(0), "SelectionIconLocationMultiplier"));
                game.Press(Keys.Right);
                Assert.Equal(0, GameFixture.Get<int>(Slot(0), "SelectionIconLocationMultiplier"));

                // The first Enter takes pad One out of its slot, and the second Enter joins it
                // again.
                game.Press(Keys.Enter);
                Assert.False(GameFixture.Get<bool>(Slot(0), "InGame"));
                game.Press(Keys.Enter);
                Assert.True(GameFixture.Get<bool>(Slot(0), "InGame"));

                // Arrow position 1 stores SelectedDinosaur 2. B sets it back to 0 and must not
                // leave the start countdown running.
                game.Press(Keys.Right);
                game.Press(Keys.A);
                Assert.Equal(2, GameFixture.Get<int>(Slot(0), "SelectedDinosaur"));
                game.Press(Keys.B);
                Assert.Equal(0, GameFixture.Get<int>(Slot(0), "SelectedDinosaur"));
                Assert.False(GameFixture.Get<bool>(Screen(ScreenType.JURASSIC_BAR_Menu), "drawGameStartsTimer"), "the countdown goes on without a pick");
                // After picking again, the menu is still showing 2 seconds later, and the controls
                // screen appears within 3 more.
                game.Press(Keys.A);
                game.Seconds(2);
                Assert.Equal(ScreenType.JURASSIC_BAR_Menu, game.Screen);
                game.WaitFor(ScreenType.JURASSIC_BAR_Controls, 3);
                Player dino = JBGameScreen.level.players[0];
                // Arrow position 1 gives an Ankylosaurus.
                Assert.IsType<Ankylosaurus>(dino);

                // Enter right after the controls screen appears is ignored. After 1.5 seconds it
                // starts the round.
                game.Press(Keys.Enter);
                Assert.Equal(ScreenType.JURASSIC_BAR_Controls, game.Screen);
                game.Seconds(1.5f);
                game.Press(Keys.Enter);
                game.WaitFor(ScreenType.JURASSIC_BAR_Game);
            });
        }

        [Fact]
        public void BWithNoPickReturnsToTheTitleMenu()
        {
            game.Run(() =>
            {
                ToTitleMenu();
                game.Press(Keys.A);
                game.WaitFor(ScreenType.JURASSIC_BAR_Menu);
                game.Press(Keys.B);
                game.WaitFor(ScreenType.JURASSIC_BAR_Select);
            });
        }

        [Fact]
        public void RoundWalksInThenMovesAttacksScoresAndTheEndShowsTheScores()
        {
            game.Run(() =>
            {
                ToTitleMenu();
                Player dino = StartRound(0);
                Assert.IsType<Trex>(dino);
                Level level = JBGameScreen.level;
                // Cues heard while reaching the round are cleared, so the checks below see only
                // this round's cues.
                game.Heard.Clear();
                // targetPosition turns null once the dinosaur has finished walking in.
                Assert.True(game.Until(() => GameFixture.Get<object>(dino, "targetPosition") == null, 5), "never walked in");
                Assert.True(game.Until(() => GameFixture.Get<bool>(level, "showGo"), 6), "no Go");

                Vector2 at = dino.position;
                game.Hold(Keys.Left, 20);
                Assert.True(dino.position.X < at.X, "did not move");
                game.Press(Keys.A);
                Assert.Contains("DAttackTRex1", game.Sounds);
                // B is pressed only once the special meter is full and the dinosaur is idle. This
                // is the state in which the test expects B to start attackB.
                Assert.True(game.Until(() => dino.SpecialPowerUpAmount >= 1 && dino.State == PlayerState.idle, 20), "no special");
                game.Press(Keys.B);
                Assert.Equal(PlayerState.attackB, dino.State);

                int score = dino.Score;
                game.Seconds(2);
                // The idle dinosaur must score within 2 seconds unless it has already died.
                Assert.True(dino.Score > score || dino.State == PlayerState.dead, "no score");
                Assert.NotEmpty(level.cavemen);

                // Left alone, the dinosaur dies and JBendGame is set, within a limit of 120.
                Assert.True(game.Until(() => Globals.JBendGame, 120), "the dinosaur never died");
                Assert.Contains("DPainTRex", game.Heard);
                Assert.True(game.Until(() => game.Heard.Contains("GameOver"), 2), "no GameOver cue");
                // With one player there is exactly one score entry. It is named "Player 1" and
                // holds the dinosaur's final score.
                var scores = GameFixture.Get<System.Collections.Generic.List<Scores>>(level, "playerScores");
                Assert.Single(scores);
                Assert.Equal("Player 1", scores[0].Name);
                Assert.Equal(dino.Score, scores[0].Score);

                // After the scores, the game returns to the menu, and pad One is still joined.
                game.WaitFor(ScreenType.JURASSIC_BAR_Menu, 8);
                Assert.True(GameFixture.Get<bool>(Slot(0), "InGame"));
            });
        }

        /// <summary>
        /// Once the dinosaur has walked in, puts cavemen at the given distances from it toward the
        /// middle of the screen, in that order, standing still where every hit box reaches them.
        /// </summary>
        Caveman[] StandingCavemen(Player dino, params float[] distances)
        {
            // The targets are placed only after walk-in, because the dinosaur's position is still
            // moving before then.
            Assert.True(game.Until(() => GameFixture.Get<object>(dino, "targetPosition") == null, 5), "never walked in");
            Level level = JBGameScreen.level;
            // Clearing the list first leaves only the test's cavemen for the attack to find.
            level.cavemen.Clear();
            foreach (float x in distances)
            {
                // The offset points toward x 640. For a dinosaur at X 300 with distances 800, 400
                // and 0, the cavemen stand at X 1100, 700 and 300. For one at X 900 they stand at
                // 100, 500 and 900.
                Caveman caveman = new Caveman(dino.position + new Vector2(dino.position.X < 640 ? x : -x, 0), FacingDirection.Left, level, CavemanType.melee);
                // The stop state keeps them from walking off.
                GameFixture.Set(caveman, "state", CavemanState.stop);
                // A 10000-px box centred near the origin overlaps every hit box on screen, so only
                // the attack's own choice of target decides who gets hit.
                GameFixture.Set(caveman, "collisionRectangle", new Rectangle(-5000, -5000, 10000, 10000));
                level.cavemen.Add(caveman);
            }
            // The array keeps the order of the distances, so the last index is the caveman
            // standing on the dinosaur.
            return level.cavemen.ToArray();
        }

        [Fact]
        public void TheBiteEatsTheNearestOfSeveralCavemenAndScoresOnce()
        {
            game.Run(() =>
            {
                ToTitleMenu();
                Player dino = StartRound(0);
                Assert.True(game.Until(() => dino.SpecialPowerUpAmount >= 1 && dino.State == PlayerState.idle, 30), "no special");
                Caveman[] cavemen = StandingCavemen(dino, 800, 400, 0);
                int score = dino.Score;
                game.Press(Keys.B);
                // Only cavemen[2], at distance 0, may be eaten. The two farther ones stay.
                Assert.True(game.Until(() => cavemen[2].eaten, 3), "nothing eaten");
                Assert.False(cavemen[0].eaten || cavemen[1].eaten);
                Assert.Equal(1, dino.RevengeCount);
                // One kill's points, plus at most one tick of the points a second for staying
                // alive (both scale with the difficulty, here below 3).
                int kill = (Difficulty + 1) * 5;
                Assert.InRange(dino.Score - score, kill, kill + Difficulty + 1);
            });
        }

        [Fact]
        public void TheNeckSwingEndsWithNobodyHitSoTheNextSwingHitsAgain()
        {
            game.RunFullVersion(() =>
            {
                ToTitleMenu();
                // Slot 3 exists only in the full version and gives a Brachio.
                Player dino = StartRound(3);
                Assert.IsType<Brachio>(dino);
                StandingCavemen(dino, 0);
                game.Press(Keys.A);
                Assert.Equal(PlayerState.attackA, dino.State);
                Assert.True(game.Until(() => dino.State == PlayerState.idle, 3), "the swing never ended");
                // The swing's hit list must be empty once it is idle again. Otherwise the same
                // standing caveman could not be hit by the next swing.
                Assert.Empty(GameFixture.Get<System.Collections.Generic.List<Caveman>>(dino, "alreadyHitCaveman"));
            });
        }

        [Fact]
        public void PauseInARoundEndsItToTheTitleMenuOrExits()
        {
            game.Run(() =>
            {
                ToTitleMenu();
                StartRound(0);
                game.Press(Keys.Enter);
                Assert.Equal(new[] { "Resume", "Return to Main Menu", "Exit Game" }, Globals.controls.GMItems.ConvertAll(i => i.itemName));
                // Down then A picks Return to Main Menu. Inside a round this goes to the Jurassic
                // Bar title and marks the round ended.
                game.Press(Keys.Down);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.JURASSIC_BAR_Select);
                Assert.True(Globals.JBendGame);

                // StartRound works straight from the title menu reached above.
                StartRound(0);
                game.Press(Keys.Enter);
                // Up from Resume wraps to Exit Game, which goes to the main menu.
                game.Press(Keys.Up);
                game.Press(Keys.A);
                game.ExpectMainMenu();
            });
        }
    }
}
