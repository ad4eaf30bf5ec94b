/*
 * Lists the route strings that name client requests and server pushes, grouped loosely by feature:
 * system, battle, player, chat, mail, hero, friend, team, shop, task and tutorial. A message is
 * identified by its string value, not by the constant's name. Several MSG_ names carry push.
 * values, and two names share one value. As consts they are compiled into each caller, so a
 * changed value takes effect only where that code is rebuilt.
 */
namespace Zalvevex.RPG.GameClient
{
    public class ServerMsg
    {
        /// <summary>
        /// 登录
        /// </summary>
        public const string MSG_SYSTEM_LOGIN = "system.login";
        /// <summary>
        /// 心跳
        /// </summary>
        public const string MSG_SYSTEM_PINGPONG = "system.pingpong";
        /// <summary>
        /// 设置队长队员
        /// </summary>
        public const string MSG_BATTLEARRAY_EDIT = "battlearray.edit";
        /// <summary>
        /// 战斗中影响血量
        /// </summary>
        public const string MSG_BATTLE_IMPACT_HP = "battle.impact.hp";
        /// <summary>
        /// 战斗中影响水晶
        /// </summary>
        public const string MSG_BATTLE_ADD_CRYSTAL = "battle.add.crystal";
        /// <summary>
        /// 战斗中影响技能cd
        /// </summary>
        public const string MSG_BATTLE_ADD_PROGRESS = "battle.impact.act.progress";
        /// <summary>
        /// 发送战斗选择的目标
        /// </summary>
        public const string MSG_BATTLE_CHOOSE_TARGET = "battle.choose.targets";
        /// <summary>
        /// 发送战斗选择的技能
        /// </summary>
        public const string MSG_BATTLE_CHOOSE_SKILL = "battle.choose.skill";
        /// <summary>
        /// 战斗中影响角色状态(无论产生的buff,还是改变的位置,改变的最大血量,动画播放等等)
        /// </summary>
        public const string MSG_BATTLE_ADD_BUFF = "battle.impact.buff";
        /// <summary>
        /// 更换英雄
        /// </summary>
        public const string MSG_BATTLE_REBORN_HERO = "battle.impact.hero";
        /// <summary>
        /// 主动推送英雄血量怒气信息
        /// </summary>
        public const string MSG_BATTLE_PUSH_HERO = "push.battle.hero";
        /// <summary>
        /// 缔造者进入开打开始阶段
        /// </summary>
        public const string MSG_BATTLE_ACTION_START = "battle.action.start";
        /// <summary>
        /// This has no summary. Its value, battle.action.end, pairs with MSG_BATTLE_ACTION_START.
        /// </summary>
        public const string MSG_BATTLE_ACTION_END = "battle.action.end";
        public const string MSG_BATTLE_ENTER_PHASE = "battle.enter.phase";
        /// <summary>
        /// 战斗结束
        /// </summary>
        public const string MSG_BATTLE_END_PHASE = "battle.end.phase";
        
        ///<summary>
        /// 玩家购买体力
        ///</summary>
         public const string MSG_PLAYER_BUY_POWER = "player.buy.power";
        
        ///<summary>
        /// 玩家购买金币
        ///</summary>
         public const string MSG_PLAYER_BUY_GOLD = "player.buy.gold";

         ///<summary>
         ///创建聊天室
         ///</summary>
         public const string MSG_CREATE_CHAT_SESSION = "chat.session.create";

         public const string MSG_MAIL_ALL = "mail.all";
         public const string MSG_MAIL_READ = "mail.read";
         public const string MSG_MAIL_DEL = "mail.del";
         public const string MSG_MAIL_REWARD = "mail.reward";

         /// <summary>
         /// 更名
         /// </summary>
         public const string MSG_PLAYER_CHANGE_NAME = "player.change.name";
         /// <summary>
         /// 充值推送
         /// </summary>
         public const string MSG_PAYMENT_COMPLETE = "push.payment";
    
         /// <summary>
         /// 获取玩家信息
         /// </summary>
         public const string MSG_PLAYER_GET_INFO = "player.get.info";

         /// <summary>
         /// player.push.info differs from PUSH_PLAYER_INFO's push.player.info, so the two are
         /// separate routes.
         /// </summary>
         public const string MSG_PLAYER_PUSH_INFO = "player.push.info";
        /// <summary>
        /// 推送玩家信息
        /// </summary>
        public const string PUSH_PLAYER_INFO = "push.player.info";

        ///<summary>
        ///收到新邮件
        ///</summary>
        public const string PUSH_NEW_MAILS = "push.new.mails";

         ///<summary>
         ///好友恢复体力
         ///</summary>
         public const string PUSH_FRIEND_INFO = "push.friend.info";

