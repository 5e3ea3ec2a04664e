/*
 * Wraps the MasterAudio static API for the game's music and sound effects. Mute flags and volumes
 * are read and written through PersistentAudioSettings, and Start restores them once the manager
 * exists. Effect methods record the last started sound or group in _prevEffectName, which the stop
 * and fade methods then target and clear. Background music goes through the first ready
 * PlaylistController. stopBgm only fades that controller to zero, so playBgm sets the volume back
 * to full with no fade each time it starts a playlist.
 */
using DarkTonic.MasterAudio;

using System;
using System.Collections.Generic;

using UnityEngine;

namespace Pelteto {
    public class AudioManager : MonoSingleton<AudioManager> {
        /// <summary>
        /// pauseSfx pauses and resumes these buses together; the VOICES and AMBIENTS buses used
        /// further down are not in this list, so they keep playing.
        /// </summary>
        private static readonly string[] sfxBuses = new string[]
            {
                "SFX_Player",
                "SFX"
            };

        /// <summary>
        /// Holds only the most recently started effect or group name. Stopping or fading clears it
        /// to empty, so a second stop or fade does nothing, and sounds started before the last one
        /// cannot be reached through it.
        /// </summary>
        private string _prevEffectName;

        ////////////////////////////////////////////
        // Global Sound Methods
        //
        public static void setBgm(bool on)
        {
            // The flag is stored inverted: setBgm(true) saves MusicMuted = false.
            PersistentAudioSettings.MusicMuted = !on;
        }

        public static void setSfx(bool on)
        {
            PersistentAudioSettings.MixerMuted = !on;
        }

        public static void pauseSfx(bool pause)
        {
            // The bus loop runs only when a MasterAudio instance exists; with none, the call does
            // nothing.
            MasterAudio masterAudio = MasterAudio.SafeInstance;
            if (masterAudio != null)
            {
                for (int i = 0, count = sfxBuses.Length; i < count; ++i)
                {
                    var bus = sfxBuses[i];

                    if (pause)
                        MasterAudio.PauseBus(bus);
                    else
                        MasterAudio.UnpauseBus(bus);
                }
            }
        }

        public static bool isBgmOn()
        {
            // If no mute flag has been saved, music counts as on; a saved true mute flag returns
            // false.
            return PersistentAudioSettings.MusicMuted.HasValue ? !PersistentAudioSettings.MusicMuted.Value : true;
        }

        public static bool isSfxOn()
        {
            return PersistentAudioSettings.MixerMuted.HasValue ? !PersistentAudioSettings.MixerMuted.Value : true;
        }

        public static float bgmVolume
        {
            // Falls back in order: the saved volume, then the playlist master volume if
            // MasterAudio exists, then 1.0.
            get
            {
                float? value = PersistentAudioSettings.MusicVolume;
                if (value.HasValue)
                    return value.Value;

                if (MasterAudio.SafeInstance != null)
                    return MasterAudio.PlaylistMasterVolume;

                return 1.0f;
            }
            set
            {
                PlaylistController.Instances = null;
                PersistentAudioSettings.MusicVolume = value;
            }
        }

        public static float sfxVolume
        {
            get
            {
                float? value = PersistentAudioSettings.MixerVolume;
                // Unlike bgmVolume, there is no instance check here; an unsaved value falls
                // straight back to MasterAudio.MasterVolumeLevel.
                return value.HasValue ? value.Value : MasterAudio.MasterVolumeLevel;
            }
            set
            {
                PersistentAudioSettings.MixerVolume = value;
            }
        }

        ////////////////////////////////////////////
        // MonoSingleton<T>
        //
        public override void Init()
        {
            // Keeps the manager, and its _prevEffectName, alive across scene loads.
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
            MasterAudio masterAudio = MasterAudio.SafeInstance;
            if (masterAudio != null)
                Unity.setHierarchyCapacity(masterAudio.Trans, 512);

            // Runs after Init, so the saved mute and volume settings are applied once the
            // MasterAudio hierarchy capacity has been set.
            PersistentAudioSettings.RestoreMasterSettings();
        }

        public void playEffectSound(string effectName)
        {
            MasterAudio.PlaySound(effectName);
            _prevEffectName = effectName;
        }

        public void stopEffectSound(string effectName)
        {
            MasterAudio.StopAllOfSound(effectName);
        }

        public void stopVoices()
        {
            MasterAudio.StopBus("VOICES");
        }

        public void stopCurrentEffectSound()
        {
            if (string.IsNullOrEmpty(_prevEffectName))
                return;

            // StopAllOfSound stops every playing voice of that group, not only the one started
            // last.
            MasterAudio.StopAllOfSound(_prevEffectName);
            _prevEffectName = string.Empty;
        }

        public void fadeOutEffectSount(float time)
        {
            if (string.IsNullOrEmpty(_prevEffectName))
                return;

            MasterAudio.FadeOutAllOfSound(_prevEffectName, time);
            _prevEffectName = string.Empty;
        }

        public void stopAndPlayEffectSound(string effectName)
        {
            if (!string.IsNullOrEmpty(_prevEffectName))
            {
                // The previous effect fades over 0.2 while the new one starts right away, so the
                // two can briefly overlap.
                MasterAudio.FadeOutAllOfSound(_prevEffectName, 0.2f);
                _prevEffectName = string.Empty;
            }

            MasterAudio.PlaySound(effectName);
            _prevEffectName = effectName;
        }

