/*
 * Shows or hides an object's mesh from two field-of-view visibility lists and reports whether it
 * is in the goods reach list. Each of three static FieldOfView events replaces one flag with
 * whether this transform is in the latest list, and Update turns the flags into renderer state and
 * pushes reachability to the battle's goods manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightCoverable : MonoBehaviour
{
    public GoodsComp.GoodsData data;
    MeshRenderer renderer;
    bool isVisibleBase;
    bool isVisibleLight;
    bool isReachable;
    string id;

    void Start()
    {
        renderer = gameObject.GetComponent<MeshRenderer>();
        isVisibleBase = false;
        isVisibleLight = false;
        isReachable = false;
        // Subscribing in Start means lists raised earlier are missed; all flags stay false until
        // the next event.
        FieldOfView.OnTargetsVisibilityChange += FieldOfViewOnTargetsVisibilityChange;
        FieldOfView.OnTargetsVisibilityChange2 += FieldOfViewOnTargetsVisibilityChange2;
        FieldOfView.OnGoodsChange += FieldOfViewOnGoods;
    }

    void Update()
    {
        if(isVisibleBase || isVisibleLight)
            renderer.enabled = true;
        else
            renderer.enabled = false;
        id = this.gameObject.name;
        // Pushed every frame, not only when the flag changes, so the goods list follows the latest
        // reachability callback. Pickups dropped by GoodsManager have no data.
        if (null != data)
            GameMaster.Master.Battle.Goods.SetReachable(data, isReachable);
    }

    void OnDisable()
    {
        // Disabling pushes the last known reachability once more, as Update no longer runs.
        if (null != data)
        {
            GameMaster.Master.Battle.Goods.SetReachable(data, isReachable);
        }
    }

    void OnDestroy()
    {
        // The events are static, so unsubscribing here stops them calling into a destroyed
        // component.
        FieldOfView.OnTargetsVisibilityChange -= FieldOfViewOnTargetsVisibilityChange;
        FieldOfView.OnTargetsVisibilityChange2 -= FieldOfViewOnTargetsVisibilityChange2;
        FieldOfView.OnGoodsChange -= FieldOfViewOnGoods;
    }

    void FieldOfViewOnTargetsVisibilityChange(List<Transform> newTargets)
    {
        isVisibleBase = newTargets.Contains(this.transform);
    }

    void FieldOfViewOnTargetsVisibilityChange2(List<Transform> newTargets)
    {
        isVisibleLight = newTargets.Contains(this.transform);
    }

    void FieldOfViewOnGoods(List<Transform> newTargets)
    {
        isReachable = newTargets.Contains(this.transform);
    }
}
