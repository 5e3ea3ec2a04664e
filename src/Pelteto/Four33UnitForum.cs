/*
 * Singleton whose Init loads the forum popup prefab under itself once, then forwards open requests
 * to that popup; open does nothing if no popup was found.
 */
using UnityEngine;

namespace Pelteto
{
	public class Four33UnitForum : MonoSingleton<Four33UnitForum> {

		private Four33UnitForumPopup _unitforumPopup;

		public override void Init()
		{
			loadPrefab ();
		}

		public void open(DataCode.Value unitCode, UnitforumType type)
		{
			if (_unitforumPopup != null) {
				_unitforumPopup.open (unitCode, type);
			}
		}

		private void loadPrefab()
		{
			if (_unitforumPopup == null) {
				GameObject popup = MonoSingleton<ResourceManager>.instance.loadGui ("dormenia_unitforum");
				popup.transform.parent = gameObject.transform;
				popup.transform.localPosition = Vector.zero3;
				_unitforumPopup = popup.GetComponentInChildren<Four33UnitForumPopup> ();
			}
		}
	}
}
