// Stand-in for GameFramework (Game Framework library): GameFrameworkEventArgs and GameFramework.Event.GameEventArgs.
using System;

namespace GameFramework
{
    public abstract class GameFrameworkEventArgs : EventArgs
    {
    }
}

namespace GameFramework.Event
{
    /// <summary>
    /// Base of the events the event component delivers; Id tells which subscribers receive it.
    /// </summary>
    public abstract class GameEventArgs : GameFrameworkEventArgs
    {
        public abstract int Id
        {
            get;
        }
    }
}
