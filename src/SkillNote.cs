/*
 * Aiming indicator for a skill. Init finds a "range" projector on the unit for the cast distance
 * and, depending on arm type and range type, one of the "skill0", "skill1" or "skill2" projectors
 * for the effect area. Show toggles both projectors, SetPos stores the aim point and angle and
 * redraws at once, and Update resizes and places the projectors only while shown. BattleSkill.Init
 * creates it, and BattleSkill.Update drives it only for the local player's unit.
 */
using UnityEngine;
using Extension;

public class SkillNote
{
    public SkillNote(BattleSkill bSkill)
    {
        Skill = bSkill;
    }

    public BattleSkill Skill { get; set; }

    UnityEngine.Projector _shotRange;
    UnityEngine.Projector _expoRange;
    public void Init()
    {
        var unit = Skill.Unit;
        _shotRange = unit.Trans.FindComponent<UnityEngine.Projector>("range");
        // Dir with Fan selects "skill0", Dir with any other range selects "skill1", and Pos
        // selects "skill2". Self, Enemy and Friend select none, so _expoRange stays null.
        int ind = -1;
        var type = Skill.GetArmType();
        var rangeType = Skill.GetRangeType();

        if (type == BattleSkill.SkillArmType.Dir)
        {
            if(rangeType == BattleSkill.SkillRangeType.Range_Fan)
            {
                ind = 0;
            }
            else
            {
                ind = 1;
            }
        }
        else if(type == BattleSkill.SkillArmType.Pos)
        {
            ind = 2;
        }
        if(ind != -1)
        {
            _expoRange = unit.Trans.FindComponent<UnityEngine.Projector>("skill" + ind);
        }
        _shown = false;
    }

    Vector2 _toPos;
    Vector2 _currPos;
    bool _shown;
    float _angle;
    public void Show(bool show = true)
    {
        // Repeated calls with the same value do nothing; Show() with no argument turns the
        // indicator on.
        if (show == _shown)
        {
            return;
        }
        _shown = show;

        _shotRange.ActiveRoot(_shown);
        // The area projector stays hidden for the Skill_1 slot even while the range circle shows.
        _expoRange.ActiveRoot(_shown&&(Skill.Pos != SkillPosEnum.Skill_1));
    }

    public void SetPos(Vector2 pos,float angle)
    {
        _toPos = pos;
        _angle = angle;
        Update(Time.deltaTime);
    }

    public void Update(float dt)
    {
        if (!_shown)
        {
            return;
        }
        // The indicator snaps straight to the target point with no easing between frames.
        _currPos = _toPos;
        float rotZ = Mathf.Atan2(_currPos.x, _currPos.y);
        var distance = RpgMeta.GetSkillDistance(Skill.Id);
        if(null != _shotRange)
        {
            _shotRange.orthographicSize = distance;
        }

        if (null == _expoRange)
        {
            return;
        }

        // The 90° X tilt points the projector down at the ground; the aim angle sets its yaw.
        _expoRange.transform.rotation = Quaternion.Euler(90, _angle, 0);

        var type = Skill.GetArmType();
        var rangeType = Skill.GetRangeType();
        // Pos circles center on the aim point with radius param1. Enemy circles sit on the unit at
        // size 1. Any other circle, and every non-circle range, sits on the unit and is sized to
        // the skill distance.
        if(rangeType == BattleSkill.SkillRangeType.Range_Circle)
        {
            if (type == BattleSkill.SkillArmType.Pos)
            {
                float param1;
                float param2;
                RpgMeta.GetSkillRangeParameter(Skill.Id, out param1, out param2);
                _expoRange.orthographicSize = param1;
                _expoRange.transform.position = new Vector3(_currPos.x, _expoRange.transform.position.y, _currPos.y);
            }
            else if (type == BattleSkill.SkillArmType.Enemy)
            {
                _expoRange.orthographicSize = 1;
                _expoRange.transform.localPosition = new Vector3(0,  _expoRange.transform.localPosition.y, 0);
            }
            else
            {
                _expoRange.transform.localPosition = new Vector3(0, _expoRange.transform.localPosition.y, 0);
                _expoRange.orthographicSize = distance;
            }
        }
        else
        {
            _expoRange.transform.localPosition = new Vector3(0, _expoRange.transform.localPosition.y, 0);
            _expoRange.orthographicSize = distance;
        }
    }
}