         /// <summary>
         /// These are the team push routes. The kicked value is also used by MSG_TEAM_KICKED
         /// further down.
         /// </summary>
         public const string PUSH_TEAM_INFO = "push.team.info";

         public const string PUSH_TEAM_INVITE = "push.team.invite";

         public const string PUSH_TEAM_TIMEOUT = "push.team.timeout";

         public const string PUSH_TEAM_CHANGE = "push.team.change";

         public const string PUSH_TEAM_FIGHT_READY = "push.team.fight.ready";

         public const string PUSH_TEAM_KICKED = "push.team.kicked";

         /// <summary>
         /// 功能开启推送
         /// </summary>
         public const string PUSH_FUNCTION_OPEN = "push.function.open";

         /// <summary>
         /// Team and demo battles each have an enter route and an end route, parallel to
         /// MSG_BATTLE_ENTER_PHASE and MSG_BATTLE_END_PHASE.
         /// </summary>
         public const string MSG_BATTLE_TEAM_ENTER = "battle.enter.team.fight";

         public const string MSG_BATTLE_TEAM_END = "battle.end.team.fight";
         public const string MSG_BATTLE_DEMO_ENTER = "battle.enter.demo.fight";
         public const string MSG_BATTLE_DEMO_END = "battle.end.demo.fight";
         public const string MSG_PLAYER_BUNDLED = "player.bundled";
         /// <summary>
         /// item.compose is a route string. FunKey.ITEM_COMPOSE is a different id made of a numeric
         /// string.
         /// </summary>
         public const string MSG_ITEM_COMPOSE = "item.compose";

         ///<summary>
         ///获取章节信息
         ///</summary>
         public const string MSG_CHAPTER_GET_ALL = "chapter.get.all";

         public const string MSG_HERO_COMPOSE = "hero.compose";
         public const string MSG_HERO_LEVEL_UP = "hero.level.up";
         public const string MSG_HERO_STAR_UP = "hero.star.up";
         public const string MSG_HERO_EXTRACT = "hero.extract";
         public const string MSG_HERO_ALL_SKIN = "hero.all.skins";
         public const string MSG_HERO_AWAKE = "hero.awake";
         public const string MSG_HERO_CHANGE_SKIN = "hero.change.skin";

         /// <summary>
         /// The friend routes cover get, search, request, agree, disagree and delete.
         /// GameEnum.FriendOperation uses different names, such as Apply and Refuse, so the two do
         /// not line up name for name.
         /// </summary>
         public const string MSG_FRIEND_GET_INFO = "friend.get.info";
         public const string MSG_FRIEND_SEARCH = "friend.search";
         public const string MSG_FRIEND_REQUEST = "friend.request";
         public const string MSG_FRIEND_AGREE = "friend.agree";
         public const string MSG_FRIEND_DISAGREE = "friend.disagree";
         public const string MSG_FRIEND_DELETE = "friend.delete";
         public const string MSG_FRIEND_ONLINE_INFO = "friend.get.online.info";

         public const string MSG_CHAT_NOTIFY = "chat.notify";

         /// <summary>
         /// Team request routes sit under team.pve., while team pushes use push.team.
         /// </summary>
         public const string MSG_TEAM_SEARCH = "team.pve.search";
         public const string MSG_TEAM_JOIN = "team.pve.join";
         public const string MSG_TEAM_CREATE = "team.pve.create";
         public const string MSG_TEAM_LEAVE = "team.pve.leave";
         public const string MSG_TEAM_ALTER = "team.pve.alter";
         public const string MSG_TEAM_KICK = "team.pve.kick";
         /// <summary>
         /// This is the same string as PUSH_TEAM_KICKED, so both names denote one message and a
         /// handler keyed by the value cannot tell them apart.
         /// </summary>
         public const string MSG_TEAM_KICKED = "push.team.kicked";
         public const string MSG_TEAM_INVITE = "team.pve.invite";
         public const string MSG_TEAM_FIGHT_CONFIG = "team.pve.fight.config";
         public const string MSG_TEAM_FIGHT_READY = "team.pve.fight.ready";

         public const string MSG_SHOP_LIST = "shop.list";
         public const string MSG_SHOP_BUY = "shop.buy";

         public const string MSG_TASK_LIST = "task.list";
         public const string MSG_TASK_REWARD = "task.reward";

         public const string MSG_TUTORIAL_GET_INFO = "tutorial.get.info";
         public const string MSG_TUTORIAL_UPDATE_PROGRESS = "tutorial.update.progress";

         public const string PUSH_CHAPTER_PHASE = "push.chapter.phase";

         /// <summary>
         /// The value push.battle.info does not contain aichange, so match on the value rather than
         /// the name.
         /// </summary>
         public const string PUSH_BATTLE_AICHANGE = "push.battle.info";

    }
}
