// Stand-in for Master Audio (DarkTonic.MasterAudio.PersistentAudioSettings): mute flags and volumes
// kept in PlayerPrefs ("" = never saved) and applied to MasterAudio.
using System.Globalization;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class PersistentAudioSettings
    {
        const string MusicMutedKey = "MA_musicMute";
        const string MixerMutedKey = "MA_sfxMute";
        const string MusicVolumeKey = "MA_musicVolume";
        const string MixerVolumeKey = "MA_sfxVolume";

        static string read(string key) => PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : "";

        static bool? readBool(string key)
        {
            string s = read(key);
            return s == "" ? (bool?)null : s == "1";
        }

        static float? readFloat(string key)
        {
            string s = read(key);
            return s == "" ? (float?)null : float.Parse(s, CultureInfo.InvariantCulture);
        }

        public static bool? MusicMuted
        {
            get => readBool(MusicMutedKey);
            set
            {
                PlayerPrefs.SetString(MusicMutedKey, value.HasValue ? (value.Value ? "1" : "0") : "");
                if (value.HasValue) MasterAudio.PlaylistsMuted = value.Value;
            }
        }

        public static bool? MixerMuted
        {
            get => readBool(MixerMutedKey);
            set
            {
                PlayerPrefs.SetString(MixerMutedKey, value.HasValue ? (value.Value ? "1" : "0") : "");
                if (value.HasValue) MasterAudio.MixerMuted = value.Value;
            }
        }

        public static float? MusicVolume
        {
            get => readFloat(MusicVolumeKey);
            set
            {
                PlayerPrefs.SetString(MusicVolumeKey, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "");
                if (value.HasValue) MasterAudio.PlaylistMasterVolume = value.Value;
            }
        }

        public static float? MixerVolume
        {
            get => readFloat(MixerVolumeKey);
            set
            {
                PlayerPrefs.SetString(MixerVolumeKey, value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "");
                if (value.HasValue) MasterAudio.MasterVolumeLevel = value.Value;
            }
        }

        public static void RestoreMasterSettings()
        {
            if (MusicMuted.HasValue) MasterAudio.PlaylistsMuted = MusicMuted.Value;
            if (MixerMuted.HasValue) MasterAudio.MixerMuted = MixerMuted.Value;
            if (MusicVolume.HasValue) MasterAudio.PlaylistMasterVolume = MusicVolume.Value;
            if (MixerVolume.HasValue) MasterAudio.MasterVolumeLevel = MixerVolume.Value;
        }
    }
}
