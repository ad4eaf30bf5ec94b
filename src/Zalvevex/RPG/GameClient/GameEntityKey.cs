/*
 * Groups shared constants and enums: sound-group and tutorial-action names, fixed character entity
 * ids, and GameEnum's enums for character, mode, buff timing, friend, chat, team, skin, training,
 * item and tutorial kinds. Nothing here runs. Other code matches these values, so the strings and
 * the explicit enum numbers must stay as they are.
 */
namespace Zalvevex.RPG.GameClient
{
    public class SoundGroup
    {
        public const string MUSIC = "Music";
        public const string EFFECT = "SoundEffect";
    }

    public class CharacterEntityId
    {
        public const int ChapterBoss = 40003;
        public const int AwakenHero = 40004;
    }

    public class TutorialAction
    {
        /// <summary>
        /// Each value is the same text as its constant's name, so renaming a constant keeps the old
        /// value unless the string is edited too.
        /// </summary>
        public const string T_BattleReady = "T_BattleReady";
        public const string T_BossPress = "T_BossPress";
        public const string T_EnergyEnough = "T_EnergyEnough";
        public const string T_SkillPress = "T_SkillPress";
        public const string T_MS_GashaponStart = "T_MS_GashaponStart";
        public const string T_MS_GashaponPress = "T_MS_GashaponPress";
        public const string T_GashaponOpen1 = "T_GashaponOpen1";
        public const string T_GashaponOpen2 = "T_GashaponOpen2";
        public const string T_GashaponPress1 = "T_GashaponPress1";
        public const string T_GashaponPress = "T_GashaponPress";
        public const string T_GashaponSuccess1 = "T_GashaponSuccess1";
        public const string T_GashaponConfirm = "T_GashaponConfirm";
        public const string T_GashaponPress2 = "T_GashaponPress2";
        public const string T_GashaponSuccess2 = "T_GashaponSuccess2";
        public const string T_ToAr = "T_ToAr";
        public const string T_MS_BattleStart = "T_MS_BattleStart";
        public const string T_MS_AdventurePress = "T_MS_AdventurePress";
        public const string T_WorldMapOpen = "T_WorldMapOpen";
        public const string T_QuickChapterClick = "T_QuickChapterClick";
        public const string T_ChapterFormOpen = "T_ChapterFormOpen";
        public const string T_PhasePress = "T_PhasePress";
        public const string T_ChapterBattle = "T_ChapterBattle";
        public const string T_ChapterTeamEditOpen = "T_ChapterTeamEditOpen";
        public const string T_TE_SelectHero1 = "T_TE_SelectHero1";
        public const string T_TE_SelectHero2 = "T_TE_SelectHero2";
        public const string T_TE_BattleStart = "T_TE_BattleStart";
    }

    /// <summary>
    /// The enums are nested, so they are referenced as GameEnum.CharacterType and so on.
    /// </summary>
    public class GameEnum
    {
        /// <summary>
        /// 角色类型
        /// </summary>
        public enum CharacterType
        {
            /// <summary>
            /// Numbering starts at 0, so default(CharacterType) is LEADER_TYPE.
            /// </summary>
            LEADER_TYPE = 0,
            HERO_TYPE = 1,
            SKILL_TYPE = 2,
            MONSTER_TYPE = 3,
            CALL_TYPE = 4,//召唤物
        }

        /// <summary>
        /// 模式
        /// </summary>
        public enum PhaseMode
        {
            /// <summary>
            /// No member is 0, so an uninitialised PhaseMode holds 0, which names no mode. The same
            /// holds for ChatType, TeamPrivilege, SkinState, TrainType, ItemType and TutorialType.
            /// </summary>
            Normal = 1,
            Hard = 2,
        }

        ///<summary>
        ///持续buff表示
        ///</summary>
        public enum DealBuffPeriod
        {
            TURN_BEGIN = 0,
            TURN_OVER = 1,
        }

        public enum FriendOperation
        {
            /// <summary>
            /// These members have no explicit values, so they number 0 to 6 in declaration order.
            /// Inserting or reordering a member shifts the numbers of the members after it.
            /// </summary>
            Select,
            Check,
            Delete,
            Apply,
            Agree,
            Refuse,
            Chat,
        }

        public enum ChatType
        {
            World = 1, //世界
            Alliance = 2, //联盟
            Team = 3, //队伍
            System = 4, //系统
            Personal = 5, //个人
        }

        public enum TeamPrivilege
        {
            Public = 1, //公开
            Friend = 2, //仅好友
            Private = 3, //私有
        }

        /// <summary>
        /// The values run from 1 to 3, in order from not owned, to owned, to worn.
        /// </summary>
        public enum SkinState
        {
            //未获得
            NotObtained = 1,
            //已获得
            Normal = 2,
            //已穿戴
            Wearing = 3,
        }

        public enum TrainType
        {
            LevelUp = 1,
            StarUp = 2
        }

        /// <summary>
        /// The values step by ten, so casting an int such as 15 gives an unnamed ItemType rather
        /// than an error.
        /// </summary>
        public enum ItemType
        {
            /// <summary>
            /// 觉醒道具
            /// </summary>
            Awake = 10,

            /// <summary>
            /// 抽奖道具
            /// </summary>
            Gacha = 20,
            /// <summary>
            /// 英雄碎片
            /// </summary>
            Piece = 30
        }

        public enum TutorialType
        {
            /// <summary>
            /// 打开界面
            /// </summary>
		    OpenUIForm = 1
        }

    }
}
