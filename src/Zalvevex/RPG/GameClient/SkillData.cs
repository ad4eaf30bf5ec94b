namespace Zalvevex.RPG.GameClient
{
    /// <summary>
    /// 技能基本数据
    /// </summary>
    public class SkillData : IDataContainer
    {
        /// <summary>
        /// Id is a string while Tid is an int; check which one a lookup expects before using it.
        /// </summary>
        public SkillData()
        {
        }
        public string Id { get; private set; }

        public int Tid { get; set; }
        /// <summary>
        /// 技能CD
        /// </summary>
        public int CD { get; private set; }
        /// <summary>
        /// 技能等级
        /// </summary>
        public int Level { get; private set; }
        /// <summary>
        /// 技能排序
        /// </summary>
        public int Order { get; private set; }

        private void Update()
        {
        }
    }

}
