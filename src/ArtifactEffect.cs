/*
 * Stores an artifact's effect values; only the damage effect can change after construction.
 */
using UnityEngine;

public class ArtifactEffect
{
    public ArtifactEffect(float effectValue, float baseDamageEffect, float damageEffect)
    {
        this.MainEffect = effectValue;

        this.BaseDamageEffect = baseDamageEffect;
        this.DamageEffect = damageEffect;
    }

    public float MainEffect { get; private set; }
    public float BaseDamageEffect { get; private set; }
    public float DamageEffect { get; private set; }

    public void UpdateDamage(float newModifier)
    {
        // Always scales from the base, so modifiers do not compound: base 10 with 1.5 gives 15,
        // and a later call with 2 gives 20, not 30.
        this.DamageEffect = this.BaseDamageEffect * newModifier;
    }
}
