/*
 * Holds string keys for stored player data entries.
 */
namespace Zalvevex.RPG.GameClient
{
    public class PDKey
    {
        public const string LAST_AWAKE_CHAPTER = "last.awake.chapter";
        public const string BATTLE_HERO = "battle.hero";
    }
}
