/*
 * Drives the High Hopes screens with simulated keys and checks their state by reading private
 * members by name through GameFixture. The constructor sends the game back to the main menu before
 * each test, so every test begins there. StartRoundFromTitle walks the title, the controls and
 * player registration into a round. StartRound reaches the title first, runs that walk, then holds
 * A until slot 0's player turns active, which marks the end of the intro. Shoe throwing is tried
 * in both trial mode and the full version, because the two behave differently.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorroLor.Tests
{
    /// <summary>
    /// xunit runs the tests of one collection one at a time, so these tests never drive the game
    /// while another "Game" test is driving it.
    /// </summary>
    [Collection("Game")]
    public class HighHopesTests
    {
        readonly GameFixture game;

        public HighHopesTests(GameFixture game)
        {
            this.game = game;
            // This runs before every test, so a test that stops partway leaves nothing behind for
            // the next one.
            game.Run(game.BackToMainMenu);
        }

        /// <summary>
        /// This is the High Hopes game screen object. The tests below read its fields by name.
        /// </summary>
        object Round { get { return Globals.screens.GetScreen(ScreenType.HIGH_HOPES_Game); } }

        /// <summary>
        /// Slot 0 holds pad One's player. In the tests, slot 1 holds the computer player.
        /// </summary>
        object[] Players { get { return GameFixture.Get<object[]>(Round, "players"); } }

        /// <summary>
        /// This reads the player's Position member. The slap test moves a player by writing the
        /// separate "position" field.
        /// </summary>
        static Vector2 At(object player) { return GameFixture.Get<Vector2>(player, "Position"); }

        /// <summary>From the main menu to a round with pad One in slot 0, past the intro.</summary>
        void StartRound()
        {
            game.EnterGame(1, ScreenType.HIGH_HOPES_Menu);
            StartRoundFromTitle();
            game.KeyDown(Keys.A);
            // A stays held through the intro frames until slot 0's player is active, with a limit
            // of 5.
            Assert.True(game.Until(() => GameFixture.Get<bool>(Players[0], "active"), 5), "the intro did not end");
            // A is released and two frames are run, so the test's next Press(Keys.A) starts from a
            // released key.
            game.KeyUp(Keys.A);
            game.Frames(2);
        }

        [Fact]
        public void TitlePlaysItsMusicAndSpaceReturnsToTheMainMenu()
        {
            game.Run(() =>
            {
                game.EnterGame(1, ScreenType.HIGH_HOPES_Menu);
                Assert.Equal("music", Globals.audio.GetCurrentMusic().Name);
                Assert.True(game.BankHas("rain"));
                game.Press(Keys.Space);
                game.ExpectMainMenu();
            });
        }

        [Fact]
        public void InstructionsThenWhosPlayingJoinsLeavesAndStartsARound()
        {
            game.Run(() =>
            {
                game.EnterGame(1, ScreenType.HIGH_HOPES_Menu);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.HIGH_HOPES_Controls);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.HIGH_HOPES_Register);
                // Trial mode is the state these tests run in by default. The shoe tests depend on
                // this.
                Assert.True(Globals.TrialMode);

                // Enter with nobody joined leaves the registration screen where it is.
                game.Press(Keys.Enter);
                Assert.Equal(ScreenType.HIGH_HOPES_Register, game.Screen);
                // A joins only pad One, in slot 0. Slot 1 stays empty.
                game.Press(Keys.A);
                Assert.True(Globals.HH_playerIsPlaying[0]);
                Assert.False(Globals.HH_playerIsPlaying[1]);
                // The first B only takes pad One out of its slot. The test checks that no fade to
                // another screen has started.
                game.Press(Keys.B);
                Assert.False(Globals.HH_playerIsPlaying[0]);
                Assert.False(game.Fading, "leaving the slot left the screen too");
                // A second B, with no slot joined, goes back to the title.
                game.Press(Keys.B);
                game.WaitFor(ScreenType.HIGH_HOPES_Menu);

                game.Press(Keys.A);
                game.WaitFor(ScreenType.HIGH_HOPES_Controls);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.HIGH_HOPES_Register);
                // Space on the registration screen also goes back to the title, and a round can
                // still be started from there.
                game.Press(Keys.Space);
                game.WaitFor(ScreenType.HIGH_HOPES_Menu);
                StartRoundFromTitle();
            });
        }

        [Fact]
        public void RoundWalksJumpsSlapsWithRainAndAComputerClimber()
        {
            game.Run(() =>
            {
                StartRound();
                object me = Players[0], other = Players[1];
                Assert.False(GameFixture.Get<bool>(other, "isHuman"));
                // The rain cue is held in a field of the round and must be playing once the intro
                // ends.
                Microsoft.Xna.Framework.Audio.Cue rain = GameFixture.Get<Microsoft.Xna.Framework.Audio.Cue>(Round, "rain");
                Assert.True(rain.Name == "rain" && rain.IsPlaying, "rain");

                game.Hold(Keys.Left, 10);
                Assert.Equal("Left", GameFixture.Get<object>(me, "direction").ToString());
                game.Hold(Keys.Right, 10);
                Assert.Equal("Right", GameFixture.Get<object>(me, "direction").ToString());
                // The jump check below waits until the player is on the ground and not stunned.
                Assert.True(game.Until(() => !GameFixture.Get<bool>(me, "inAir") && !GameFixture.Get<bool>(me, "stunned"), 10), "never on ground");
                game.Press(Keys.A);
                Assert.Contains("jump", game.Sounds);

                // X slaps a player standing within 64 px on the side the slapper faces.
                game.Hold(Keys.Right, 1);
                // The test waits until the slapper has recovered and the computer player is not
                // Dead, so the slap has a live target.
                Assert.True(game.Until(() => !GameFixture.Get<bool>(me, "stunned") && GameFixture.Get<object>(other, "state").ToString() != "Dead", 10));
                // The target is placed 40 px to the right, inside the 64 px reach and on the side
                // the last Right hold faced.
                GameFixture.Set(other, "position", At(me) + new Vector2(40, 0));
                // X is held for exactly one frame.
                game.KeyDown(Keys.X);
                game.Frames(1);
                game.KeyUp(Keys.X);
                Assert.True(GameFixture.Get<bool>(other, "stunned"), "not slapped");
                Assert.Contains("faceSlap", game.Sounds);

                // In trial mode B throws nothing, so the count stays at 3. Compare
                // FullVersionThrowsShoes, where it drops to 2.
                Assert.Equal(3, GameFixture.Get<int>(me, "Shoes"));
                game.Press(Keys.B);
                Assert.Equal(3, GameFixture.Get<int>(me, "Shoes"));
                // Thunder turns up during the round within a limit of 10.
                Assert.True(game.Until(() => game.Sounds.Contains("thunder"), 10), "no thunder");
            });
        }

        [Fact]
        public void FullVersionThrowsShoes()
        {
            // These are the same steps as the trial test, but in the full version, where B throws
            // a shoe: 3 becomes 2.
            game.RunFullVersion(() =>
            {
                StartRound();
                game.Press(Keys.B);
                Assert.Equal(2, GameFixture.Get<int>(Players[0], "Shoes"));
                Assert.Contains("throw", game.Sounds);
            });
        }

        [Fact]
        public void FallingBehindCostsLivesAndTheEndLeadsToAnotherRoundOrTheMainMenu()
        {
            game.Run(() =>
            {
                StartRound();
                object me = Players[0];
                // Tab runs the round fast; the idle player is left behind the scroll.
                game.KeyDown(Keys.Tab);
                // Tab stays held for both waits, so the round keeps running fast until it ends.
                Assert.True(game.Until(() => GameFixture.Get<int>(me, "Lives") < 3, 30), "no life lost");
                Assert.True(game.Until(() => GameFixture.Get<float>(Round, "endGameTime") > 3, 60), "no ending");
                game.KeyUp(Keys.Tab);
                game.Frames(2);
                bool lost = GameFixture.Get<bool>(Round, "lose");
                // A round ends in one of two ways: the player loses, or the scroll has passed 0.9.
                Assert.True(lost || GameFixture.Get<float>(Round, "scrollAmt") > 0.9f);

                // After the end, A goes to registration, A joins pad One again, and Enter starts a
                // fresh round with Lives back at 3.
                game.Press(Keys.A);
                game.WaitFor(ScreenType.HIGH_HOPES_Register);
                game.Press(Keys.A);
                game.Press(Keys.Enter);
                game.WaitFor(ScreenType.HIGH_HOPES_Game);
                Assert.Equal(3, GameFixture.Get<int>(Players[0], "Lives"));
                game.KeyDown(Keys.Tab);
                Assert.True(game.Until(() => GameFixture.Get<float>(Round, "endGameTime") > 3, 90), "no second ending");
                game.KeyUp(Keys.Tab);
                game.Frames(2);
                // After the second ending, Space leaves for the main menu instead of another
                // round.
                game.Press(Keys.Space);
                game.ExpectMainMenu();
            });
        }

        [Fact]
        public void PauseInARoundReturnsToTheTitleOrExits()
        {
            game.Run(() =>
            {
                StartRound();
                // The cue is kept here so that, after the round is left, the test can check it
                // stopped.
                var rain = GameFixture.Get<Microsoft.Xna.Framework.Audio.Cue>(Round, "rain");
                game.Press(Keys.Enter);
                Assert.True(Globals.pauseMenuActive);
                // Down then A picks the second pause item, Return to Main Menu. Inside a round
                // this goes back to the High Hopes title and stops the rain.
                game.Press(Keys.Down);
                game.Press(Keys.A);
                game.WaitFor(ScreenType.HIGH_HOPES_Menu);
                Assert.False(rain.IsPlaying);

                StartRoundFromTitle();
                game.Press(Keys.Enter);
                // Up from the first item wraps to the last one, Exit Game, which ends at the main
                // menu.
                game.Press(Keys.Up);
                game.Press(Keys.A);
                game.ExpectMainMenu();
            });
        }

        /// <summary>
        /// From the title: A opens the controls, A again opens registration, A joins pad One, and
        /// Enter starts the round.
        /// </summary>
        void StartRoundFromTitle()
        {
            game.Press(Keys.A);
            game.WaitFor(ScreenType.HIGH_HOPES_Controls);
            game.Press(Keys.A);
            game.WaitFor(ScreenType.HIGH_HOPES_Register);
            game.Press(Keys.A);
            game.Press(Keys.Enter);
            game.WaitFor(ScreenType.HIGH_HOPES_Game);
        }
    }
}
