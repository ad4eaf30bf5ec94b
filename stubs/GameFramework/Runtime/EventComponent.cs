// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): EventId, EventComponent and the framework event args.
using System;
using System.Collections.Generic;
using GameFramework.Event;

namespace UnityGameFramework.Runtime
{
    public enum EventId
    {
        ResourceInitComplete = 1,
        LoadSceneSuccess,
        ShowEntitySuccess,
    }

    /// <summary>
    /// Handlers per EventId. Fire queues the event (from any thread) and Update delivers the queued events on
    /// the main thread; FireNow delivers at once.
    /// </summary>
    public sealed class EventComponent : GameFrameworkComponent
    {
        private readonly Dictionary<EventId, EventHandler<GameEventArgs>> m_Handlers = new Dictionary<EventId, EventHandler<GameEventArgs>>();
        private readonly Queue<KeyValuePair<object, GameEventArgs>> m_Events = new Queue<KeyValuePair<object, GameEventArgs>>();

        public void Subscribe(EventId id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            EventHandler<GameEventArgs> handlers;
            m_Handlers.TryGetValue(id, out handlers);
            m_Handlers[id] = handlers + handler;
        }

        public void Unsubscribe(EventId id, EventHandler<GameEventArgs> handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            EventHandler<GameEventArgs> handlers;
            if (m_Handlers.TryGetValue(id, out handlers))
            {
                m_Handlers[id] = handlers - handler;
            }
        }

        public void Fire(object sender, GameEventArgs e)
        {
            lock (m_Events)
            {
                m_Events.Enqueue(new KeyValuePair<object, GameEventArgs>(sender, e));
            }
        }

        public void FireNow(object sender, GameEventArgs e)
        {
            EventHandler<GameEventArgs> handlers;
            if (m_Handlers.TryGetValue((EventId)e.Id, out handlers) && handlers != null)
            {
                handlers(sender, e);
            }
        }

        private void Update()
        {
            // Only the events queued before this frame's delivery started; one fired by a handler waits a frame.
            int count;
            lock (m_Events)
            {
                count = m_Events.Count;
            }

            for (int i = 0; i < count; i++)
            {
                KeyValuePair<object, GameEventArgs> item;
                lock (m_Events)
                {
                    item = m_Events.Dequeue();
                }

                FireNow(item.Key, item.Value);
            }
        }
    }

    public sealed class ResourceInitCompleteEventArgs : GameEventArgs
    {
        public override int Id
        {
            get { return (int)EventId.ResourceInitComplete; }
        }
    }

    public sealed class LoadSceneSuccessEventArgs : GameEventArgs
    {
        public LoadSceneSuccessEventArgs(string sceneAssetName, object userData)
        {
            SceneAssetName = sceneAssetName;
            UserData = userData;
        }

        public override int Id
        {
            get { return (int)EventId.LoadSceneSuccess; }
        }

        public string SceneAssetName { get; private set; }

        public object UserData { get; private set; }
    }

    public sealed class ShowEntitySuccessEventArgs : GameEventArgs
    {
        public ShowEntitySuccessEventArgs(Entity entity, Type entityLogicType, object userData)
        {
            Entity = entity;
            EntityLogicType = entityLogicType;
            UserData = userData;
        }

        public override int Id
        {
            get { return (int)EventId.ShowEntitySuccess; }
        }

        public Entity Entity { get; private set; }

        public Type EntityLogicType { get; private set; }

        public object UserData { get; private set; }
    }
}
