namespace Zalvevex.RPG.GameClient
{
    /// <summary>
    /// One target of an HP change (an entry of ImpactHPData.Targets).
    /// </summary>
    public class DamageData
    {
    }
}
