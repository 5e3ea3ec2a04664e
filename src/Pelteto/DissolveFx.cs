/*
 * Each time the object is enabled, two timed dissolve effects are queued, one to appear and one to
 * disappear. The material can be swapped at the start of the first and at the end of the second.
 */
using UnityEngine;

namespace Pelteto
{
	public class DissolveFx : EchoGameObject
	{
		public float playTime = 2f;

		public float beginMix = 1.5f;
		public float endMix = -0.5f;

		public float firstDelayTime = 0f;
		public float restTime = 0f;

		public bool swapMaterial = false;

		void OnEnable()
		{
			// 등장
			EchoFXEvent fxev = EchoFXEvent.Dissolve_echoShader(this, beginMix, endMix, playTime);
			fxev.StartDelay(firstDelayTime, null);

			if (swapMaterial)
				fxev.SetEventStart(swapStartCallback);

			// 소멸
			fxev = EchoFXEvent.Dissolve_echoShader(this, endMix, beginMix, playTime);
			// The disappearing effect starts after the delay, the appear time and the rest time.
			// With the defaults this is 0 + 2 + 0, so the appear runs from 0 to 2 s and the
			// disappear from 2 to 4 s.
			fxev.StartDelay(firstDelayTime + playTime + restTime, null);

			if (swapMaterial)
				fxev.SetEventDone(swapDoneCallback);
		}

		private void swapStartCallback()
		{
			SwapMaterial();
		}

		private void swapDoneCallback(bool forceStop)
		{
			SwapMaterial();
		}
	}
}
