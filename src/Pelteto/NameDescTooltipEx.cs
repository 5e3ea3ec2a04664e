/*
 * Tooltip variant that also exposes a serialized object used as its move root.
 */
using UnityEngine;

namespace Pelteto
{
public class NameDescTooltipEx : NameDescTooltip
{
	[SerializeField]
	private GameObject _moveRoot;

	public GameObject moveRoot { get { return _moveRoot; } }
}
}
