/*
 * Fires skill projectiles and runs each one from launch to impact. Shoot picks a launch mode from
 * the skill's arm type. Create then takes a pooled entity made for the same skill id, or builds a
 * new one, and the entity's Shoot methods set its start point, flight time and path before Init
 * arms it. Each Update moves every live bullet through delay, flight and a short explosion that
 * applies damage and plays an effect. Bullets flagged Disappeared then move from the live list
 * back to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletComp
{
    /// <summary>
    /// One projectile tied to a single skill id for its whole life; its model is loaded once in the
    /// constructor and kept across reuse from the pool.
    /// </summary>
    private class BulletEntity
    {
        private enum BulletStatus
        {
            Ready,
            Delay,
            Flying,
            Exploding,
        }

        /// <summary>
        /// Starts as Ready, the enum's default, so a freshly built entity does nothing in Update
        /// until a Shoot call runs Init.
        /// </summary>
        private  BulletStatus _status;
        private  float        _totalTime;
        private  Vector3      _startPos;
        private  int          _camp;
        private  Vector3      _currPos;
        private  BattleUnit   _target;

        private bool          _waiting;
        private float         _delay;
        private float         _time;
        private PathTypeEnum  _path;
        private Vector3       TargetPos;

        /// <summary>
        /// Coefficients of the height curve y(t) = para_a·t² + para_b·t + para_c used by the
        /// parabola path; they are set only for that path.
        /// </summary>
        private float para_a = 0, para_b = 0, para_c = 0;

        /// <summary>
        /// XZ end point of the arc, which is TargetPos flattened.
        /// </summary>
        private Vector2 paraXZ = Vector2.one;
        private Vector2 _tempXZ = Vector2.zero;

        public BulletEntity(int skillId)
        {
            SkillId = skillId;
            LoadTrans();
        }

        public int SkillId { get; private set; }
        private BattleUnit Attacker { get; set; }
        private BattleSkill Skill { get; set; }

        // 向某个位置射击子弹
        public void ShootPos(BattleUnit attacker, Vector3 targetPos)
        {
            Attacker  = attacker;
            TargetPos = targetPos;

            VisualPartEnum bindPos = RpgMeta.GetSkillBindPosition(SkillId);

            _startPos = attacker.Visual.GetTrans(bindPos).position;
            _currPos  = _startPos;

            float distance = (_startPos - targetPos).magnitude;
            // Flight time uses the distance capped at the skill's range, but the bullet still ends
            // at targetPos. Example: 12 units to the target, range 10 and speed 5 give 10 / 5 = 2
            // seconds.
            distance       = Mathf.Min(distance, RpgMeta.GetSkillDistance(SkillId));
            _totalTime     = distance / RpgMeta.GetBulletSpeed(SkillId);
            _camp          = attacker.Camp;

            Init();
        }

        // 朝某个方向射击子弹
        public void ShootDir(BattleUnit attacker, Vector3 targetDir)
        {
            VisualPartEnum bindPos = RpgMeta.GetSkillBindPosition(SkillId);
            _startPos = attacker.Visual.GetTrans(bindPos).position;

            // The aim point is the skill range along the direction, measured from the attacker's
            // ground position but at launch height, so the straight path stays level.
            Vector3 targetPos = new Vector3(attacker.Position.x, _startPos.y, attacker.Position.z) + targetDir.normalized * RpgMeta.GetSkillDistance(SkillId);

            ShootPos(attacker, targetPos);
        }

        // 朝敌方一个具体的单位射击子弹 锁定
        public void ShootTarget(BattleUnit attacker, BattleUnit target)
        {
            // Stored before ShootPos so that Explode can force this unit into the hit list even
            // when it is not among the units found in range.
            _target = target;

            ShootPos(attacker, target.Position);
        }

        private void Init()
        {
            Disappeared = false;
            // The skill is looked up on the attacker, so Attacker must already be set, which
            // ShootPos does first.
            Skill = Attacker.SkillCmp.GetSkill(SkillId);
            _status = BulletStatus.Delay;
            _delay  = Skill.BulletDelay;
            _time   = 0;
            _path   = GetPathType();

            // Trans loads asynchronously and may still be null; when present, the model waits
            // hidden at the start point until the delay ends.
            if (null != Trans)
            {
                Trans.transform.position = _startPos;
                Trans.gameObject.SetActive(false);
            }

            // The curve starts at launch height and reaches 0 at t = _totalTime: with c = s, -a·T²
            // + (a·T - s/T)·T + s = 0. Example: gravity 10 gives a = 10 / 2 · 0.4 = 2; with T = 2
            // and start height 1.5, b = 4 - 0.75 = 3.25, so y(2) = -8 + 6.5 + 1.5 = 0, and the
            // peak is at t = b / 2a ≈ 0.81.
            if (_path == PathTypeEnum.Parabola)
            {
                float s0= _startPos.y;
                float s1 = 0;
                float s = s0 - s1;

                float t = _totalTime;
                float a = RpgMeta.GetBulletGravity(SkillId) / 2 * 0.4f;
                para_a = -a;
                para_b = a * t - s / t;
                para_c = _startPos.y;

                paraXZ.Set(TargetPos.x, TargetPos.z); 
            }
        }
        private Transform Trans { get; set; }

        public void Update(float dt)
        {
            // Ready bullets are idle, either not yet shot or already finished.
            if (_status == BulletStatus.Ready) return;

            // The checks below run in order in the same call, so one frame can pass from Delay
            // into Flying and, for a path that lands at once, into Exploding; _time is reset at
            // each change so each phase counts from its own start.
            _time += dt;

            if (_status == BulletStatus.Delay && _time >= _delay)
            {
                _time = 0;
                _status = BulletStatus.Flying;

                if (null != Trans)
                    Trans.gameObject.SetActive(true);

            }

            if (_status == BulletStatus.Flying && Fly(_time, dt))
            {
                _time = 0;
                _status = BulletStatus.Exploding;
                Explode();
            }

            // Exploding lasts 0.2 seconds; since _time was just reset, it never ends in the frame
            // the explosion starts.
            if (_status == BulletStatus.Exploding && _time >= 0.2f)
            {
                _status = BulletStatus.Ready;
                Disappear();
            }
        }
       
        private bool Fly(float time, float dt)
        {
            if (Skill.Unit.IsMe())
            {
                Debug.LogWarning("me " + Skill.Id);
            }
            // With no path the bullet lands at once, at the attacker or at the aim point,
            // depending on the skill's explode center.
            if (_path == PathTypeEnum.None)
            {
                SkillExplodeCenter sec = RpgMeta.GetSkillExplodeCenter(Skill.Id);
                if (sec == SkillExplodeCenter.Attacker)
                {
                    _currPos = Attacker.Position;
                }  
                else
                {
                    _currPos = TargetPos;
                }
                return true;
            }
            else if (_path == PathTypeEnum.Line)
            {
                return FlyLine(time, dt);
            }
            else if (_path == PathTypeEnum.Parabola)
            {
                return FlyParabola(time, dt);
            }
            // Any other path value also ends flight at once, at the current position.
            return true;
        }


        private void Explode()
        {
            // Units are gathered around the landing point using the attacker's facing at impact
            // time, then narrowed to valid targets.
            List<BattleUnit> targets = UnitCalc.GetUnitsInSkillRange(Skill, _currPos, Attacker.Trans.forward);
            targets.RemoveAll(u => !Skill.CanBeTarget(u));

            // bullet这个最大攻击人数是技能最大目标数量和子弹本身的攻击人数
            int maxHitCount = RpgMeta.GetSkillMaxHitCount(Skill.Id);
            // Trimming drops entries from the front of the list. Example: a cap of 3 with 5 units
            // found removes the first two.
            while (targets.Count > maxHitCount)
            {
                targets.RemoveAt(0);
            }

            // 一定要伤害到的
            if(_target != null && !targets.Contains(_target))
            {
                // If the list is already full, one entry is dropped so the locked target fits
                // within the cap; with a cap of 0 the locked target is the only one hit.
                if (targets.Count > 0 && targets.Count == maxHitCount)
                    targets.RemoveAt(0);

                targets.Add(_target);
            }

            Skill.DoHurt(Attacker, targets);

            // Start play explode effect
            string effectName = RpgMeta.GetSkillExplodeEffectName(Skill.Id);
            // The effect plays on the attacker's feet or at the landing point, with a duration of
            // 3 in both cases.
            if (!string.IsNullOrEmpty(effectName))
            {
                SkillExplodeCenter expCenter = RpgMeta.GetSkillExplodeCenter(Skill.Id);
                if (expCenter == SkillExplodeCenter.Attacker)
                {
                    Attacker.EffectCmp.PlayEffect(VisualPartEnum.Foot, effectName, 0, 3f);
                }   
                else
                {
                    Attacker.EffectCmp.PlayEffect(_currPos, effectName, 0, 3f);
                }      
            }
            // End play explode effect
        }

        /// <summary>
        /// Set by Disappear and cleared by Init; BulletComp.Update reads it to return the entity to
        /// the pool.
        /// </summary>
        public bool Disappeared { get; set; }

        private void Disappear()
        {
            if (null != Trans)
                Trans.gameObject.SetActive(false);

            Disappeared = true;
        }


        private bool FlyLine(float time, float dt)
        {
            // Position moves at constant speed from start to aim point; the clamped fraction holds
            // it at the target once time passes _totalTime.
            _currPos = Vector3.Lerp(_startPos, TargetPos, Mathf.Clamp01(time / _totalTime));
            
            if(null != Trans)
            {
                Trans.LookAt(TargetPos);
                Trans.transform.position = _currPos;
            }
            

            if (time >= _totalTime)
                return true;

            // 检测下一个周围的单位是否已经到达
            float distance;
            BattleUnit nearUnit = FindComp.FindNearestUnit(_currPos, FindComp.GetOppoUnits(_camp), out distance);
            // FindNearestUnit returns a squared XZ distance, so < 1 means a living opposing unit
            // within 1 unit on the ground plane; this ends flight early even on a unit that was
            // not the aim.
            if (nearUnit != null && distance < 1) 
                return true;

            return false;
        }

        private bool FlyParabola(float time, float dt)
        {           
            
            // Only the model moves along the arc; _currPos keeps its launch value during flight
            // and becomes TargetPos on landing, so impact is always at the aim point.
            if (null != Trans)
            {                
                float t = Mathf.Clamp(time, 0, _totalTime);
                _tempXZ.Set(_startPos.x, _startPos.z);
                // XZ runs linearly from start to end while height follows the curve from Init; t
                // is clamped so the model rests at the end point.
                _tempXZ = Vector2.Lerp(_tempXZ, paraXZ, t / _totalTime);

                float y = para_a * t * t + para_b * t + para_c;

                Trans.transform.position = new Vector3(_tempXZ.x, y, _tempXZ.y);
            }
            
            if(time >= _totalTime)
            {
                _currPos = TargetPos;
                return true;
            }

            return false;
        }

        void LoadTrans()
        {
            string prefab = RpgMeta.GetBulletModelName(SkillId);
            // Skills without a bullet model leave Trans null; the bullet still flies and explodes
            // with nothing shown.
            if (!string.IsNullOrEmpty(prefab))
           {
                ResourceLoader.Load<GameObject>("Effect/" + prefab, LoadObjCallBack);
            }
        }

        private void LoadObjCallBack(GameObject assetObj)
        {
            if (null == assetObj) return;

            // The copy goes under the battle's bullet root with its local transform reset; Init
            // sets its world position for each shot.
            Trans = GameObject.Instantiate<Transform>(assetObj.transform).transform;
            Trans.parent = BattleController.Instance.BulletTrans;
            Trans.localScale = Vector3.one;
            Trans.localPosition = Vector3.zero;
            Trans.localRotation = Quaternion.identity;
        }

        PathTypeEnum GetPathType()
        {
            return (PathTypeEnum)RpgMeta.GetBulletPathType(SkillId);
        }
    }

    /// <summary>
    /// Bullets updated each frame.
    /// </summary>
    private List<BulletEntity> _bullets  = new List<BulletEntity>();
    /// <summary>
    /// Finished bullets kept for reuse, searched by skill id in Create.
    /// </summary>
    private List<BulletEntity> _pool     = new List<BulletEntity>();
    /// <summary>
    /// Scratch list so finished bullets are removed after the update loop rather than while
    /// indexing through _bullets.
    /// </summary>
    private List<BulletEntity> _willDelete = new List<BulletEntity>();

    public BulletComp()
	{

	}

    public void Update(float dt)
    {
        for (int i = 0; i < _bullets.Count; i++)
        {
            _bullets[i].Update(dt);
            if (_bullets[i].Disappeared)
            {
                _willDelete.Add(_bullets[i]);
            }
        }

        for (int i = 0; i < _willDelete.Count; i++)
        {
            _pool.Add(_willDelete[i]);
            _bullets.Remove(_willDelete[i]);
        }
        _willDelete.Clear();
    }

    private BulletEntity Create(int skillId)
    {
        // Reuse needs a matching skill id because the entity's model and skill lookups are tied to
        // it.
        BulletEntity bullet = _pool.Find(e => e.SkillId == skillId);
        if (bullet == null)
        {
            bullet = new BulletEntity(skillId);
        }
        else
        {
            _pool.Remove(bullet);
        }

        _bullets.Add(bullet);
        return bullet;
    }

    // ----------------------- Start shoot -----------------

    void ShootPos(BattleUnit attacker, BattleSkill skill, Vector3 targetPos)
    {
        BulletEntity bullet = Create(skill.Id);
        bullet.ShootPos(attacker, targetPos);
    }

    void ShootDir(BattleUnit attacker, BattleSkill skill, Vector3 targetDir)
    {
        BulletEntity bullet = Create(skill.Id);
        bullet.ShootDir(attacker, targetDir);
    }

    void ShootTarget(BattleUnit attacker, BattleSkill skill, BattleUnit target)
    {
        // Turns the attacker toward the target before launch; Explode later reads the attacker's
        // forward for the range shape.
        attacker.Trans.LookAt(target.Position);

        BulletEntity bullet = Create(skill.Id);
        bullet.ShootTarget(attacker, target);
    }

    /// <summary>
    /// targetPos 是鼠标的目标点
    /// </summary>
    public void Shoot(BattleUnit attacker, BattleSkill skill, Vector3 targetPos)
    {
        BattleSkill.SkillArmType armType = skill.GetArmType();

        if (armType == BattleSkill.SkillArmType.Enemy)                             
        {
            float distance;
            BattleUnit targetUnit = FindComp.FindNearestUnit(attacker.Position, skill.GetAlternativeTargets(), out distance);

            float maxDistance = RpgMeta.GetSkillDistance(skill.Id);
            // FindNearestUnit returns a squared distance, so it is compared with the squared range.
            // No shot is fired when no target is in range.
            if (targetUnit != null && maxDistance * maxDistance > distance)
            {
                ShootTarget(attacker, skill, targetUnit);
            }
        }
        else if (armType == BattleSkill.SkillArmType.Pos)
        {
            Vector3 dir = targetPos - attacker.Position;

            float skillDistance = RpgMeta.GetSkillDistance(skill.Id);
            // Aim points beyond the skill range are pulled back along the same direction. Example:
            // range 10 and an offset of (12, 0, 16), length 20, give attacker + (6, 0, 8).
            if(dir.sqrMagnitude > skillDistance * skillDistance)
            {
                targetPos = attacker.Position + dir.normalized * skillDistance;
            }

            ShootPos(attacker, skill, targetPos);
        }
        else if (armType == BattleSkill.SkillArmType.Dir)                         
        {
            // Only the direction matters here; ShootDir normalizes it and takes the distance from
            // the skill range.
            Vector3 dir = targetPos - attacker.Position;
            ShootDir(attacker, skill, dir);
        }
        else if (armType == BattleSkill.SkillArmType.Self)                         
        {
            // Self skills lock onto the attacker, so the locked-target rule in Explode always puts
            // the caster in the hit list.
            ShootTarget(attacker, skill, attacker);
        }
    }

    // ----------------------- End shoot -----------------
}
