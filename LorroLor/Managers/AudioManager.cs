#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace LorroLor.Managers
{
    /// <summary>
    /// Audio manager for one game in LorroLor.
    /// Manages every aspect of playing audio in a game.
    /// Handles playing the background music for a game and playing sound effects.
    /// </summary>
    public class AudioManager : Microsoft.Xna.Framework.GameComponent
    {
        private AudioEngine engine;
        private WaveBank waveBank;
        private SoundBank soundBank;

        private Cue currentMusic;
        private float musicVolume = 1f;

        /// <summary>
        /// Sound effect cues whose volume Update keeps in step; music is tracked apart in
        /// currentMusic.
        /// </summary>
        private List<Cue> cueList;
        private float soundVolume = 1f;

        float timeOfLastUpdate = 0f;
        float updateDelay = 0.05f;

        /// <summary>
        /// Initialize an audio manage for a new game.
        /// </summary>
        /// <param name="game"></param>
        public AudioManager(Game game)
            : base(game)
        {
            cueList = new List<Cue>();
        }

        /// <summary>
        /// Returns the music current playing in the game.
        /// Returns null if no music is playing.
        /// </summary>
        /// <returns></returns>
        public Cue GetCurrentMusic()
        {
            return currentMusic;
        }

        /// <summary>
        /// Initialize the content within AudioManage from XACT project.
        /// Load content from each file.
        /// </summary>
        /// <param name="eng">Name of engine file.</param>
        /// <param name="wave">Name of wave bank file.</param>
        /// <param name="sound">Name of sound bank file.</param>
        public void InitializeAudio(string eng, string wave, string sound)
        {
            engine = new AudioEngine("Content/Audio/" + eng + ".xgs");
            waveBank = new WaveBank(engine, "Content/Audio/" + wave + ".xwb");
            soundBank = new SoundBank(engine, "Content/Audio/" + sound + ".xsb");

            // Cues from the old banks are stopped and forgotten when the banks are replaced.
            cueList.ForEach(cue => cue.Stop(AudioStopOptions.AsAuthored));
            cueList.Clear();
        }

        public void SetUpdateDelay(float delay)
        {
            if (delay < 0)
            {
                // Negative delays are rejected; in safe mode they are ignored quietly and the old
                // delay stays.
                if (!Globals.safeMode)
                    throw new ArgumentException("Delay must be greater than 0");
            }
            else
            {
                updateDelay = delay;
            }
        }

        /// <summary>
        /// Changes the current background music to music cue based off of given string.
        /// </summary>
        /// <param name="cueName">Name of the new cue to play.</param>
        public void PlayMusic(string cueName)
        {
            if (currentMusic != null)
                currentMusic.Stop(AudioStopOptions.AsAuthored);

            // Cue lookup or play failures leave no music tracked but the old music already
            // stopped.
            try
            {
                Cue cue = soundBank.GetCue(cueName);
                cue.Play();
                currentMusic = cue;
            }
            catch
            {
                currentMusic = null;
            }
        }

        /// <summary>
        /// Plays a sound effect cue based off of given string.
        /// </summary>
        /// <param name="cueName">Name of the new cue to play.</param>
        /// <returns>The Cue created to play this sound, this cue can be stopped.</returns>
        public Cue PlaySound(string cueName)
        {
            try
            {
                Cue cue = soundBank.GetCue(cueName);
                cue.SetVariable("Volume", soundVolume);
                cue.Play();
                cueList.Add(cue);
                return cue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Stops a given cue if one is playing.
        /// To be used once the loop or whatever should end.
        /// </summary>
        /// <param name="cue"></param>
        public void StopSound(Cue cue)
        {
            // Throws on a null cue, unlike StopSoundImmediately.
            if (cue.IsPlaying)
                StopCue(cue, AudioStopOptions.AsAuthored);
        }

        /// <summary>
        /// Stops a given cue if one is playing.
        /// To be used when the sound is needed to be immediately stopped.
        /// </summary>
        /// <param name="cue"></param>
        public void StopSoundImmediately(Cue cue)
        {
            StopCue(cue, AudioStopOptions.Immediate);
        }

        private void StopCue(Cue cue, AudioStopOptions options)
        {
            if (cue == null)
                return;

            cue.Stop(options);
            cueList.Remove(cue);
        }

        public override void Update(GameTime gameTime)
        {
            // Volume pushes and list pruning run at most once per updateDelay, 0.05 s by default.
            if (Globals.time.time - timeOfLastUpdate < updateDelay)
                return;
          
            timeOfLastUpdate = Globals.time.time;

            cueList.ForEach(cue => cue.SetVariable("Volume", soundVolume));

            if (currentMusic != null)
                currentMusic.SetVariable("Volume", musicVolume);

            // Finished cues are dropped, so the list holds only sounds still playing.
            cueList = cueList.Where(cue => cue.IsPlaying).ToList();

            base.Update(gameTime);
        }

        /// <summary>
        /// Stops the current music as authored and resets the music Cue to null.
        /// </summary>
        public void StopMusic()
        {
            StopCue(currentMusic, AudioStopOptions.AsAuthored);
            currentMusic = null;
        }

        /// <summary>
        /// Removes a cue from volume syncing and clearAllCues; the caller then owns stopping it.
        /// </summary>
        public void DisableAutoControl(Cue cue)
        {
            cueList.Remove(cue);
        }

        internal void PauseMusic()
        {
            if (currentMusic != null)
                currentMusic.Pause();
        }

        internal void UnpauseMusic()
        {
            if (currentMusic != null)
                currentMusic.Resume();
        }

        public void clearAllCues()
        {
            foreach (var c in cueList)
                c.Stop(AudioStopOptions.Immediate);
            
            cueList.Clear();
        }
    }
}
