/*
 * Loads the XACT audio engine, sound bank and wave bank from fixed paths under Content\Audio,
 * looks up the volume categories, and starts the title music. PlayMusic keeps a single music cue,
 * stopping the current one at once before starting the next.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Harder__Better__Faster__Stronger_ {
    abstract class Sounds {
        static AudioEngine engine;
        public static SoundBank soundBank;
        static WaveBank waveBank;

        public static Cue musicCue;

        public static AudioCategory sirenGrp;
        public static AudioCategory musicGrp;
        public static AudioCategory sndGrp;

        public static float musicVolume = 1f;
        public static float soundVolume = 1f;

        public static void LoadContent(ContentManager Content) {
            engine = new AudioEngine("Content\\Audio\\HBFSAudio.xgs");
            soundBank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");

            sirenGrp = engine.GetCategory("Siren");
            musicGrp = engine.GetCategory("Music");
            sndGrp = engine.GetCategory("Default");

            PlayMusic("titlemusic");
        }

        public static void PlayMusic(string songName) {
            if (musicCue != null) {
                musicCue.Stop(AudioStopOptions.Immediate);
            }
            // GetCue returns a fresh cue on each call, so the old one is stopped above rather than
            // replayed.
            musicCue = soundBank.GetCue(songName);
            musicCue.Play();
        }
    }
}
