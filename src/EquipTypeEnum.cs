/// <summary>
/// Equipment slot, from the equip table's part. Part 1 is the weapon (its model is swapped on the
/// hand); parts 2 to 4 are the slots shown in the HUD's equipment widget.
/// </summary>
public enum EquipTypeEnum
{
    Weapon = 1,
    Part2 = 2,
    Part3 = 3,
    Part4 = 4,
}
