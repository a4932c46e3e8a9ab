// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Audio): XACT audio with no speakers.
// Nothing is played and the files named are not read; categories keep the volume they are given.
namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory();
        }
    }

    public class AudioCategory
    {
        private float volume = 1f;

        public void SetVolume(float volume)
        {
            this.volume = volume;
        }

        public void Stop(AudioStopOptions options)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue();
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public class Cue
    {
        public void Play()
        {
        }

        public void Stop(AudioStopOptions options)
        {
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }
    }
}
