#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace Incursion
{
    /// <summary>
    /// This is a class to manage sound effects and music
    /// </summary>
    public class Sound : Microsoft.Xna.Framework.GameComponent, ISound
    {
        AudioEngine audioEngine;
        WaveBank waveBank;
        WaveBank backgroundMusic;
        SoundBank soundBank;
        Dictionary<string, Cue> lastCues = new Dictionary<string, Cue>();

        ILevelManager levelManager;

        /// <summary>
        /// This constructor creates the audio engine, wave bank, and sound bank
        /// </summary>
        public Sound(bool status)
            : base(Game1.game)
        {
            // The three files are loaded by path relative to the working directory. The sound bank
            // plays its cues through the wave bank, and both are tied to this engine.
            audioEngine = new AudioEngine(@"Content\sound_lib.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Wave_Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Sound_Bank.xsb");

            // Registers itself as a component so Update runs each frame, and as the ISound service
            // that other components look up.
            Game1.game.Components.Add(this);
            Game1.game.Services.AddService(typeof(ISound), this);
            Game1.game.Exiting += WindowsGame_Exiting;
            this.Enabled = status;
        }

        public override void Initialize()
        {
            // Fetched here rather than in the constructor, because the level manager service may
            // not be registered yet when this object is built.
            levelManager = (ILevelManager)Game.Services.GetService(typeof(ILevelManager));

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            /// MUST HAVE FOR 3D SOUND
            audioEngine.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// This method plays the sound based on its name
        /// </summary>
        /// <param name="Name">The name of the sound</param>
        public Cue Play(string Name)
        {            
            // Each call returns a new cue instance. Stop(string) reaches only the one played last
            // under that name; the caller keeps the returned cue to stop any other.
            Cue ret = soundBank.GetCue(Name);
            ret.Play();
            lastCues[Name] = ret;
            return ret;
        }

        public void Stop(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }
        public void Stop(string cue)
        {
            Cue MusicLevelCue;
            if (lastCues.TryGetValue(cue, out MusicLevelCue))
                MusicLevelCue.Stop(AudioStopOptions.Immediate);
        }

        private void WindowsGame_Exiting(object sender, EventArgs e)
        {
            soundBank.Dispose();
            waveBank.Dispose();
            audioEngine.Dispose();
        }

        public void Activate()
        {
            this.Enabled = true;
        }

        public void Deactivate()
        {
            this.Enabled = false;
        }
    }
}
