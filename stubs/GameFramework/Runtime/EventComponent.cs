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
    /// Handlers per EventId. Fire puts an event into a queue that Update delivers; FireNow delivers it at once.
    /// </summary>
    public sealed class EventComponent : GameFrameworkComponent
    {
        private readonly Dictionary<EventId, EventHandler<GameEventArgs>> m_Handlers = new Dictionary<EventId, EventHandler<GameEventArgs>>();
        private readonly Queue<KeyValuePair<object, GameEventArgs>> m_Events = new Queue<KeyValuePair<object, GameEventArgs>>();

        public void Subscribe(EventId id, EventHandler<GameEventArgs> handler)
        {
            EventHandler<GameEventArgs> handlers;
            m_Handlers.TryGetValue(id, out handlers);
            // The same handler subscribed twice runs twice here, whereas the framework's event
            // component throws on a duplicate handler.
            m_Handlers[id] = handlers + handler;
        }

        public void Unsubscribe(EventId id, EventHandler<GameEventArgs> handler)
        {
            EventHandler<GameEventArgs> handlers;
            m_Handlers.TryGetValue(id, out handlers);
            m_Handlers[id] = handlers - handler;
        }

        internal void Fire(object sender, GameEventArgs e)
        {
            m_Events.Enqueue(new KeyValuePair<object, GameEventArgs>(sender, e));
        }

        internal void FireNow(object sender, GameEventArgs e)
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
            for (int count = m_Events.Count; count > 0; count--)
            {
                // The framework's event pool keeps dequeuing until the queue is empty, so there an
                // event fired by a handler is delivered in the same frame.
                KeyValuePair<object, GameEventArgs> item = m_Events.Dequeue();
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
        public override int Id
        {
            get { return (int)EventId.LoadSceneSuccess; }
        }
    }

    public sealed class ShowEntitySuccessEventArgs : GameEventArgs
    {
        public ShowEntitySuccessEventArgs(Entity entity)
        {
            Entity = entity;
        }

        public override int Id
        {
            get { return (int)EventId.ShowEntitySuccess; }
        }

        public Entity Entity { get; private set; }
    }
}
