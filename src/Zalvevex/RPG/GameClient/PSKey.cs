/*
 * Holds string keys for player settings such as music, effects, language, auto-fight, notices and
 * login.
 */
namespace Zalvevex.RPG.GameClient
{
    public class PSKey
    {
        public const string MUSIC = "psk.music";
        public const string EFFECT = "psk.effect";
        public const string LANGUAGE = "psk.language";
        public const string AUTO_FIGHT = "psk.auto.fight";

        public const string NOTICE_DAY = "psk.notice.day";

        public const string NOTICE_SHOW = "psk.notice.show";

        /// <summary>
        /// This key uses the prefix pks. rather than psk., as does the next one. Lookups match the
        /// exact text.
        /// </summary>
        public const string LOGIN_DAY = "pks.login.day";

        /// <summary>
        /// 哔哩哔哩登录
        /// </summary>
        public const string BILIBILI = "pks.bilibili";
    }
}
