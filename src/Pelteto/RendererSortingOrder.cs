/*
 * Once, at Start, sets the assigned renderer's sortingOrder to the serialized value; later changes
 * to the field are not reapplied.
 */
using UnityEngine;

namespace Pelteto
{
	public class RendererSortingOrder : MonoBehaviour {

		#region Private Members

		[SerializeField] private Renderer theRenderer;

		#endregion

		#region Settings

		[SerializeField] private int sortingOrder = 0;

		#endregion

		#region Unity API

		void Start () {
			theRenderer.sortingOrder = sortingOrder;
		}

		#endregion

	}
}
