/// <summary>
/// Flight of a bullet, from the skill table's flyingType.
/// </summary>
public enum PathTypeEnum
{
    /// <summary>No flight: the hit lands at once.</summary>
    None = 0,
    Line = 1,
    Parabola = 2,
}
