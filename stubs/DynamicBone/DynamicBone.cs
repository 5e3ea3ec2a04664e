// Stand-in for the Dynamic Bone asset (global DynamicBone, DynamicBoneCollider): components found by
// type and name; no bone physics is simulated.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
}

public class DynamicBoneCollider : MonoBehaviour
{
}
