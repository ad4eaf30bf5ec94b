/*
 * Hands out entity ids from static counters, one per category. Each call returns the counter's
 * current value and then increments it, and three of the counters wrap back to their block start.
 */
using UnityEngine;

namespace Zalvevex.RPG.GameClient
{
    /// <summary>
    /// Each category hands out ids from its own block: bullets 10000–19998, effects 20000–29998,
    /// buffs 30000–39998. 40000 and 50000 are fixed single ids.
    /// </summary>
    public static class EntityIdManager
    {
        /// <summary>
        /// Player ids start at 80000 and count upward with each call, with no wrap.
        /// </summary>
        private const int RawPlayerEntityId = 80000;
        private const int RawBulletEntityId = 10000;
        private const int RawEffectEntityId = 20000;
        private const int RawBuffEntityId = 30000;

        private static int m_BulletEntityId = RawBulletEntityId;
        private static int m_EffectEntityId = RawEffectEntityId;
        private static int m_BuffEntityId = RawBuffEntityId;
        private static int m_PlayerEntityId = RawPlayerEntityId;

        public static int GetPlayerEntityId()
        {
        	if(m_PlayerEntityId >=  RawPlayerEntityId-1)
        	{
        	}
            return m_PlayerEntityId++;
        }

        public static int GetBulletEntityId()
        {
            // Wraps once the counter reaches 19999, so the last id served is 19998 and the next
            // call returns 10000 again.
            if (m_BulletEntityId >= RawEffectEntityId - 1)
            {
                m_BulletEntityId = RawBulletEntityId;
            }
            return m_BulletEntityId++;
        }

        public static int GetEffectEntityId()
        {
            // Wraps once the counter reaches 29999, so after 29998 the next call returns 20000.
            if (m_EffectEntityId >= RawEffectEntityId + 9999)
            {
                m_EffectEntityId = RawEffectEntityId;
            }
            return m_EffectEntityId++;
        }

        public static int GetBuffEntityId()
        {
            // The bound comes from the UI model id: the counter wraps at 39999, so after 39998 the
            // next call returns 30000.
            if (m_BuffEntityId >= GetUIModelEntityId() - 1)
            {
                m_BuffEntityId = RawBuffEntityId;
            }
            return m_BuffEntityId++;
        }

        public static int GetUIModelEntityId()
        {
            return 40000;
        }

        public static int GetQTEEntityId()
        {
            return 50000;
        }
    }
}
