// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): BaseComponent.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Framework settings (never editor resource mode). Awake keeps the framework root object across scene loads, so the procedures,
    /// events and entities survive SceneComponent.LoadScene.
    /// </summary>
    public sealed class BaseComponent : GameFrameworkComponent
    {
        public bool EditorResourceMode
        {
            get { return false; }
        }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(transform.root.gameObject);
        }
    }
}
