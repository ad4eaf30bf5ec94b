/*
 * Draws a BattleUnit and turns stored input into movement. Init stores the unit and starts an
 * asynchronous model load. The load callback instantiates the prefab under this object, looks up
 * named attach points, picks up the Animator, and for the local unit wires the follow camera and
 * the skill range projectors. Move only records joystick input, which FixedUpdate applies through
 * UnitCalc.Move, while LateUpdate drops footprints during run clips. OnEquip swaps weapon models
 * kept under WeaponTrans and loads any it has not seen yet.
 */
using System;
using System.Collections.Generic;
using Zalvevex.RPG.GameClient;
using UltimateJoystickExample.ThirdPerson;
using UnityEngine;
using UnityEngine.AI;

//英雄渲染
public class UnitVisual : MonoBehaviour
{
    public BattleUnit Unit { get; private set; }
    public Transform EmitTrans { get; private set; }
    public Transform FootTrans { get; private set; }
    public Transform HeadTrans { get; private set; }
    public Transform BodyTrans { get; private set; }
    public Transform GunTrans { get; private set; }
    public Transform HandTrans { get; private set; }
    public Transform TreeTrans { get; private set; }//行走刚体
    public Transform WeaponTrans { get; private set; }//武器模型
    public Projector[] SkillProjectors { get; private set; }
    public Projector RangeProjector { get; private set; }
    private Animation _anim;
    /// <summary>
    /// Weapon instances loaded so far, each named after its model so that OnEquip can match it by
    /// name.
    /// </summary>
    private List<Transform> _weapons = new List<Transform>();
    public float feetIntervalSeconds;
    public float feetPassedSeconds;
    public Animator _animator;
    bool _isMove = false;
    /// <summary>
    /// Last input stored by Move; FixedUpdate applies it every step until Move is called again.
    /// </summary>
    UnityEngine.Vector2 _moveDir;

    public Animation GetAnimation()
    {
        return _anim;
    }

    public Animator GetAnimator()
    {
        return _animator;
    }

    public void Init(BattleUnit unit)
    {
        feetIntervalSeconds = 0.5f;
        feetPassedSeconds = 0;

        Unit = unit;

        LoadObj();
    }

    void LoadObj()
    {
        string name = RpgMeta.GetModelName(Unit.Id);
        ResourceLoader.Load<GameObject>(name, LoadHeroCallBack);
    }

    private void LoadHeroCallBack(GameObject prefab)
    {
        GameObject obj = GameObject.Instantiate(prefab);
        // position and rotation are world values, so the model starts at the unit's spawn pose
        // whatever this object's transform is.
        obj.transform.parent = transform;
        obj.transform.position = Unit.InitPosition;
        obj.transform.rotation = Unit.InitRotation;
        obj.transform.localScale = Vector3.one;
        obj.name = "player";

        TreeTrans = obj.transform;
        // The prefab must carry a NavMeshAgent, or this line and its re-enable below throw; the
        // agent is off while the attach points are found and LateUpdate runs once.
        TreeTrans.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        EmitTrans = FindChildren(obj.transform, "emit");
        HeadTrans = FindChildren(obj.transform, "head");
        BodyTrans = FindChildren(obj.transform, "body");
        FootTrans = FindChildren(obj.transform, "foot");
        GunTrans = FindChildren(obj.transform, "HH_wuqi");
        HandTrans = FindChildren(obj.transform, "HH_shou");
        WeaponTrans = FindChildren(obj.transform, "HH_Weapon_R");
        // Searches from this object downward, inactive children included, and keeps the first
        // Animator found.
        _animator = transform.GetComponentInChildren<Animator>(true);
        LateUpdate();
        TreeTrans.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

        // The prefab must also carry a Character component, which is tagged with the unit's Id.
        Character character = obj.GetComponent<Character>();
        character.EntityId = Unit.Id;

        // For the local unit only, the scene must contain an object named FreeLookCamera, which
        // then follows the model.
        if (Unit.IsMe())
        {
            //给相机添加对象
            GameObject.Find("FreeLookCamera").GetComponent<UltimateJoystickExample.ThirdPerson.FreeLookCam>().SetTarget(TreeTrans);
            TreeTrans.GetComponent<UltimateJoystickExample.ThirdPerson.ThirdPersonCharacter>().Unit = Unit;

            // There is one slot per SkillPosEnum value, filled from children named skill plus the
            // value, for example skill2. Indexing by (int)pos requires the values to run from 0 to
            // count-1, and missing children leave null slots.
            var enumValues = Enum.GetValues(typeof(SkillPosEnum));
            SkillProjectors = new Projector[enumValues.Length];
            foreach (SkillPosEnum pos in enumValues)
            {
                Transform skill = FindChildren(TreeTrans, "skill" + (int)pos);
                if (null != skill)
                {
                    SkillProjectors[(int)pos] = skill.GetComponent<Projector>();
                }
            }
            Transform range = FindChildren(TreeTrans, "range");
            if (null != range)
            {
                RangeProjector = range.GetComponent<Projector>();
            }
        }
    }

