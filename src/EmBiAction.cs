/// <summary>
/// Statistics steps posted by BIManager; the name is sent as the "step" field.
/// </summary>
public enum EmBiAction
{
    BI_Launch,
    BI_EnterBattle,
    BI_ExitBattle,
}
