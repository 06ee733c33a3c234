using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
namespace Hexement
{
    /// <summary>
    /// Class for managing audio and associated audio files
    /// </summary>
    public class Audio
    {
        public enum SFX { GameOver, LandDrop, Menu_Select, Menu_Shuffle , Sizzle , Splash , Tilt_Warning_S , VolcanoCreation , 
                  VolcanoEruption , Overflow , OverflowMeter }
        
        /// <summary>
        /// The order has to match the SFX enum, because PlayCue and StopCue index this array by the
        /// enum's integer value.
        /// </summary>
        private string[] CueNames = { "GameOver", "LandDrop", "Menu_Select", "Menu_Shuffle", "Sizzle", "Splash",
                  "Tilt_Warning_S", "VolcanoCreation", "VolcanoEruption", "Overflow", "OverflowMeter"};
        /// <summary>
        /// The cues play in this order and wrap around to the first after the last.
        /// </summary>
        private string[] BGCueNames = {"00_05_dark_ambiant","01_smart_move","02_growing_up","03_city_life","04_kickin" };

        AudioEngine audioEngine;
        WaveBank waveBank;
        WaveBank waveBank2;
        SoundBank MusicsoundBank;
        SoundBank SFXsoundBank;
        Cue BackgroundMusic;
        Cue OverflowSound;
        Cue OverflowWarningSound;
        List<Cue> Cues;
        int BG;
        public float MusicVolume = 70;
        public float SFXVolume = 70;

        string curr_music = "";

        /// <summary>
        /// Constructor to initialize the necessary components.
        /// </summary>
        public Audio()
        {
            audioEngine = new AudioEngine("Content\\Sound\\GameAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\Sound\\Music.xwb");
            waveBank2 = new WaveBank(audioEngine, "Content\\Sound\\SFX.xwb");
            MusicsoundBank = new SoundBank(audioEngine, "Content\\Sound\\Music.xsb");
            SFXsoundBank = new SoundBank(audioEngine, "Content\\Sound\\SFX.xsb");

            //Start playing the background music
            BackgroundMusic = MusicsoundBank.GetCue(BGCueNames[BG]);
            BackgroundMusic.Play();

            // These two cues are created once and kept, so pausing and resuming continues the same
            // sound instead of stacking new ones.
            OverflowSound = SFXsoundBank.GetCue("Overflow");
            OverflowWarningSound = SFXsoundBank.GetCue("OverflowMeter");

            Cues = new List<Cue>();
        }

        /// <summary>
        /// Starts playing the overflow sound
        /// </summary>
        public void StartOverflow()
        {
            if (!OverflowSound.IsPlaying)
            {
                OverflowSound.Play();
            }
            // A paused cue still reports IsPlaying, so Play is skipped and it resumes here
            // instead.
            if (OverflowSound.IsPaused)
            {
                OverflowSound.Resume();
            }
        }

        /// <summary>
        /// Stops playing the overflow sound
        /// </summary>
        public void StopOverflow()
        {
            if (OverflowSound.IsPlaying)
            {
                OverflowSound.Pause();
            }
        }

        /// <summary>
        /// Starts playing the overflow warning sound
        /// </summary>
        public void StartOverflowWarning()
        {
            if (!OverflowWarningSound.IsPlaying)
            {
                OverflowWarningSound.Play();
            }
            if (OverflowWarningSound.IsPaused)
            {
                OverflowWarningSound.Resume();
            }
        }

        /// <summary>
        /// Stops playing the overflow warning sound
        /// </summary>
        public void StopOverflowWarning()
        {
            if (OverflowWarningSound.IsPlaying)
            {
                OverflowWarningSound.Pause();
            }
        }

        /// <summary>
        /// Modifies the volume of the background music according to the MusicVolume variable
        /// </summary>
        public void SetMusicVol()
        {
            // Volume runs from 0 to 100 and maps onto -96 to 6 dB, so 70 gives about -24.6 dB.
            BackgroundMusic.SetVariable("VolumeMusic", MathHelper.Lerp(-96, 6, MusicVolume / 100));
        }

        /// <summary>
        /// Updates the necessary components of the audio system every frame.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < Cues.Count; i++)
            {
                if (Cues[i].IsStopped)
                {
                    // Removing while indexing forward skips the element that slides into slot i.
                    // It is checked on the next Update.
                    Cues.Remove(Cues[i]);
                }
            }

            //Check if the background music is not plahying
            if (BackgroundMusic.IsStopped)
            {
                // When a track ends, the next one in the cycle starts, so music never stays
                // silent.
                BG++;
                if (BG >= BGCueNames.Length)
                {
                    BG = 0;
                }
                BackgroundMusic = MusicsoundBank.GetCue(BGCueNames[BG]);
                BackgroundMusic.Play();
                SetMusicVol();
            }
        }

        /// <summary>
        /// Plays the selected cue
        /// </summary>
        /// <param name="Cue"></param>
        public void PlayCue(SFX Cue)
        {
            Cue csound = SFXsoundBank.GetCue(CueNames[ (int) Cue ]);
            // The SFX volume maps the same way as the music volume, but onto a different cue
            // variable name.
            csound.SetVariable("Volume", MathHelper.Lerp(-96, 6, SFXVolume / 100));
            csound.Play();
            Cues.Add(csound);
        }

        /// <summary>
        /// Stops playing the selected Cue
        /// </summary>
        /// <param name="Cue"></param>
        public void StopCue(SFX Cue)
        {
            foreach (Cue csound in Cues)
            {
                if (csound.Name == CueNames[(int)Cue])
                    csound.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// Stops playing all cues
        /// </summary>
        public void StopAll()
        {
            foreach (Cue csound in Cues)
            {
                csound.Stop(AudioStopOptions.Immediate);
            }
        }

        public void PlayMusic(string music)
        {
            if (curr_music != music)
            {
                // The old music cue is stopped first, and it only changes when the name differs
                // from the last one requested.
                BackgroundMusic.Stop(AudioStopOptions.Immediate);
                BackgroundMusic = MusicsoundBank.GetCue(music);
                BackgroundMusic.Play();
                SetMusicVol();
                curr_music = music;
            }
        }
    }   
}
