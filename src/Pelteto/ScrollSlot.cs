/*
 * Ties a slot's root object to its prefix data and slot component.
 */
using UnityEngine;

namespace Pelteto {
public class ScrollSlot {
	public GameObject 		rootObject;
	public PrefixData		prefixData;
	public PrefixItemSlot	prefixItemSlot;
}
}
