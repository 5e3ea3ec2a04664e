using UnityEngine;
using Pelteto;

namespace Pelteto
{
	/// <summary>
	/// Handles the NGUI's "grab" button state 
	/// and communicates it with the HUD controller.
	/// </summary>
	public class NguiPressEventHandler : MonoBehaviour 
	{
		/// <summary>
		/// On the "Press" event send the signal to the HudController.
		/// </summary>
		void OnPress(bool pressed)
		{
			// Every press must be followed by a release event, otherwise the HUD would keep
			// treating grab as held.
			if(pressed)
			{
				MonoSingleton<HudController>.instance.gevGrabPressed();
			}
			else
			{
				MonoSingleton<HudController>.instance.gevGrabReleased();
			}
		}
	}
}
