// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): BaseComponent.
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Framework settings. Awake keeps the framework root object across scene loads, so the procedures,
    /// events and entities survive SceneComponent.LoadScene.
    /// </summary>
    public sealed class BaseComponent : GameFrameworkComponent
    {
        [SerializeField]
        private bool m_EditorResourceMode = false;

        public bool EditorResourceMode
        {
            get { return m_EditorResourceMode; }
            set { m_EditorResourceMode = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(transform.root.gameObject);
        }
    }
}
