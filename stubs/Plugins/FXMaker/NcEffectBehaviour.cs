// Stand-in for FX Maker (effect plug-in): NcEffectBehaviour, the base of its effect scripts, with the runtime
// effect-speed change.
using UnityEngine;

public class NcEffectBehaviour : MonoBehaviour
{
    /// <summary>
    /// Called when the effect's speed changes (bRuntime: while it plays).
    /// </summary>
    public virtual void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
    {
    }

    /// <summary>
    /// Runs every particle system on target and below it (inactive ones too) at the new speed rate and tells every
    /// NcEffectBehaviour there.
    /// </summary>
    public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
    {
        foreach (ParticleSystem particle in target.GetComponentsInChildren<ParticleSystem>(true))
        {
            particle.playbackSpeed = fSpeedRate;
        }
        NcEffectBehaviour[] effects = target.GetComponentsInChildren<NcEffectBehaviour>(true);
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].OnUpdateEffectSpeed(fSpeedRate, true);
        }
    }
}
