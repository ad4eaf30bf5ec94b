/*
 * Holds the player's profile and currency values with private setters, so only this class can
 * change them, plus a phase dictionary and a purchase-tip list.
 */
using System.Collections.Generic;

namespace Zalvevex.RPG.GameClient
{
    public class UserData : IDataContainer
    {
        private long m_Diamond;
        private long m_PayDiamond;

        /// <summary>
        /// Unlike the properties, this is a public mutable field, so any caller can set it. It
        /// starts at 0.
        /// </summary>
        public int MallPowerPrice = 0;    //红钻购买耐力限量

        public UserData()
        {
            // ModId starts at 1 and UserPhases starts empty. Tips is not set here, so it stays
            // null until assigned.
            ModId = 1;
            UserPhases = new Dictionary<int, int>();
        }
        public Dictionary<int, int> UserPhases { get; private set; }
        /// <summary>
        /// 玩家唯一id
        /// </summary>
        public string UserId { get; private set; }

        /// <summary>
        /// 体力
        /// </summary>
        public int Power { get; private set; }

        /// <summary>
        /// 水晶
        /// </summary>
        public long Diamond
        {
            // Sums the two private balances; for example, 100 plus 50 gives 150. Both stay 0
            // unless this class assigns them.
            get { return m_Diamond + m_PayDiamond; }
        }

        /// <summary>
        /// 金币
        /// </summary>
        public long Gold { get;  private set; }

        public long Honor { get;  private set; }

        public long Medal { get;  private set; }

        public long Friendship { get;  private set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string Nick { get; private set; }

        /// <summary>
        /// 体力购买次数
        /// </summary>
        public int PowerBuyTimes { get; private set; }

        /// <summary>
        /// 更改名字次数
        /// </summary>
        public int ChangeNameTimes { get;  private set; }

        /// <summary>
        /// 红钻体力恢复时间
        /// </summary>
        public long PowerRenewTime { get; private set; }

        /// <summary>
        /// 上次推送时间
        /// </summary>
        public long LastUpdateTime { get; private set; }

        public int ModId { get; private set; }

        /// <summary>
        /// 玩家购买提示表
        /// </summary>
        public List<int> Tips { get; private set; }

        /// <summary>
        /// 玩家等级
        /// </summary>
        public int UserLevel { get { return 1; }  }

        public void Update()
        {
            
        }

    }
}
