/*
 * Turns the four skill buttons into press, drag, long-press and release events and casts skills
 * from them. OnSkillMove feeds each button's pressed state and direction into its JoyEntity, which
 * keeps the gesture state and calls back into JoyComp with the skill slot as the first parameter.
 * The start and move handlers aim the skill's Note indicator at a computed target, the end handler
 * casts through the player's SkillCmp and hides the indicator, and a long press opens a tips
 * panel. Init must run before OnSkillMove, and each handler acts on GameMaster.Master.Battle.Me
 * and returns at once while it is null.
 */
using UnityEngine;

public class JoyComp
{
    public delegate void JoyEvent(Vector2 move, object param1, object param2);

    /// <summary>
    /// Detects edges in a button's samples, which must arrive once per frame because the long-press
    /// timer subtracts Time.deltaTime. IsPressed holds the previous pressed state, _moved records
    /// whether the direction ever differed from the press position, and _pressTime counts down the
    /// long-press delay.
    /// </summary>
    public class JoyEntity
    {
        JoyEvent _onStart;
        JoyEvent _onMove;
        JoyEvent _onEnd;
        ObjectDel _onLongPress;
        ObjectDel _onLongPressEnd;
        object _param1;
        bool _moved;

        public UltimateJoystick Stick;
        public bool IsPressed { get; set; }
        public Vector2 CurrMove { get; set; }

        float _pressTime;
        bool _longPressed;
        Vector2 _startPos;

        public JoyEntity(UltimateJoystick stick, JoyEvent onStart, JoyEvent onMove, JoyEvent onEnd,
            ObjectDel onLongPress, ObjectDel onLongPressEnd,
             object param1)
        {
            IsPressed = false;
            CurrMove = Vector2.zero;
            _onStart = onStart;
            _onMove = onMove;
            _onEnd = onEnd;
            _param1 = param1;
            Stick = stick;
            _onLongPress = onLongPress;
            _onLongPressEnd = onLongPressEnd;
            InitStick();
        }

        void OnStart(Vector2 move)
        {
            // The start callback always gets a zero vector, so the first aim always goes through
            // automatic targeting.
            _onStart(Vector2.zero, _param1, null);
        }

        void OnMove(Vector2 move)
        {
            _onMove(move, _param1, null);
        }

        /// <summary>
        /// The third callback argument is a boxed bool; a drag reports the last aim held while
        /// pressed (CurrMove), a tap without movement a zero vector so the target is found
        /// automatically.
        /// </summary>
        void OnEnd(Vector2 move)
        {
            if (_moved)
                _onEnd(move, _param1, _moved);
            else
                _onEnd(Vector2.zero, _param1, _moved);
        }

        void LongPress()
        {
            if (_onLongPress != null)
                _onLongPress(_param1);
        }

        void LongPressEnd()
        {
            if (_onLongPress != null)
                _onLongPressEnd(_param1);
        }

        public void OnJoyEvent(bool isPressed, Vector2 move)
        {
            // Press edge: remember the starting direction, reset the drag and long-press state and
            // start a 2-second long-press timer.
            if (!IsPressed && isPressed)//down
            {
                _startPos = move;
                IsPressed = true;
                _moved = false;
                _pressTime = 2f;
                _longPressed = false;
                OnStart(move);
            }

            // A sample counts as a drag only once it differs from the press position, so a stick
            // that starts off centre and then holds still is still a tap.
            if (isPressed && IsPressed && !move.Equals(_startPos))
            {
                _moved = true;
                CurrMove = move;
                OnMove(move);
            }
            

           // The long-press timer runs only while the button is held without dragging, and it
           // fires at most once per press.
           if (isPressed && !_moved && !_longPressed)
            {
                _pressTime -= Time.deltaTime;
                if (_pressTime < 0)
                {
                    LongPress();
                    _longPressed = true;
                }
            }

            // Release edge: an open long press is closed first, then OnEnd gets the last dragged
            // direction.
            if (!isPressed && IsPressed)//end
            {
                IsPressed = false;
                if(_longPressed)
                {
                    LongPressEnd();
                    _longPressed = false;
                }
                OnEnd(CurrMove);
            }
        }

        void InitStick()
        {
        }
    }

    Canvas _cvs;