        public void playSound3DAtTransformAndForget(string groupName, Transform at = null)
        {
            MasterAudio.PlaySound3DAtTransformAndForget(groupName, at);
            _prevEffectName = groupName;
        }

        public PlaySoundResult playSound3DAtTransform(string groupName, Transform at = null)
        {
            // The name is recorded before the call here but after it in
            // playSound3DAtTransformAndForget; either way it becomes the target of later stop and
            // fade calls.
            _prevEffectName = groupName;
            return MasterAudio.PlaySound3DAtTransform(groupName, at);
        }

        public void changeVariationPitch(string groupName, float pitch = 1)
        {
            // A null or empty group name is ignored. The true argument with an empty variation
            // name applies the pitch to all variations of the group.
            if (!string.IsNullOrEmpty(groupName))
                MasterAudio.ChangeVariationPitch(groupName, true, string.Empty, pitch);
        }

        public void playEffectSoundAndWaitUntilFinished(string effectName, Action completedAction = null)
        {
            // The coroutine runs on this component, which DontDestroyOnLoad keeps across scene
            // loads. completedAction is passed on to MasterAudio to run when the sound finishes.
            StartCoroutine(MasterAudio.PlaySoundAndWaitUntilFinished(effectName, completedAction: completedAction));
            _prevEffectName = effectName;
        }

        public void playAndRemoveGroups(string effectName, List<string> groups
                , string assetName, string folderName)
        {
            playEffectSoundAndWaitUntilFinished(effectName, delegate
                {
                    // A null groups list returns before the loop, so the asset bundle unload is
                    // skipped as well.
                    if (groups == null)
                        return;

                    for (int i = 0, count = groups.Count; i < count; ++i)
                        MasterAudio.DeleteSoundGroup(groups[i]);

                    MonoSingleton<ResourceManager>.instance.unloadAssetBundlesWhenAfterPlay(assetName, folderName);
                });
        }

        public float getSoundLength(string effectName)
        {
            // Only an exact empty string returns early. The result is then 0 for a group with no
            // sources, and otherwise the first source's clip length in seconds, so other
            // variations' lengths are not considered.
            if (string.Empty == effectName)
                return 0.0f;

            MasterAudio.AudioGroupInfo soundGroup = MasterAudio.GetGroupInfo(effectName);
            if (soundGroup.Sources.Count <= 0)
                return 0.0f;

            return soundGroup.Sources[0].Source.clip.length;
        }

        public static void playBgm(string playlistName)
        {
            // A playlist already active on any controller is not restarted. The fade to 1.0 over 0
            // time undoes a previous stopBgm, which leaves the volume at zero.
            if (isBgmPlaying(playlistName))
                return;

            PlaylistController controller = getOldestPlaylistController();
            if (controller != null)
            {
                MasterAudio.StartPlaylist(controller.ControllerName, playlistName);
                MasterAudio.FadePlaylistToVolume(controller.ControllerName, 1.0f, 0);
            }
        }

        public static void stopBgm(float fadeTime = 0.5f)
        {
            PlaylistController controller = getOldestPlaylistController();
            if (controller != null)
            {
                // The playlist keeps running at zero volume; nothing here stops it.
                MasterAudio.FadePlaylistToVolume(controller.ControllerName, 0.0f, fadeTime);
            }
        }

        private static bool isBgmPlaying(string playlistName)
        {
            // A name counts as playing if it matches either a controller's current clip name or
            // its playlist name.
            List<PlaylistController> controllers = PlaylistController.Instances;
            for (int i = 0; i < controllers.Count; ++i)
            {
                PlaylistController controller = controllers[i];

                if (controller != null && controller.CurrentPlaylistClip != null)
                {
                    if (playlistName == controller.CurrentPlaylistClip.name)
                        return true;
                }

                if (playlistName == controller.PlaylistName)
                    return true;
            }

            return false;
        }

        private static PlaylistController getOldestPlaylistController()
        {
            // Returns the first non-null, ready controller in Instances order. If there is none,
            // it returns null, and playBgm and stopBgm then do nothing.
            List<PlaylistController> controllers = PlaylistController.Instances;
            for (int i = 0; i < controllers.Count; ++i)
            {
                PlaylistController controller = controllers[i];
                if (controller != null && controller.ControllerIsReady)
                    return controller;
            }

            return null;
        }

        public void muteAmbientSounds()
        {
            MasterAudio.MuteBus("AMBIENTS");
        }

        public void unmuteAmbientSounds()
        {
            MasterAudio.UnmuteBus("AMBIENTS", true);
        }

        public void stopAmbientSounds()
        {
            MasterAudio.StopBus("AMBIENTS");
        }

        public static void reset()
        {
            // Starts the music fade, then stops every sound through MasterAudio.
            stopBgm();
            MasterAudio.StopEverything();
        }

        public static void pauseAudio()
        {
            MasterAudio.PauseEverything();
        }

        public static void unpauseAudio()
        {
            MasterAudio.UnpauseEverything();
        }
    }
}
