// Stand-in for Unity's engine (UnityEngine.MonoBehaviour): scripts, run by EngineLoop, with coroutines.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(this, c => ReferenceEquals(c, routine));
    }
}
