/*
 * Defines plain data holders for showing a battle character and a bullet, with settable properties
 * and no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.RPG.GameClient
{
    public class ShowBattleCharacterData
    {
        public ShowBattleCharacterData()
        {
            // Skills starts empty rather than null, but the public setter can still replace it or
            // set it to null.
            Skills = new List<SkillData>();
        }

        /// <summary>
        /// This is typed as object, so callers must cast it back to whatever they stored.
        /// </summary>
        public object dataTable { get; set; }

        /// <summary>
        /// 类型(角色和怪兽)
        /// </summary>
        public GameEnum.CharacterType Type { get; set; }


        public int Id { get; set; }

        public int Tid { get; set; }

        /// <summary>
        /// 出生点
        /// </summary>
        public Vector3 Position { get; set; }

        public int Camp { get; set; }

        public int MaxHp { get; set; }

        public Vector3 TargetPosition { get; set; }

        public List<SkillData> Skills { get; set; }

        /// <summary>
        /// 是否为自动行为
        /// </summary>
        public bool IsAuto { get; set; }

        public string Owner { get; set; }

        public string AiPlayer { get; set; }
    }
}

/// <summary>
/// Declared outside the namespace, so this class lives in the global namespace.
/// </summary>
public class ShowBulletData
{
    public ShowBulletData()
    {
    }

    /// <summary>
    /// id是唯一的
    /// </summary>
    public int Id { get; set; }

    public int EntityId { get; set; }

    public Vector3 SourcePosition { get; set; }

    public Vector3 TargetPosition { get; set; }

    public float Speed { get; set; }
}
