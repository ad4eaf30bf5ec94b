/*
 * Holds one HP-impact record: the skill, damage phase, source and damage, plus a DamageData entry
 * for each target.
 */
namespace Zalvevex.RPG.GameClient
{
    using System.Collections.Generic;
    public class ImpactHPData : IDataContainer
    {
        public ImpactHPData()
        {
            // Targets starts as an empty list, so callers can add to it or iterate over it without
            // a null check.
            Targets = new List<DamageData>();
        }
        public int SkillId { get; private set; }

        public int DamagePhase { get; private set; }
        
        //伤害来源
        public int SourceId { get; private set; }

        public int Damage { get; private set; }

        public List<DamageData> Targets { get; private set; }
       
        public void Update()
        {
            
        }
    }
}
