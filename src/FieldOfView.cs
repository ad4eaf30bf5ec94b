using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the local player's unit, on its "VisionBase" child (base view) and, with lightView
/// set, on its "VisionLight" child (the flashlight). Each frame, and whenever UpdateView is
/// called, it lists the root transforms of the units and ground pickups inside the view and
/// raises the static events with the full lists: FogCoverable and LightCoverable show what is
/// listed. Views on other units' models raise nothing.
/// </summary>
public class FieldOfView : MonoBehaviour
{
    /// <summary>Units and pickups in the base view.</summary>
    public static event System.Action<List<Transform>> OnTargetsVisibilityChange;
    /// <summary>Units and pickups in the flashlight's view.</summary>
    public static event System.Action<List<Transform>> OnTargetsVisibilityChange2;
    /// <summary>Pickups close enough to be picked up (reported by the base view).</summary>
    public static event System.Action<List<Transform>> OnGoodsChange;

    /// <summary>
    /// Set on the flashlight's view; otherwise this is the base view.
    /// </summary>
    [SerializeField]
    bool lightView;

    /// <summary>
    /// Reach of the flashlight. The base view reaches as far as the unit's 视野 attribute.
    /// </summary>
    [SerializeField]
    float viewRadius = 10f;

    /// <summary>
    /// Opening of the view around the object's forward, in degrees; 360 sees all around.
    /// </summary>
    [SerializeField, Range(0, 360)]
    float viewAngle = 360f;

    /// <summary>
    /// Pickups within this distance of the base view are reachable.
    /// </summary>
    [SerializeField]
    float reachRadius = 2f;

    void Update()
    {
        UpdateView();
    }

    void OnDisable()
    {
        // The flashlight switched off lights nothing any more.
        if (lightView && GetMyUnit() != null && OnTargetsVisibilityChange2 != null)
        {
            OnTargetsVisibilityChange2(new List<Transform>());
        }
    }

    /// <summary>
    /// Recomputes the view at once and raises its events.
    /// </summary>
    public void UpdateView()
    {
        BattleUnit unit = GetMyUnit();
        if (unit == null)
        {
            return;
        }
        BattleController battle = GameMaster.Master.Battle;

        float radius = lightView ? viewRadius : (float)unit.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_视野);
        List<Transform> visible = new List<Transform>();
        List<Transform> reachable = new List<Transform>();

        for (int i = 0; i < battle.Units.Count; i++)
        {
            Transform trans = battle.Units[i].Trans;
            if (trans != null && IsInView(trans, radius))
            {
                visible.Add(trans);
            }
        }

        // The pickups: GoodsComp's objects and those GoodsManager dropped on the goods points.
        List<Transform> goods = new List<Transform>();
        if (battle.Goods != null)
        {
            for (int i = 0; i < battle.Goods.Trans.childCount; i++)
            {
                goods.Add(battle.Goods.Trans.GetChild(i));
            }
        }
        foreach (GameObject dropped in GoodsManager.reachableGoods.Values)
        {
            if (dropped != null)
            {
                goods.Add(dropped.transform);
            }
        }
        foreach (Transform trans in goods)
        {
            if (!trans.gameObject.activeSelf || trans.gameObject.layer != (int)Layer.item)
            {
                continue;
            }
            if (IsInView(trans, radius))
            {
                visible.Add(trans);
            }
            if (!lightView && FlatDistance(trans) <= reachRadius)
            {
                reachable.Add(trans);
            }
        }

        if (lightView)
        {
            if (OnTargetsVisibilityChange2 != null)
            {
                OnTargetsVisibilityChange2(visible);
            }
            return;
        }
        if (OnTargetsVisibilityChange != null)
        {
            OnTargetsVisibilityChange(visible);
        }
        if (OnGoodsChange != null)
        {
            OnGoodsChange(reachable);
        }
    }

    /// <summary>
    /// The local player's unit when this view sits on its model, else null.
    /// </summary>
    BattleUnit GetMyUnit()
    {
        if (GameMaster.Master == null || GameMaster.Master.Battle == null)
        {
            return null;
        }
        UnitVisual visual = GetComponentInParent<UnitVisual>();
        if (visual == null || visual.Unit == null || !visual.Unit.IsMe())
        {
            return null;
        }
        return visual.Unit;
    }

    /// <summary>
    /// Within the radius on the ground plane and within the opening around forward.
    /// </summary>
    bool IsInView(Transform target, float radius)
    {
        if (FlatDistance(target) > radius)
        {
            return false;
        }
        Vector3 dir = target.position - transform.position;
        dir.y = 0;
        if (viewAngle >= 360f || dir.sqrMagnitude <= 0f)
        {
            return true;
        }
        Vector3 forward = transform.forward;
        forward.y = 0;
        return Vector3.Angle(forward, dir) <= viewAngle / 2f;
    }

    float FlatDistance(Transform target)
    {
        Vector3 dir = target.position - transform.position;
        dir.y = 0;
        return dir.magnitude;
    }
}