    /// <summary>
    /// Init fills indices 0 to 3 with Skill_1 to Skill_4, while OnSkillMove and the two effect-name
    /// arrays index by (int)SkillPosEnum, so these orders must agree.
    /// </summary>
    JoyEntity[] joys = new JoyEntity[(int)SkillPosEnum.Skill_5];
    string[] effect_press = new string[] { "ui_gongjianniu", "ui_gongjianniu1", "ui_gongjianniu1", "ui_gongjianniu1" };
    string[] effect_release = new string[] { "ui_gongjianniu_r", "ui_gongjianniu_r1", "ui_gongjianniu_r1", "ui_gongjianniu_r1" };
    public BattleUnit Unit
    {
        get { return GameMaster.Master.Battle.Me; }
    }

    public JoyComp()
    {
    }

    public void Init()
    {
        _cvs = GameObject.Find("Canvas").GetComponent<Canvas>();

        joys[0] = new JoyEntity(TransHelper.FindComponent<UltimateJoystick>(_cvs.gameObject, "Skill0"),
            OnSkillEventStart, OnSkillEventMove, OnSkillEventEnd,
            OnSkillLongPress, OnSkillLongPressEnd,
            SkillPosEnum.Skill_1);

        joys[1] = new JoyEntity(TransHelper.FindComponent<UltimateJoystick>(_cvs.gameObject, "Skill1"),
            OnSkillEventStart, OnSkillEventMove, OnSkillEventEnd,
            OnSkillLongPress, OnSkillLongPressEnd,            
            SkillPosEnum.Skill_2);
        joys[2] = new JoyEntity(TransHelper.FindComponent<UltimateJoystick>(_cvs.gameObject, "Skill2"),
            OnSkillEventStart, OnSkillEventMove, OnSkillEventEnd,
            OnSkillLongPress, OnSkillLongPressEnd,
            SkillPosEnum.Skill_3);
        joys[3] = new JoyEntity(TransHelper.FindComponent<UltimateJoystick>(_cvs.gameObject, "Skill3"),
            OnSkillEventStart, OnSkillEventMove, OnSkillEventEnd,
            OnSkillLongPress, OnSkillLongPressEnd,
            SkillPosEnum.Skill_4);
    }

    public void OnSkillMove(SkillPosEnum skillPos, Vector3 moveVec, bool isOpen)
    {         
        // Only X and Z of moveVec are used, as the 2D stick direction; Skill_1 is forced to zero,
        // so it never counts as dragged and its release always takes the automatic-target path.
        Vector2 m = new Vector2(moveVec.x, moveVec.z);
        if (skillPos == SkillPosEnum.Skill_1)
            m = Vector2.zero;
        joys[(int)skillPos].OnJoyEvent(isOpen, m);
    }

    /// <summary>
    /// A direction shorter than 0.01 (squared length under 0.0001) means automatic aim. The unit
    /// from FindForwardUnit is used directly; with none, a position-armed skill falls back to the
    /// caster's own position and returns false, and any other skill aims straight ahead. Otherwise
    /// the direction is scaled by the skill distance, so (0.6, 0.8) with distance 5 targets 3 along
    /// X and 4 along Z from the caster.
    /// </summary>
    public bool GetSkillTargetPos(BattleSkill useSkill, Vector2 moveVec, out Vector3 pos)
    {

        Vector2 vec = new Vector2(moveVec.x, moveVec.y);
        float distance = RpgMeta.GetSkillDistance(useSkill.Id);
        if (vec.sqrMagnitude < 0.0001f)
        {
            float sqrDist;
            var target = FindComp.FindForwardUnit(useSkill, out sqrDist);
            if (target != null)
            {
                pos = target.Position;
                return true;
            }
            else
            {
                if (useSkill.GetArmType() == BattleSkill.SkillArmType.Pos)
                {                    
                    pos = useSkill.Unit.Position;
                    return false;
                }
                else
                {
                    vec.Set(useSkill.Unit.Trans.forward.x, useSkill.Unit.Trans.forward.z);
                    vec.Normalize();
                }
            }

        }
        vec *= distance;
        pos = useSkill.Unit.Position + new Vector3(vec.x, 0, vec.y);
        return true;

    }

