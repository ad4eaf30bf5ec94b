/*
 * Plays named UI particle effects under a parent transform. An existing child with that name is
 * replayed. Otherwise the prefab "Effect/UI/" plus the name is loaded, instantiated at the
 * parent's local origin and named after the effect so later calls reuse it. Playing starts every
 * particle system in the node's hierarchy.
 */
using UnityEngine;

public class UIEffectComp
{
    public UIEffectComp()
    {

    }

    public void Play(Transform parent,string name)
    {
        // A null or empty name does nothing.
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        var node = parent.Find(name);
        if (null != node)
        {
            Play(node);
            return;
        }
        // The load may finish later; a null prefab, or a copy an earlier play's load has added by
        // then, is ignored without error.
        ResourceLoader.Load<GameObject>("Effect/UI/" + name, prefab =>
        {
            if(prefab == null || null != parent.Find(name))
            {
                return;
            }
            var obj = GameObject.Instantiate(prefab);
            obj.transform.parent = parent;
            // Naming the copy after the effect is what lets parent.Find reuse it on the next call
            // instead of loading again.
            obj.name = name;
            obj.transform.localPosition = Vector3.zero;
            Play(obj.transform);
        });
    }

    void LoadFinish(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        obj = GameObject.Instantiate(obj);
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = Vector3.zero;
    }

    void Play(Transform trans)
    {
         var particles =  trans.GetComponentsInChildren<ParticleSystem>();
         for(int i =0; i < particles.Length; i++)
         {
             // GetComponentsInChildren already includes every nested system, so each is played
             // alone to avoid starting children twice.
             particles[i].Play(false);
         }
    }
}
