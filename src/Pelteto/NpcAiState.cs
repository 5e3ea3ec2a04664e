namespace Pelteto
{
    /// <summary>
    /// The state an NPC's AI is in; the AI swaps states as its triggers fire.
    /// </summary>
    public class NpcAiState
    {
        public enum Code
        {
            idle = 0,
            combat,
            returnToHome,
            dead,
        }

        readonly Code _code;

        public NpcAiState(Code code)
        {
            _code = code;
        }

        public Code getCode()
        {
            return _code;
        }

        public bool isDead()
        {
            return _code == Code.dead;
        }

        public bool isReturningToHome()
        {
            return _code == Code.returnToHome;
        }
    }
}