    public bool IsActive()
    {
        if (null != TreeTrans)
        {
            // Reads the SkinnedMeshRenderer on the second child of the model's first child, so the
            // result depends on that prefab layout; before the model loads it is false.
            return TreeTrans.GetChild(0)
                   .GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled;
        }
        return false;
    }

    public void LookAt(Vector3 pos)
    {
        // Moves the target to the model's own height, so LookAt turns the model about the vertical
        // axis only.
        pos.Set(pos.x, TreeTrans.position.y, pos.z);
        TreeTrans.LookAt(pos);
    }

    public void SetRange(SkillPosEnum pos)
    {
        // SkillProjectors is set only for the local unit. Both projectors get the skill distance
        // as orthographicSize, which is half the projected size, so range 5 covers a 10 by 10
        // area.
        BattleSkill skill = Unit.SkillCmp.GetSkill(pos);
        if (skill == null)
        {
            return;
        }
        float range = RpgMeta.GetSkillDistance(skill.Id);
        if (null != SkillProjectors[(int)pos])
        {
            SkillProjectors[(int)pos].orthographicSize = range;
        }
        if (null != RangeProjector)
        {
            RangeProjector.orthographicSize = range;
        }
    }

    /// <summary>
    /// Runs right after the model is instantiated too, when the Animator may report no clip yet
    /// (no footprint then); before the model has loaded there is no Animator and it does nothing.
    /// </summary>
    private void LateUpdate()
    {
        feetPassedSeconds += Time.deltaTime;
        if (null == _animator)
        {
            return;
        }

        AnimatorClipInfo[] c = _animator.GetCurrentAnimatorClipInfo(0);
        string curClipName = c.Length > 0 ? c[0].clip.name : "";
        // feetPassedSeconds keeps counting between runs, so the first running frame after a pause
        // of 0.5 s or more drops a print at once; after that, prints come at least 0.5 s apart.
        if (curClipName.Contains("Run") && feetPassedSeconds >= feetIntervalSeconds)
        {
            feetPassedSeconds = 0;
            Vector3 pos = new Vector3(Unit.Position.x, 0.1f, Unit.Position.z);
            // Pitch 90 lays the print flat, and the z turn follows the unit's facing; the print
            // sits 0.1 above y 0.
            Quaternion rot = Quaternion.Euler(90, 0, -Unit.Rotation.eulerAngles.y);
            GameMaster.Master.Battle.Footprint.AddFootprint(pos, rot);
        }
    }

