// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): BaseComponent.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Framework settings (editor resource mode off unless set). Awake keeps the framework root object across scene loads, so the procedures,
    /// events and entities survive SceneComponent.LoadScene.
    /// </summary>
    public sealed class BaseComponent : GameFrameworkComponent
    {
        public bool EditorResourceMode { get; set; }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(transform.root.gameObject);
        }
    }
}
