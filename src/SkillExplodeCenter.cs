/// <summary>
/// Where a skill explodes, from the skill table's centreType.
/// </summary>
public enum SkillExplodeCenter
{
    /// <summary>On the caster.</summary>
    Attacker = 1,
    /// <summary>Where the bullet stops: the aim point or target.</summary>
    Target = 2,
}
