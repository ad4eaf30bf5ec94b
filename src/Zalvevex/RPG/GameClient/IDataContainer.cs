namespace Zalvevex.RPG.GameClient
{
    /// <summary>
    /// Marks the client's data classes (user, battle, skill and HP-change data).
    /// </summary>
    public interface IDataContainer
    {
    }
}
