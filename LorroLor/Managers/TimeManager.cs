/*
 * Keeps a scaled game clock, a frames-per-second count and a list of one-shot timed callbacks.
 * Each Update scales the frame's real elapsed time by timeScale, adds it to the clock and counts
 * every timer down by it. Because pausing zeroes timeScale, it freezes both the clock and the
 * timers. Frames are counted in Draw and turned into fps once per unscaled second in Update.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LorroLor.Managers;
using LorroLor;

namespace LorroLor.Managers
{
    public class TimeManager : DrawableGameComponent
    {
        private double time_d;
        private double elapsed_d;
        private double fpsDelta;

        private int frameCount;
        private int fpsCount;

        private bool _isSlow;

        public float time { get { return (float)time_d; } }
        public float elapsed { get { return (float)elapsed_d; } }
        public int fps { get { return fpsCount; } }
        public bool isSlow { get { return _isSlow; } }

        /// <summary>
        /// A value set here while paused is overwritten when paused is cleared, because unpausing
        /// restores the scale saved at pause time.
        /// </summary>
        public float timeScale = 1;
        private struct Timer
        {
            public double timeLeft;
            public TimedEventHandler eventHandler;
            public Object information;
        }

        private List<Timer> timers;

        public bool drawFPS;

        public TimeManager(Game game) : base(game)
        {
            // A high draw order puts the optional FPS text after components with lower orders, so
            // it lands on top.
            DrawOrder = 1000;
            timers = new List<Timer>();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public void SetTimer(float seconds, TimedEventHandler eventHandler, Object argument)
        {
            // A zero-second timer is allowed and fires on the next Update.
            if (seconds < 0)
                throw new ArgumentOutOfRangeException("Seconds cannot be negative.");

            Timer timer = new Timer();
            timer.timeLeft = seconds;
            timer.eventHandler = eventHandler;
            timer.information = argument;
            timers.Add(timer);
        }

        public void SetTimerAbsolute(float t, TimedEventHandler eventHandler, Object argument)
        {
            if (t < time)
                throw new ArgumentOutOfRangeException("Time already passed.");

            // Converts an absolute clock reading to a delay; for example, t = 12 at time 10 gives
            // a 2-second timer.
            SetTimer(t - time, eventHandler, argument);
        }

        private float oldTimeScale;
        private bool _paused;

        public bool paused
        {
            get { return _paused; }
            set
            {
                // Guarding on a change keeps a second pause from saving the already-zero scale as
                // the one to restore.
                if (value != _paused)
                {
                    _paused = value;

                    if (value)
                    {
                        oldTimeScale = timeScale;
                        timeScale = 0f;
                    }
                    else
                    {
                        timeScale = oldTimeScale;
                    }
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            elapsed_d = gameTime.ElapsedGameTime.TotalSeconds * timeScale;
            time_d += elapsed_d;

            // FPS uses unscaled time, so it keeps counting while paused.
            fpsDelta += gameTime.ElapsedGameTime.TotalMilliseconds;
            _isSlow = gameTime.IsRunningSlowly;

            // A loop rather than an if handles a frame longer than a second; for example, an
            // fpsDelta of 2500 stores the frame count, then 0, and leaves 500.
            while (fpsDelta >= 1000)
            {
                fpsCount = frameCount;
                frameCount = 0;
                fpsDelta -= 1000;
            }

            for (int i = 0; i < timers.Count; )
            {
                Timer timer = timers[i];
                timer.timeLeft -= elapsed_d;
                // Timer is a struct, so the decremented copy must be written back or the countdown
                // would be lost.
                timers[i] = timer;

                if (timer.timeLeft <= 0)
                {
                    // The timer is removed before its callback runs; if the callback adds timers
                    // they go to the end and may fire this same update, and if it clears the list
                    // this loop simply ends.
                    timers.RemoveAt(i);

                    timer.eventHandler(timer.information);
                }
                else
                    ++i; //Only advance i if we didn't remove anything

                
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Counting here rather than in Update measures frames actually drawn.
            ++frameCount;

            if (drawFPS)
            {
                Globals.spriteBatch.Begin();

                String text = fps + " FPS";
                Vector2 size = Globals.debugFont.MeasureString(text);

                Globals.spriteBatch.DrawString(
                    Globals.debugFont,
                    text,
                    new Vector2(Globals.graphics.GraphicsDevice.Viewport.Width - size.X - 10,
                                Globals.graphics.GraphicsDevice.Viewport.Height - size.Y - 10),
                    Color.White
                    );

                Globals.spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        public void clearCurrentTimers()
        {
            timers.Clear();
        }
    }
}
