using System.Globalization;
using System.IO;
using System.Linq;

namespace Harder__Better__Faster__Stronger_ {
    /// <summary>
    /// Part 002's settings, kept beside part 001's high scores in the same storage container: one
    /// line each for the music volume, the sound volume and the thumbstick sensitivity.
    /// </summary>
    partial class Game1 {
        const string SETTINGS_FILE = "settings.txt";

        public static void LoadHighScoresAndSettings() {
            LoadHighScores();
            UseSaveFile(SETTINGS_FILE, file => {
                if (File.Exists(file)) {
                    float[] values = File.ReadAllLines(file).Select(line => float.Parse(line, CultureInfo.InvariantCulture)).ToArray();
                    Sounds.musicVolume = values[0];
                    Sounds.soundVolume = values[1];
                    Input.thumbstickSensitivity = values[2];
                }
            });
            Sounds.musicGrp.SetVolume(Sounds.musicVolume);
            Sounds.sndGrp.SetVolume(Sounds.soundVolume);
        }

        public static void SaveHighScoresAndSettings() {
            SaveHighScores();
            float[] values = { Sounds.musicVolume, Sounds.soundVolume, Input.thumbstickSensitivity };
            UseSaveFile(SETTINGS_FILE, file =>
                File.WriteAllLines(file, values.Select(value => value.ToString("R", CultureInfo.InvariantCulture))));
        }
    }
}
