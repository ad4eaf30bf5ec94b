/// <summary>
/// Skill slot of a unit. The table's skillPos runs 1..6 and is stored here minus one, and the
/// values index arrays, so they run 0..N-1. Skill_1 is the basic attack; Skill_5 may hold several
/// skills; Normal skills get no ready flash on a button.
/// </summary>
public enum SkillPosEnum
{
    Skill_1 = 0,
    Skill_2 = 1,
    Skill_3 = 2,
    Skill_4 = 3,
    Skill_5 = 4,
    Normal = 5,
}
