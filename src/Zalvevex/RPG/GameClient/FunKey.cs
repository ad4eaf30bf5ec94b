/*
 * Holds fixed function ids as numeric strings from 1001 to 1016, one per name, each unique. As
 * consts they are inlined into callers at compile time. Because they are strings, they match only
 * the same text and never an int such as 1001.
 */
namespace Zalvevex.RPG.GameClient
{
    public class FunKey
    {
        public const string CHAT = "1001";
        public const string SHOP = "1002";
        public const string BUY_DIAMOND = "1003";
        public const string BILIBILI = "1004";
        public const string GASHAPON = "1005";
        public const string TEAM = "1006";
        public const string FRIEND = "1007";
        public const string AWAKE = "1008";
        public const string SKIN = "1009";
        public const string ITEM_COMPOSE = "1010";
        public const string RESET_GAME = "1011";
        public const string AWAKEN_CHAPTER = "1012";
        public const string BUY_GOLD = "1013";
        public const string TUTORIAL = "1014";
        public const string MALL = "1015";
        public const string TASK = "1016";
    }

}