    void OnSkillEventStart(Vector2 move, object param1, object param2)
    {
        if (Unit == null)
            return;

        SkillPosEnum pos = (SkillPosEnum)param1;

        BattleSkill skill = Unit.SkillCmp.GetSkill(pos);
        if (skill == null)
        {
            return;
        }        
        
        Vector3 targetPos;
        GetSkillTargetPos(skill, move, out targetPos);
        Vector2 off = new Vector2(targetPos.x - skill.Unit.Position.x, targetPos.z - skill.Unit.Position.z);
        // Vector2.Angle is unsigned (0 to 180) from +Z; negating it when X is negative gives a
        // signed heading, so an offset of (-1, 1) gives -45.
        float angle = Vector2.Angle(off, new Vector2(0, 1));
        if (off.x < 0)
            angle = -angle;

        if (move.magnitude > 1)
            move.Normalize();
        
        skill.Note.Show();
        // The Note receives the target's world X/Z position, not its offset from the caster.
        off = new Vector2(targetPos.x, targetPos.z);
        skill.Note.SetPos(off, angle);
        GameMaster.Master.Battle.Me.UICmp.PlaySkillEffect(pos, effect_press[(int)pos]);
    }

    void OnSkillEventMove(Vector2 move, object param1, object param2)
    {       
        if (Unit == null)
            return;

        SkillPosEnum skillPos = (SkillPosEnum)param1;
        // Skill_1 keeps the indicator set at the start event and ignores drags.
        if (skillPos == SkillPosEnum.Skill_1)
            return;

        BattleSkill skill = Unit.SkillCmp.GetSkill(skillPos);
        if (skill == null)
        {
            return;
        }
        
        float angle = Vector2.Angle(move, new Vector3(0, 1));
        if (move.x < 0)
            angle = -angle;
        // Clamping to length 1 keeps the aim within skill range: (1.2, 1.6) becomes (0.6, 0.8),
        // which with distance 10 targets (6, 0, 8) from the caster.
        if (move.magnitude > 1)
            move.Normalize();
        
        Vector2 vec = new Vector2(move.x, move.y);
        float distance = RpgMeta.GetSkillDistance(skill.Id);
        vec *= distance;
        Vector3 targetPos = skill.Unit.Position + new Vector3(vec.x, 0, vec.y);

        skill.Note.Show();
        Vector2 off = new Vector2(targetPos.x, targetPos.z);
        skill.Note.SetPos(off, angle);
    }

    void OnSkillEventEnd(Vector2 move, object param1, object param2)
    {
        if (Unit == null)
            return;
        SkillPosEnum skillPos = (SkillPosEnum)param1;
        BattleSkill skill = Unit.SkillCmp.GetSkill(skillPos);
        if (skill == null)
        {
            return;
        }


        // param2 is the boxed bool from JoyEntity.OnEnd. A drag casts along the last direction,
        // and a tap casts only when GetSkillTargetPos reports success, so a position-armed skill
        // with no unit ahead is not cast.
        bool moved = (bool)param2;
        if(moved)
        {            
            Vector2 vec = new Vector2(move.x, move.y);
            float distance = RpgMeta.GetSkillDistance(skill.Id);
            vec *= distance;
            Vector3 targetPos = skill.Unit.Position + new Vector3(vec.x, 0, vec.y);
            
            Unit.SkillCmp.DoSkill(skillPos, targetPos);
        }
        else
        {            
            Vector3 targetPos;
            if (GetSkillTargetPos(skill, move, out targetPos))
            {
                Unit.SkillCmp.DoSkill(skillPos, targetPos);
            }                
                       
        }
        
        // The indicator is hidden and the release effect played whether or not a cast happened.
        skill.Note.Show(false);
        GameMaster.Master.Battle.Me.UICmp.PlaySkillEffect(skillPos, effect_release[(int)skillPos]);
    }

    /// <summary>
    /// Shows the skill's description and icon in the tips panel after a 2-second hold without
    /// dragging.
    /// </summary>
    void OnSkillLongPress(object param1)
    {
        if (Unit == null)
            return;
        SkillPosEnum skillPos = (SkillPosEnum)param1;
        BattleSkill skill = Unit.SkillCmp.GetSkill(skillPos);

        if (skill == null)
        {
            return;
        }

        TipsUILogicData data = new TipsUILogicData();
        data.Desc = RpgMeta.GetSkillDesc(skill.Id);
        data.IconName = RpgMeta.GetSkillIconName(skill.Id);
        GameMaster.Master.UI.PushUI<TipsUILogic>(data);
        
    }

    void OnSkillLongPressEnd(object param1)
    {
    }

}
