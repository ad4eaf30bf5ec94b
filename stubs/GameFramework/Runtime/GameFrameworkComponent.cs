// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): GameFrameworkComponent and the type-only components.
using System.Collections.Generic;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Base of the framework components. Awake registers the component so that the others can find it
    /// (e.g. the entity component finds the event component); OnDestroy removes it.
    /// </summary>
    public abstract class GameFrameworkComponent : MonoBehaviour
    {
        private static readonly List<GameFrameworkComponent> s_Components = new List<GameFrameworkComponent>();

        protected virtual void Awake()
        {
            s_Components.Add(this);
        }

        protected virtual void OnDestroy()
        {
            s_Components.Remove(this);
        }

        /// <summary>
        /// The most recently registered live component of type T, or null.
        /// </summary>
        internal static T GetFrameworkComponent<T>() where T : GameFrameworkComponent
        {
            for (int i = s_Components.Count - 1; i >= 0; i--)
            {
                T component = s_Components[i] as T;
                if (component != null)
                {
                    return component;
                }
            }

            return null;
        }
    }

    public sealed class DataTableComponent : GameFrameworkComponent
    {
    }

    public sealed class DownloadComponent : GameFrameworkComponent
    {
    }

    public sealed class LocalizationComponent : GameFrameworkComponent
    {
    }

    public sealed class SettingComponent : GameFrameworkComponent
    {
    }

    public sealed class SoundComponent : GameFrameworkComponent
    {
    }

    public sealed class UIComponent : GameFrameworkComponent
    {
    }
}
