// Stand-in for Master Audio (DarkTonic.MasterAudio.PlaySoundResult): whether a play call played.
namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed;
    }
}
