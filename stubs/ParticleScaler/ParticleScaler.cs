// Stand-in for the ParticleScaler script (global ParticleScaler): keeps the particle scale and, when
// asked, scales its GameObject by each change of it; particles are not drawn.
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
    public float particleScale = 1f;
    public bool alsoScaleGameobject = true;

    float _appliedScale = 1f;

    void Update()
    {
        if (particleScale == _appliedScale)
            return;
        if (alsoScaleGameobject)
            transform.localScale = transform.localScale * (particleScale / _appliedScale);
        _appliedScale = particleScale;
    }
}
