using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using LorroLor.Managers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LorroLor.Tests
{
    /// <summary>
    /// Runs the real Game1 (one per process) on a thread of its own, stepped with RunOneFrame, and
    /// plays it with the keyboard the way a player does: ControlsManager reads the keys as pad One.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly Thread thread;
        List<Keys> keys;
        Game1 game;

        // What the program showed at its start, recorded before any test moves it on.
        public ScreenType FirstScreen { get; private set; }
        public ScreenType ScreenAfterA { get; private set; }
        public string MusicAfterA { get; private set; }

        public GameFixture()
        {
            thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            });
            thread.Start();
            Run(() =>
            {
                game = new Game1();
                game.RunOneFrame();
                keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                FirstScreen = Screen;
                Press(Keys.A);
                WaitForStill();
                ScreenAfterA = Screen;
                Cue music = Globals.audio.GetCurrentMusic();
                MusicAfterA = music != null && music.IsPlaying ? music.Name : null;
            });
        }

        /// <summary>Runs the action on the game's thread and waits for it.</summary>
        public void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                throw new Exception("On the game's thread: " + error.Message, error);
        }

        /// <summary>Runs the action as the full version: the test's own call turns trial mode off.</summary>
        public void RunFullVersion(Action action)
        {
            Run(() =>
            {
                try
                {
                    Guide.SimulateTrialMode = false;
                    action();
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            });
        }

        public Game1 Game { get { return game; } }

        /// <summary>Every cue heard since the set was last cleared.</summary>
        public readonly HashSet<string> Heard = new HashSet<string>();

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                game.RunOneFrame();
                Heard.UnionWith(Sounds);
            }
        }

        /// <summary>Steps frames until the game's clock has gone on by the given seconds.</summary>
        public void Seconds(float seconds)
        {
            float start = Globals.time.time;
            for (int i = 0; i < seconds * 180 && Globals.time.time - start < seconds; i++)
                Frames(1);
        }

        /// <summary>Presses and releases keys together, like a quick tap.</summary>
        public void Press(params Keys[] pressed)
        {
            keys.AddRange(pressed);
            Frames(2);
            foreach (Keys k in pressed)
                keys.Remove(k);
            Frames(2);
        }

        public void Hold(Keys key, int frames)
        {
            keys.Add(key);
            Frames(frames);
            keys.Remove(key);
            Frames(1);
        }

        public void KeyDown(Keys key) { keys.Add(key); }
        public void KeyUp(Keys key) { keys.Remove(key); }

        public ScreenType Screen { get { return Get<ScreenType>(Globals.screens, "currentScreen"); } }

        public bool Fading { get { return Get<object>(Globals.screens, "fadeState").ToString() != "Static"; } }

        /// <summary>Steps frames until no fade runs (at most ten seconds).</summary>
        public void WaitForStill()
        {
            Frames(2);
            for (int i = 0; i < 600 && Fading; i++)
                Frames(1);
            Frames(2);
        }

        /// <summary>Steps frames until the condition holds (at most the given seconds).</summary>
        public bool Until(Func<bool> condition, float seconds)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                if (condition())
                    return true;
                Frames(1);
            }
            return condition();
        }

        /// <summary>Steps frames until the screen is current and still.</summary>
        public void WaitFor(ScreenType screen, float seconds = 10)
        {
            Assert.True(Until(() => Screen == screen && !Fading, seconds), "expected " + screen + ", is " + Screen);
            // Input is frozen during a fade with the keys as they were; a player's next press
            // comes after the first frames that read the keys again.
            Frames(2);
        }

        /// <summary>The names of the sounds the audio manager is playing, music included.</summary>
        public List<string> Sounds
        {
            get
            {
                List<string> names = new List<string>();
                foreach (Cue cue in Get<List<Cue>>(Globals.audio, "cueList"))
                    names.Add(cue.Name);
                if (Globals.audio.GetCurrentMusic() != null)
                    names.Add(Globals.audio.GetCurrentMusic().Name);
                return names;
            }
        }

        /// <summary>True when the active XACT set has the cue (the sound bank in use).</summary>
        public bool BankHas(string cue)
        {
            SoundBank bank = Get<SoundBank>(Globals.audio, "soundBank");
            try { bank.GetCue(cue); return true; }
            catch (ArgumentException) { return false; }
        }

        /// <summary>On the main menu, moves down to the game (0 Bop! ... 4 Triangle Man).</summary>
        public void SelectGame(int index)
        {
            object menu = Globals.screens.GetScreen(ScreenType.Menu);
            for (int i = 0; i < 5 && Get<int>(menu, "selectedGame") != index; i++)
                Press(Keys.Down);
        }

        /// <summary>On the main menu, chooses the game and presses A.</summary>
        public void EnterGame(int index, ScreenType first)
        {
            SelectGame(index);
            Press(Keys.A);
            WaitFor(first);
        }

        /// <summary>A game was left: the main menu shows at 1280x720 with the base sound set.</summary>
        public void ExpectMainMenu()
        {
            WaitFor(ScreenType.Menu);
            Assert.Equal(1280, Globals.SCREEN_WIDTH);
            Assert.True(BankHas("credits"));
        }

        /// <summary>Closes the pause menu if it is open and walks back to the main menu.</summary>
        public void BackToMainMenu()
        {
            KeysUp();
            if (Screen == ScreenType.Menu && !Fading && !Globals.pauseMenuActive)
                return;
            if (Get<bool>(Globals.controls, "paused"))
                Globals.controls.TogglePause();
            WaitForStill();
            if (Screen != ScreenType.Menu && Screen != ScreenType.Logo && Screen != ScreenType.Credits)
            {
                // The pause menu's "Exit Game" of the game in front, as a player would leave it.
                Globals.screens.GetScreen(Screen).HandlePauseMenuItem("Exit Game");
                Until(() => Screen == ScreenType.Menu, 3);
            }
            if (Screen != ScreenType.Menu && !Fading)
                Globals.screens.TransitionScreen(ScreenType.Menu, TransitionType.Fade, Color.Black);
            WaitFor(ScreenType.Menu);
        }

        public void KeysUp()
        {
            keys.Clear();
            Frames(1);
        }

        public static T Get<T>(object owner, string field)
        {
            Type type = owner as Type ?? owner.GetType();
            object target = owner is Type ? null : owner;
            for (; type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (info != null)
                    return (T)info.GetValue(target);
                PropertyInfo property = type.GetProperty(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (property != null)
                    return (T)property.GetValue(target);
            }
            throw new MissingMemberException(owner.ToString(), field);
        }

        public static void Set(object owner, string field, object value)
        {
            Type type = owner as Type ?? owner.GetType();
            object target = owner is Type ? null : owner;
            for (; type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return;
                }
            }
            throw new MissingMemberException(owner.ToString(), field);
        }

        public void Dispose()
        {
            work.Add(() =>
            {
                try { game.Dispose(); }
                catch (Exception) { }
            });
            work.CompleteAdding();
            thread.Join();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
