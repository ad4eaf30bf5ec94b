/// <summary>
/// Mount point on a unit's model (UnitVisual.GetTrans), read from the skill table's
/// actEffectArchor and beHitEffectArchor.
/// </summary>
public enum VisualPartEnum
{
    Head = 0,
    Emit = 1,
    Body = 2,
    Foot = 3,
    Hand = 4,
    Gun = 5,
}
