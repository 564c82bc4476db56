/*
 * Checks framework parts the games share, through the fixture's simulated input and the Globals
 * managers. These cover the start screens, each XACT engine, wave bank and sound bank set,
 * main-menu wrapping, credits, the quit prompt, trial mode, the pause menu, timers, held-input
 * timing and the fullscreen toggle. Tests that swap shared state put it back in a finally block or
 * by a direct write, because the same game goes on into later tests. That shared state is the
 * audio set, trial mode, and the platform's exiting flag.
 */
using System.Collections.Generic;
using LorroLor.Managers;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorroLor.Tests
{
    /// <summary>The start, the XACT sets and the jobs every game stands on.</summary>
    [Collection("Game")]
    public class SharedJobsTests
    {
        readonly GameFixture game;

        public SharedJobsTests(GameFixture game)
        {
            this.game = game;
            game.Run(game.BackToMainMenu);
        }

        [Fact]
        public void StartShowsTheLogoThenAOpensTheMainMenuWithItsMusic()
        {
            // This test drives nothing. It only compares values the fixture exposes about the
            // start.
            Assert.Equal(ScreenType.Logo, game.FirstScreen);
            Assert.Equal(ScreenType.Menu, game.ScreenAfterA);
            Assert.Equal("music", game.MusicAfterA);
        }

        /// <summary>
        /// Each row gives the engine, wave bank and sound bank names, followed by the cues. The
        /// first cue must also play as music and still be playing half a second later.
        /// </summary>
        [Theory]
        [InlineData("Sound", "Wave Bank", "Sound Bank", "music", "select", "credits")]
        [InlineData("Bop", "Bop", "Bop", "music", "bopmusic2", "start", "select", "win", "bop", "jelly", "maskmagic", "stomp", "invisible", "fabricamagic", "teleport")]
        [InlineData("HighHopes", "HighHopes", "HighHopes", "music", "rain", "thunder", "faceSlap", "thump", "throw", "jump", "aah")]
        [InlineData("JurassicBar", "JurassicBar", "JurassicBar", "Intro", "Battle", "GameOver", "DPainTRex", "DAttackTRex1", "DAttackTRex2", "DDeathTRex", "DPainRaptor", "DAttackRaptor1", "DAttackRaptor2", "DDeathRaptor", "DPainBrachiosaurus", "DAttackBrachiosaurus1", "DAttackBrachiosaurus2", "DDeathBrachiosaurus", "DPainAnkylosaurus", "DAttackAnkylosaurus1", "DAttackAnkylosaurus2", "DDeathAnkylosaurus")]
        [InlineData("TriangleMan", "TriangleMan", "TriangleMan", "Music", "jump", "coin", "switch", "win", "death")]
        [InlineData("CaveIn", "CaveIn", "CaveIn", "music", "menu1", "menu2", "crack", "crash", "sand", "poot", "fall", "squish", "jump", "land", "spikes", "victory", "aura")]
        public void EveryXactSetPlaysItsCues(string engine, string waves, string sounds, params string[] cues)
        {
            game.Run(() =>
            {
                AudioManager audio = Globals.audio;
                try
                {
                    // The audio manager is switched to this row's set before any cue is played.
                    audio.InitializeAudio(engine, waves, sounds);
                    foreach (string name in cues)
                    {
                        Cue cue = audio.PlaySound(name);
                        Assert.True(cue != null && cue.IsPlaying, name);
                        // Each cue is stopped at once, so the next check sees only its own cue.
                        audio.StopSoundImmediately(cue);
                    }
                    audio.PlayMusic(cues[0]);
                    Assert.Equal(cues[0], audio.GetCurrentMusic().Name);
                    Assert.True(audio.GetCurrentMusic().IsPlaying);
                    game.Seconds(0.5f);
                    Assert.True(audio.GetCurrentMusic().IsPlaying);
                    // An unknown cue name returns null rather than throwing.
                    Assert.Null(audio.PlaySound("no such cue"));
                }
                finally
                {
                    audio.StopMusic();
                    // The main-menu set and its "music" are put back, because other tests assert
                    // that music.
                    audio.InitializeAudio("Sound", "Wave Bank", "Sound Bank");
                    audio.PlayMusic("music");
                }
            });
        }

        [Fact]
        public void MainMenuUpAndDownWrapOverTheFiveGamesWithTheSelectCue()
        {
            game.Run(() =>
            {
                object menu = Globals.screens.GetScreen(ScreenType.Menu);
                game.SelectGame(0);
                // There are five games, 0..4. Up from 0 wraps to 4. Down twice goes from 4 to 0 to
                // 1, and Up returns to 0.
                game.Press(Keys.Up);
                Assert.Equal(4, GameFixture.Get<int>(menu, "selectedGame"));
                Assert.Contains("select", game.Sounds);
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                Assert.Equal(1, GameFixture.Get<int>(menu, "selectedGame"));
                game.Press(Keys.Up);
                Assert.Equal(0, GameFixture.Get<int>(menu, "selectedGame"));
                Assert.Equal(ScreenType.Menu, game.Screen);
            });
        }

        [Fact]
        public void CreditsScrollFasterWithAAndSpaceReturns()
        {
            game.Run(() =>
            {
                game.Press(Keys.Y);
                game.WaitFor(ScreenType.Credits);
                Assert.Equal("credits", Globals.audio.GetCurrentMusic().Name);
                object credits = Globals.screens.GetScreen(ScreenType.Credits);

                float before = GameFixture.Get<float>(credits, "scroll");
                game.Frames(30);
                // Scrolling over 30 idle frames is compared with scrolling over 30 frames holding
                // A. The idle scroll must exceed 0.3, and the held one must be more than five
                // times that. The message shows both values.
                float slow = GameFixture.Get<float>(credits, "scroll") - before;
                before = GameFixture.Get<float>(credits, "scroll");
                game.Hold(Keys.A, 30);
                float fast = GameFixture.Get<float>(credits, "scroll") - before;
                Assert.True(slow > 0.3f && fast > 5 * slow, slow + " then " + fast);

                game.Press(Keys.Space);
                game.WaitFor(ScreenType.Menu);
                Assert.Equal("music", Globals.audio.GetCurrentMusic().Name);
            });
        }

        [Fact]
        public void QuitPromptClosesWithBAndReturnToDashboardEndsTheProgram()
        {
            game.Run(() =>
            {
                // On the main menu, Space opens the quit prompt and B closes it.
                game.Press(Keys.Space);
                Assert.True(Globals.pauseMenuActive);
                Assert.Equal("Return to dashboard?", Globals.controls.curMenuItemSet);
                game.Press(Keys.B);
                Assert.False(Globals.pauseMenuActive);

                object platform = GameFixture.Get<object>(game.Game, "Platform");
                game.Press(Keys.Space);
                // A on the first prompt item closes the prompt without exiting. Down then A sets
                // the platform's exit flag to 1.
                game.Press(Keys.A);
                Assert.False(Globals.pauseMenuActive);
                Assert.Equal(0, GameFixture.Get<int>(platform, "_isExiting"));

                game.Press(Keys.Space);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(1, GameFixture.Get<int>(platform, "_isExiting"));
                // The run loop would end here; this shared game goes on for the other tests.
                GameFixture.Set(platform, "_isExiting", 0);
            });
        }

        [Fact]
        public void TrialShowsTheBadgeAndXOpensNothingTheFullVersionHidesIt()
        {
            game.Run(() =>
            {
                // Trial mode is the default here, and in trial mode X on the menu opens neither a
                // screen nor a menu.
                Assert.True(Globals.TrialMode);
                game.Press(Keys.X);
                Assert.Equal(ScreenType.Menu, game.Screen);
                Assert.False(Globals.pauseMenuActive);
                try
                {
                    Guide.SimulateTrialMode = false;
                    // Globals.TrialMode takes on the Guide setting after one frame has run.
                    game.Frames(1);
                    Assert.False(Globals.TrialMode);
                }
                finally
                {
                    // Trial mode is restored and a frame is run, so Globals.TrialMode is back on
                    // before the next test.
                    Guide.SimulateTrialMode = true;
                    game.Frames(1);
                }
                Assert.True(Globals.TrialMode);
            });
        }

        [Fact]
        public void PauseMenuStopsTimeAndMusicMovesWithWrapAndClosesWithB()
        {
            game.Run(() =>
            {
                game.EnterGame(1, ScreenType.HIGH_HOPES_Menu);
                Cue music = Globals.audio.GetCurrentMusic();

                game.Press(Keys.Enter);
                Assert.True(Globals.pauseMenuActive);
                // While paused, elapsed time reads 0 and the music is paused rather than stopped.
                Assert.Equal(0f, Globals.time.elapsed);
                Assert.True(music.IsPaused);
                List<string> items = Globals.controls.GMItems.ConvertAll(item => item.itemName);
                Assert.Equal(new[] { "Resume", "Return to Main Menu", "Exit Game" }, items);
                // Up from item 0 wraps to 2, and Down from 2 wraps back to 0.
                game.Press(Keys.Up);
                Assert.Equal(2, Globals.controls.selectedPMItem);
                game.Press(Keys.Down);
                Assert.Equal(0, Globals.controls.selectedPMItem);
                game.Press(Keys.Down);
                Assert.Equal(1, Globals.controls.selectedPMItem);

                game.Press(Keys.B);
                Assert.False(Globals.pauseMenuActive);
                Assert.True(music.IsPlaying);
                // After B, time runs again and the same cue resumes.
                Assert.True(Globals.time.elapsed > 0);

                game.Press(Keys.Enter);
                // From Resume, two Downs reach Exit Game, which closes the menu and leaves for the
                // main menu.
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.False(Globals.pauseMenuActive);
                game.WaitFor(ScreenType.Menu);
            });
        }

        [Fact]
        public void AFadeStartedWithThePauseMenuStillFinishes()
        {
            game.Run(() =>
            {
                game.EnterGame(1, ScreenType.HIGH_HOPES_Menu);
                // A and Enter arrive in the same frame. A starts the fade to the controls screen
                // while Enter opens the pause menu, and the fade must still finish within 3.
                game.Press(Keys.A, Keys.Enter);
                Assert.True(Globals.pauseMenuActive);
                Assert.True(game.Until(() => game.Screen == ScreenType.HIGH_HOPES_Controls && !game.Fading, 3));
                game.Press(Keys.B);
                Assert.False(Globals.pauseMenuActive);
            });
        }

        [Fact]
        public void ATimerMayClearTheTimersFromItsCallback()
        {
            game.Run(() =>
            {
                bool later = false;
                // The timer at 0 clears every timer from inside its own callback. The 0.5 second
                // timer must therefore never fire, even after a full second.
                Globals.time.SetTimer(0, information => Globals.time.clearCurrentTimers(), null);
                Globals.time.SetTimer(0.5f, information => later = true, null);
                game.Seconds(1);
                Assert.False(later);
            });
        }

        [Fact]
        public void HeldKeysAndButtonsCountTheirTimeAndNobodysPressMatchesNoSlot()
        {
            game.Run(() =>
            {
                game.KeyDown(Keys.Left);
                game.Seconds(0.5f);
                // The Left key also counts as pad 0's left thumbstick. The 0.4..0.6 window allows
                // for frame rounding of the half second.
                Assert.InRange(Globals.controls.GetKeyHeldTime(Keys.Left), 0.4f, 0.6f);
                Assert.InRange(Globals.controls.GetButtonHeldTime(0, Buttons.LeftThumbstickLeft), 0.4f, 0.6f);
                game.KeyUp(Keys.Left);
                game.Frames(1);
                // Both held times drop to 0 one frame after release.
                Assert.Equal(0f, Globals.controls.GetKeyHeldTime(Keys.Left));
                Assert.Equal(0f, Globals.controls.GetButtonHeldTime(0, Buttons.LeftThumbstickLeft));

                // With nobody pressing Start, no slot is returned, and ActivePlayerSet gives false
                // for that null.
                Assert.Null(Globals.controls.GetWhoJustPressed(Buttons.Start));
                Assert.False(Globals.controls.ActivePlayerSet(Globals.controls.GetWhoJustPressed(Buttons.Start)));
            });
        }

        [Fact]
        public void AltEnterTogglesFullscreenAndTheSceneKeepsDrawing()
        {
            game.Run(() =>
            {
                // With Alt held, each Enter toggles fullscreen: the first press turns it on and
                // the second turns it off. The screen stays the main menu throughout.
                game.KeyDown(Keys.LeftAlt);
                game.Press(Keys.Enter);
                Assert.True(Globals.fullscreen);
                Assert.True(Globals.graphics.IsFullScreen);
                game.Press(Keys.Enter);
                game.KeyUp(Keys.LeftAlt);
                game.Frames(2);
                Assert.False(Globals.fullscreen);
                Assert.False(Globals.graphics.IsFullScreen);
                Assert.Equal(ScreenType.Menu, game.Screen);
            });
        }
    }
}
