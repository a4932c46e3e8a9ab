/*
 * Loads the XACT audio engine, sound bank and wave bank from fixed content paths and exposes the
 * sound bank for one-shot cues and the Siren category. One music cue is held at a time, which
 * PlayMusic replaces. LoadContent has to run before any cue is requested, and it starts the title
 * music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Harder__Better__Faster__Stronger_
{
    abstract class Sounds
    {
        private static AudioEngine engine;
        public static SoundBank soundBank;
        private static WaveBank waveBank;
        public static Cue musicCue;
        public static AudioCategory sirenGrp;

        public static void LoadContent(ContentManager Content)
        {
            engine = new AudioEngine("Content\\Audio\\HBFSAudio.xgs");
            soundBank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");

            sirenGrp = engine.GetCategory("Siren");

            PlayMusic("titlemusic");
        }

        public static void PlayMusic(string songName)
        {
            // The old track is stopped first so only one music cue plays at a time.
            if (musicCue != null)
            {
                musicCue.Stop(AudioStopOptions.Immediate);
            }

            musicCue = soundBank.GetCue(songName);
            musicCue.Play();
        }
    }
}
