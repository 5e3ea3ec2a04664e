// Stand-in for Master Audio (DarkTonic.MasterAudio.MasterAudio): keeps the volumes, mute and pause
// state, the sound groups known by name and which of them play; no sound. With no clips loaded,
// a group has no variations, so a sound waited on ends at the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        public class AudioInfo
        {
            public AudioSource Source;
        }

        public class AudioGroupInfo
        {
            public List<AudioInfo> Sources = new List<AudioInfo>();
        }

        static MasterAudio _instance;
        static readonly Dictionary<string, AudioGroupInfo> groups = new Dictionary<string, AudioGroupInfo>();
        static readonly Dictionary<string, float> groupPitch = new Dictionary<string, float>();
        static readonly HashSet<string> playing = new HashSet<string>();
        static readonly HashSet<string> mutedBuses = new HashSet<string>();
        static readonly HashSet<string> pausedBuses = new HashSet<string>();
        static bool everythingPaused;

        public static float MasterVolumeLevel { get; set; } = 1f;
        public static float PlaylistMasterVolume { get; set; } = 1f;
        public static bool MixerMuted { get; set; }
        public static bool PlaylistsMuted { get; set; }

        public static MasterAudio SafeInstance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<MasterAudio>();
                return _instance;
            }
        }

        public Transform Trans => transform;

        static AudioGroupInfo group(string sType)
        {
            AudioGroupInfo info;
            if (!groups.TryGetValue(sType, out info))
            {
                info = new AudioGroupInfo();
                groups[sType] = info;
            }
            return info;
        }

        public static AudioGroupInfo GetGroupInfo(string sType) => group(sType);

        public static void DeleteSoundGroup(string sType)
        {
            groups.Remove(sType);
            groupPitch.Remove(sType);
            playing.Remove(sType);
        }

        public static PlaySoundResult PlaySound(string sType)
        {
            // A name that is not yet a group is added as an empty group, and the result always
            // says the sound played, where Master Audio plays nothing for a group it does not
            // know.
            group(sType);
            playing.Add(sType);
            return new PlaySoundResult { SoundPlayed = true };
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans) => PlaySound(sType);

        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans) => PlaySound(sType).SoundPlayed;

        public static IEnumerator PlaySoundAndWaitUntilFinished(string sType, Action completedAction = null)
        {
            PlaySound(sType);
            yield return null;
            playing.Remove(sType);
            if (completedAction != null)
                completedAction();
        }

        public static void StopAllOfSound(string sType) { playing.Remove(sType); }

        /// <summary>
        /// fadeTime is ignored and the sound stops at once, where Master Audio lowers its volume
        /// over fadeTime before stopping it.
        /// </summary>
        public static void FadeOutAllOfSound(string sType, float fadeTime) { playing.Remove(sType); }

        public static void ChangeVariationPitch(string sType, bool changeAllVariations, string variationName, float pitch)
        {
            // Only one pitch per group name is stored; changeAllVariations and variationName are
            // ignored and no audio source changes pitch, unlike Master Audio, which sets the pitch
            // on the group's variations.
            groupPitch[sType] = pitch;
        }

        // Groups made here belong to no bus, so stopping a bus stops none of them.
        public static void StopBus(string busName) { }

        public static void PauseBus(string busName) { pausedBuses.Add(busName); }

        public static void UnpauseBus(string busName) { pausedBuses.Remove(busName); }

        public static void MuteBus(string busName) { mutedBuses.Add(busName); }

        public static void UnmuteBus(string busName, bool shouldCheckMuteStatus) { mutedBuses.Remove(busName); }

        public static void StopEverything()
        {
            playing.Clear();
            foreach (PlaylistController controller in PlaylistController.Instances)
                if (controller != null)
                    controller.StopPlaylist();
        }

        /// <summary>
        /// Only a flag is set and nothing that plays is paused, unlike Master Audio, which pauses
        /// every sound group and playlist.
        /// </summary>
        public static void PauseEverything() { everythingPaused = true; }

        public static void UnpauseEverything() { everythingPaused = false; }

        public static void StartPlaylist(string playlistControllerName, string playlistName)
        {
            PlaylistController controller = PlaylistController.find(playlistControllerName);
            if (controller != null)
                controller.StartPlaylist(playlistName);
        }

        public static void FadePlaylistToVolume(string playlistControllerName, float targetVolume, float fadeTime)
        {
            PlaylistController controller = PlaylistController.find(playlistControllerName);
            if (controller != null)
                controller.FadeToVolume(targetVolume, fadeTime);
        }
    }
}
