namespace Pelteto
{
    /// <summary>
    /// What a character is doing now. States a client decides for itself are synchronized; the
    /// ones every client reaches on its own (spawn, idle, death) are not.
    /// </summary>
    public class CharacterState
    {
        public enum Code
        {
            spawn,
            idle,
            run,
            attack,
            castSkill,
            evade,
            hurt,
            pause,
            dragged,
            dead,
            win,
            fishing,
        }

        readonly Code _code;

        public CharacterState(Code code)
        {
            _code = code;
        }

        public Code getCode()
        {
            return _code;
        }

        public bool isRunning() { return _code == Code.run; }
        public bool isAttacking() { return _code == Code.attack; }
        public bool isCastingSkill() { return _code == Code.castSkill; }
        public bool isFishing() { return _code == Code.fishing; }
        public bool isDead() { return _code == Code.dead; }

        public bool shouldSynchronize()
        {
            return _code != Code.spawn && _code != Code.idle && _code != Code.dead;
        }
    }
}
