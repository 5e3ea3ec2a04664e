// Stand-in for Master Audio (DarkTonic.MasterAudio.PlaylistController): a music player that keeps
// its playlist name and volume (fading over frames), starts the scene's playlist and prints what plays; no clips are
// loaded, so no clip plays.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        static List<PlaylistController> _instances;

        float _fadeFrom;
        float _fadeTarget;
        float _fadeTime;
        float _fadeElapsed;
        bool _ready;

        // The playlist the scene starts with, as set on the scene's controller.
        public string startPlaylistName = "[None]";

        public float PlaylistVolume { get; private set; } = 1f;
        public string PlaylistName { get; private set; }
        public AudioClip CurrentPlaylistClip { get; private set; }
        public string ControllerName => name;
        public bool ControllerIsReady => _ready;

        public static List<PlaylistController> Instances
        {
            get
            {
                if (_instances == null)
                    _instances = FindObjectsOfType<PlaylistController>().ToList();
                return _instances;
            }
            set { _instances = value; }
        }

        internal static PlaylistController find(string controllerName)
            => Instances.FirstOrDefault(c => c != null && c.ControllerName == controllerName);

        void Awake()
        {
            _ready = true;
            _instances = null;
        }

        void Start()
        {
            if (!string.IsNullOrEmpty(startPlaylistName) && startPlaylistName != "[None]")
                StartPlaylist(startPlaylistName);
        }

        void OnDestroy()
        {
            _instances = null;
        }

        void Update()
        {
            if (_fadeElapsed >= _fadeTime)
                return;
            _fadeElapsed += Time.deltaTime;
            PlaylistVolume = Mathf.Lerp(_fadeFrom, _fadeTarget, Mathf.Clamp01(_fadeElapsed / _fadeTime));
        }

        /// <summary>
        /// Only records the playlist name and logs it. Master Audio's controller plays the
        /// playlist's clips, but no clip plays here, so CurrentPlaylistClip stays null.
        /// </summary>
        internal void StartPlaylist(string playlistName)
        {
            PlaylistName = playlistName;
            CurrentPlaylistClip = null;
            Debug.Log("Master Audio: " + name + " plays " + playlistName + (MasterAudio.PlaylistsMuted ? " (muted)" : " at music volume " + MasterAudio.PlaylistMasterVolume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)));
        }

        internal void StopPlaylist()
        {
            CurrentPlaylistClip = null;
        }

        /// <summary>
        /// Only this PlaylistVolume number fades, stepped each frame in Update. No audio volume
        /// changes, since no clip plays.
        /// </summary>
        internal void FadeToVolume(float targetVolume, float fadeTime)
        {
            _fadeFrom = PlaylistVolume;
            _fadeTarget = targetVolume;
            _fadeTime = fadeTime;
            _fadeElapsed = 0f;
            if (fadeTime <= 0f)
                PlaylistVolume = targetVolume;
        }
    }
}
