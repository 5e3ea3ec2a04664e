// Stand-in for the Melee Weapon Trail asset (global MeleeWeaponTrail): keeps its tip and whether it
// emits; no trail is drawn.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public Transform tip;

    [SerializeField]
    bool _emit = true;

    public bool Emit
    {
        get => _emit;
        set => _emit = value;
    }
}
