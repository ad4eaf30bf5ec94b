/// <summary>
/// Kind of a general item, from the generalitem table's type.
/// </summary>
public enum ItemTypeEnum
{
    Equip = 1,
    Medicine = 2,
}
