/// <summary>
/// Unit attribute. AttrComp keeps the values in an array of six indexed by this enum, so the
/// values run 0..5.
/// </summary>
public enum AttrTypeEnum
{
    attr_Hp = 0,
    attr_MaxHp = 1,
    attr_Attack = 2,
    /// <summary>Damage reduction, a fraction 0..1.</summary>
    attr_减伤 = 3,
    /// <summary>Move speed.</summary>
    attr_移动速度 = 4,
    /// <summary>View distance.</summary>
    attr_视野 = 5,
}
