/*
 * Declares plain data holders for a battle and its heroes, plus a table of integer constants.
 * BattleData groups team, user, leader and crystal figures for both sides with three lists, and
 * BattleHero groups one hero's stats with its SkillData list; both implement IDataContainer. The
 * collections are created in the constructors and exposed with private setters, so outside code
 * can add to the lists but not replace them. GameDefine gives each UI form or tip an integer id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.RPG.GameClient
{
    public class BattleData : IDataContainer
    {
        public int TeamId { get; private set; }

        /// <summary>
        /// Holds a scene object reference rather than a plain value, and unlike most members here
        /// it can be set from outside.
        /// </summary>
        public GameObject origCamera { get; set; }

        public int BattleType { get; set; }

        public int SourceId { get; set; }

        public string UserId { get; private set; }

        public string TeamLeader { get; set; }

        public int SelfCrystal { get; private set; }

        public int oppoCrystal { get; private set; }

        public List<BattleHero> BattleHeros { get; private set; }

        public List<BattleHero> SelfHeros { get; private set; }

        public List<int> OnPos { get; private set; }

        public int SelfCrystalProgress { get; private set; }

        public int OppoCrystalProgress { get; private set; }

        public int SelfCrystalTurn { get; private set; }

        public int OppoCrystalTurn { get; private set; }

        /// <summary>
        /// Creates the three lists so they start empty, never null; a new BattleData reports zero
        /// for every numeric member and null for the strings and the camera.
        /// </summary>
        public BattleData()
        {
            BattleHeros = new List<BattleHero>();
            SelfHeros = new List<BattleHero>();
            OnPos = new List<int>();
        }

        public void Update()
        {
        }
    }

    public class BattleHero : IDataContainer
    {
        public string Id { get; private set; }

        public int Tid { get; private set; }

        public int Pos { get; private set; }

        public int Type { get; private set; }

        public int Star { get; private set; }

        public int Hp { get; private set; }

        /// <summary>
        /// MaxHp, Owner and AiPlayer have public setters while Hp and the other stats do not, so
        /// these three are the only hero fields outside code can assign.
        /// </summary>
        public int MaxHp { get; set; }

        public int Crystal { get; private set; }

        public int ActProgress { get; private set; }

        public double Speed { get; private set; }

        public string Owner { get; set; }

        public string AiPlayer { get; set; }

        public List<SkillData> Skills { get; private set; }

        public int SkinId { get; private set; }

        /// <summary>
        /// Skills starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public BattleHero()
        {
            Skills = new List<SkillData>();
        }

        public void Update()
        {

        }
    }

    /// <summary>
    /// Form ids run consecutively from 1000 to 1035, while the two general tip ids 9999 and 10000
    /// sit outside that block, so the next free id after the forms is 1036.
    /// </summary>
    public class GameDefine
    {
        /// <summary>
        /// Unlike the other members of GameDefine, this is a length rather than a UI id.
        /// </summary>
        public const int BATTLE_ACTION_BAR_LENGTH = 300;

        public const int UI_MESSAGE_TIPS = 9999;

        public const int UI_FORM_MAIN = 1000;

        public const int UI_FORM_CHAPTER = 1001;

        public const int UI_FORM_BATTLE_RESULT = 1002;

        public const int UI_FORM_TEAM_EDIT = 1003;

        public const int UI_FORM_BATTLE = 1004;

        public const int UI_HERO_MESSAGE_TIPS = 1005;

        public const int UI_FORM_WORLDMAP = 1006;

        public const int UI_FORM_HERO_TRAIN = 1007;

        public const int UI_FORM_BAG = 1008;

        public const int UI_FORM_BUY_POWER = 1009;

        public const int UI_FORM_ITEM_REWARD = 1010;

        public const int UI_FORM_PAYMENT = 1011;

        public const int UI_FORM_MAIL = 1012;

        public const int UI_ITEM_TIPS = 1013;

        public const int UI_ARCAMERA_FREE = 1014;

        public const int UI_SETTING_FORM = 1015;

        public const int UI_FORM_CHAT = 1016;

        public const int UI_FORM_GAME_NOTICE = 1017;

        public const int UI_FORM_GASHAPON = 1018;

        public const int UI_FORM_FRIEND = 1019;

        public const int UI_FORM_TEAM = 1020;

        public const int UI_FORM_CREATE_TEAM = 1021;

        public const int UI_FRIEND_APPLY_TIPS = 1022;

        public const int UI_PLAYER_MESSAGE_TIPS = 1023;

        public const int UI_TALK = 1024;

        public const int UI_HERO_AWAKE = 1025;

        public const int UI_FORM_ORGANIZE_TEAM = 1026;

        public const int UI_FORM_ALTER_TEAM = 1027;

        public const int UI_FORM_FI_TEAM = 1028;

        public const int UI_PVE_INVITE_PANEL = 1029;

        public const int UI_PVE_AWAKEN_CHAPTER = 1030;

        public const int UI_FORM_BUY_GOLD = 1031;

        public const int UI_FORM_TUTORIAL = 1032;

        public const int UI_FORM_TASK = 1033;

        public const int UI_FORM_MALL = 1034;

        public const int UI_MESSAGE_SHOWN_TIPS = 1035;

        public const int UI_SHOW_TIPS = 10000;
    }
}
