// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): Entity and EntityLogic.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Put on every shown entity's object by the entity component.
    /// </summary>
    public sealed class Entity : MonoBehaviour
    {
        public int Id { get; private set; }

        public EntityLogic Logic { get; private set; }

        internal void Init(int entityId, EntityLogic logic)
        {
            Id = entityId;
            Logic = logic;
        }
    }

    /// <summary>
    /// The game's part of an entity. The hooks are protected internal virtual: the game overrides them in the
    /// same assembly.
    /// </summary>
    public abstract class EntityLogic : MonoBehaviour
    {
        protected internal virtual void OnInit(object userData)
        {
        }

        protected internal virtual void OnShow(object userData)
        {
        }

        protected internal virtual void OnHide(object userData)
        {
        }

        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
        }
    }
}
