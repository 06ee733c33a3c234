// Stand-in for the XNA 3 sound device (Microsoft.Xna.Framework.Audio, XACT). The engine, wave
// banks and sound banks open their files (backslash paths accepted); a sound bank's file lists its
// cue names, and GetCue throws for a name it lacks, as XACT does. A cue keeps XACT's states and its
// variables, and plays no sound: Play prints the cue's name on the screen output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        internal static string Open(string settingsFile)
        {
            return File.ReadAllText(settingsFile.Replace('\\', '/'));
        }

        public AudioEngine(string settingsFile) { Open(settingsFile); }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { AudioEngine.Open(nonStreamingWaveBankFilename); }
    }

    public class SoundBank
    {
        string[] cueNames;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            cueNames = AudioEngine.Open(filename).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        public Cue GetCue(string name)
        {
            if (!cueNames.Contains(name))
                throw new InvalidOperationException("The cue \"" + name + "\" is not in the sound bank.");
            return new Cue(name);
        }
    }

    public class Cue
    {
        Dictionary<string, float> variables = new Dictionary<string, float>();

        internal Cue(string name) { Name = name; }

        public string Name { get; private set; }
        /// <summary>True from Play until Stop, paused or not, as in XACT.</summary>
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsStopped { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            Console.WriteLine("cue " + Name);
        }

        public void Pause() { IsPaused = IsPlaying; }

        public void Resume() { IsPaused = false; }

        public void Stop(AudioStopOptions options)
        {
            IsPlaying = IsPaused = false;
            IsStopped = true;
        }

        public void SetVariable(string name, float value) { variables[name] = value; }
    }
}
