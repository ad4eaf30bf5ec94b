// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): EntityComponent.
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Shows entities from prefab asset paths ("Assets/..."), keeps them by id under one child object per group,
    /// and updates their logic every frame.
    /// </summary>
    public sealed class EntityComponent : GameFrameworkComponent
    {
        private readonly Dictionary<int, Entity> m_Entities = new Dictionary<int, Entity>();
        private readonly Dictionary<string, Transform> m_Groups = new Dictionary<string, Transform>();

        public bool HasEntity(int entityId)
        {
            return GetEntity(entityId) != null;
        }

        public Entity GetEntity(int entityId)
        {
            Entity entity;
            if (m_Entities.TryGetValue(entityId, out entity) && entity != null)
            {
                return entity;
            }

            return null;
        }

        /// <summary>
        /// Loads and instantiates the prefab, adds Entity and the T logic (or takes the prefab's own T), runs
        /// OnInit and OnShow with userData, then delivers ShowEntitySuccess at once: the prefab is read at once, so the
        /// show completes within the call.
        /// </summary>
        public void ShowEntity<T>(int entityId, string entityAssetName, string entityGroupName, object userData) where T : EntityLogic
        {
            // A reused id is logged and the call returns here, whereas the framework's entity
            // manager throws an exception for an id that already exists.
            if (HasEntity(entityId))
            {
                Log.Error("Entity id '{0}' is already exist.", entityId);
                return;
            }

            GameObject asset = Resources.LoadAtPath(entityAssetName, typeof(GameObject)) as GameObject;
            if (asset == null)
            {
                Log.Error("Can not load entity asset '{0}'.", entityAssetName);
                return;
            }

            GameObject instance = Instantiate(asset);
            // Groups are created on first use here, whereas the framework requires the group to be
            // added beforehand and throws for an unknown group name.
            instance.transform.SetParent(GetGroup(entityGroupName));

            Entity entity = instance.GetComponent<Entity>();
            if (entity == null)
            {
                entity = instance.AddComponent<Entity>();
            }

            T logic = instance.GetComponent<T>();
            if (logic == null)
            {
                logic = instance.AddComponent<T>();
            }

            entity.Init(entityId, logic);
            m_Entities[entityId] = entity;

            logic.OnInit(userData);
            logic.OnShow(userData);

            // Delivered synchronously inside ShowEntity, whereas the framework loads the asset
            // asynchronously and fires this event later.
            GetFrameworkComponent<EventComponent>().FireNow(this, new ShowEntitySuccessEventArgs(entity));
        }

        public void HideEntity(int entityId)
        {
            Entity entity = GetEntity(entityId);
            // An unknown id only logs a warning here, whereas the framework throws.
            if (entity == null)
            {
                m_Entities.Remove(entityId);
                Log.Warning("Can not find entity '{0}'.", entityId);
                return;
            }

            m_Entities.Remove(entityId);
            if (entity.Logic != null)
            {
                entity.Logic.OnHide(null);
            }

            Destroy(entity.gameObject);
        }

        public void HideAllLoadedEntities()
        {
            foreach (int entityId in new List<int>(m_Entities.Keys))
            {
                if (m_Entities.ContainsKey(entityId))
                {
                    HideEntity(entityId);
                }
            }
        }

        private void Update()
        {
            foreach (KeyValuePair<int, Entity> pair in new List<KeyValuePair<int, Entity>>(m_Entities))
            {
                if (!m_Entities.ContainsKey(pair.Key))
                {
                    continue;
                }

                if (pair.Value == null)
                {
                    m_Entities.Remove(pair.Key);
                    continue;
                }

                if (pair.Value.Logic != null)
                {
                    pair.Value.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }

        private Transform GetGroup(string entityGroupName)
        {
            string groupName = entityGroupName ?? string.Empty;
            Transform group;
            if (!m_Groups.TryGetValue(groupName, out group) || group == null)
            {
                group = new GameObject("Entity Group - " + groupName).transform;
                group.SetParent(transform);
                m_Groups[groupName] = group;
            }

            return group;
        }
    }
}