    public static Transform FindChildren(Transform trans, string name)
    {
        // GetComponentsInChildren includes trans itself and inactive children; the first exact
        // name match wins, and null means no match.
        Transform[] ts = trans.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < ts.Length; i++)
        {
            if (ts[i].name.Equals(name))
            {
                return ts[i];
            }
        }
        return null;
    }

    public Transform GetTrans(VisualPartEnum pos)
    {
        // A missing GunTrans is only logged; the requested transform is still returned and may be
        // null, while an unlisted enum value throws.
        if (GunTrans == null)
        {
            Debug.Log("无挂点");
        }
        switch (pos)
        {
        case VisualPartEnum.Head:
            return HeadTrans;
        case VisualPartEnum.Emit:
            return EmitTrans;
        case VisualPartEnum.Body:
            return BodyTrans;
        case VisualPartEnum.Foot:
            return FootTrans;
        case VisualPartEnum.Hand:
            return HandTrans;
        case VisualPartEnum.Gun:
            return GunTrans;
        default:
            throw new ArgumentOutOfRangeException("pos", pos, null);
        }
    }

    public void OnEquip(int equipId)
    {
        equip meta = GameMaster.Master.Meta.Get<equip>(equipId);
        // Only weapon-part equipment that has a model name changes anything; other equipment
        // leaves the shown weapons as they are.
        if (meta != null && meta.part == (int)EquipTypeEnum.Weapon)
        {
            string name = meta.wpmodel;
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            bool have = false;
            // Shows each loaded weapon whose name matches and hides the rest, so a match needs no
            // load.
            for (int i = 0; i < _weapons.Count; i++)
            {
                if (_weapons[i].name.Equals(name))
                {
                    have = true;
                    _weapons[i].gameObject.SetActive(true);
                }
                else
                {
                    _weapons[i].gameObject.SetActive(false);
                }
            }

            if (!have)
            {
                // Loads are asynchronous, so two quick calls before a load finishes can add the
                // same weapon twice; each loaded weapon hides the others.
                ResourceLoader.Load<GameObject>("weaponModel/" + name, prefab =>
                {
                    // A null prefab adds nothing, and the weapons hidden above stay hidden.
                    if (prefab == null)
                    {
                        return;
                    }
                    GameObject o = GameObject.Instantiate(prefab);
                    o.name = name;
                    o.transform.parent = WeaponTrans;
                    o.transform.localScale = Vector3.one;
                    o.transform.localRotation = Quaternion.identity;
                    o.transform.localPosition = Vector3.zero;
                    for (int i = 0; i < _weapons.Count; i++)
                    {
                        _weapons[i].gameObject.SetActive(false);
                    }
                    _weapons.Add(o.transform);
                });
            }
        }
    }

    private void LoadFinish(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        obj = GameObject.Instantiate(obj);
        obj.transform.localScale = Vector3.one;
        obj.transform.parent = WeaponTrans;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = Vector3.zero;
    }

    public void Move(UnityEngine.Vector2 vec, bool isMove)
    {
        // Only stores the input; nothing moves until the next FixedUpdate.
        _moveDir = vec;
        _isMove = isMove;
    }

    public void DoUpdate(float dt)
    {

    }

    void FixedUpdate()
    {
        DoMove(_moveDir, _isMove);
    }

    void DoMove(UnityEngine.Vector2 vec, bool isMove)
    {
        // While the unit is dead or blocked by a skill, nothing changes, not even the animation
        // speed.
        if (Unit.AttrCmp.IsDie())
        {
            return;
        }
        if(Unit.SkillCmp.BlockTime > 0)
        {
            return;
        }
        // Input of magnitude 0.2 or less counts as standing still.
        if (isMove && vec.magnitude > 0.2)
        {
            Unit.AnimSmCmp.SetSpeed(1);
            // Vector2.Angle gives 0 to 180 degrees from straight up, and the sign comes from x:
            // input (1,0) gives yaw 90, (-1,0) gives -90, and (0,-1) gives 180.
            float angle = UnityEngine.Vector2.Angle(vec, new UnityEngine.Vector3(0, 1, 0));
            if (vec.x < 0)
            {

                angle = -angle;
            }

            UnitCalc.Move(Unit, Quaternion.Euler(0, angle, 0));
        }
        else
        {
            Unit.AnimSmCmp.SetSpeed(0);
        }
    }
}
