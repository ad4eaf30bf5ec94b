/*
 * Action that reads one config field of a skill by name. It finds the skill in the chosen slot,
 * loads that skill's metadata record by id from GameMaster, and writes the named property's value
 * into StringVal as a string.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using System;
using System.Reflection;
/// <summary>
/// 获取数据
/// </summary>
[TaskCategory("AI")]
public class AIGetSkillData : BehaviorDesigner.Runtime.Tasks.Action
{
    public SharedSkillPos sPos;
    public SharedString MetaName;

    SkillPosEnum Pos;
    public SharedString StringVal;
    AIComp _aiComp;

    public override void OnStart()
    {
        _aiComp = new AIComp(this);
    }

    public override TaskStatus OnUpdate()
    {
        Pos = sPos.Value;

        var battleSkill = _aiComp.Unit.SkillCmp.GetSkill(Pos);
        if (battleSkill != null)
        {
            var skill = GameMaster.Master.Meta.Get<skill>(battleSkill.Id);
            Type t = skill.GetType();
            // GetProperty(string) matches only public properties, not fields, and is
            // case-sensitive, so an unknown or misspelled MetaName gives null.
            PropertyInfo p = t.GetProperty(MetaName.Value);

            if (p != null)
            {
                StringVal.Value = p.GetValue(skill, null).ToString();
                return TaskStatus.Success;
            }
        }
        // Failure covers both an empty slot and a property name that was not found.
        return TaskStatus.Failure;
    }
}
