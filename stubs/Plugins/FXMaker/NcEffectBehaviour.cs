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
    /// Tells every NcEffectBehaviour on target and below it (inactive ones too) the new speed rate.
    /// </summary>
    public static void AdjustSpeedRuntime(GameObject target, float fSpeedRate)
    {
        NcEffectBehaviour[] effects = target.GetComponentsInChildren<NcEffectBehaviour>(true);
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].OnUpdateEffectSpeed(fSpeedRate, true);
        }
    }
}
