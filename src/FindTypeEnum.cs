/// <summary>
/// How SkillComp.FindTarget picks targets for a skill.
/// </summary>
public enum FindTypeEnum
{
    /// <summary>The nearest opposing unit.</summary>
    FindType_Near = 0,
}
