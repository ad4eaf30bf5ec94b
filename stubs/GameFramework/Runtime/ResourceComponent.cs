// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): ResourceComponent.
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Assets are read on demand from Assets/ by the engine stand-in, so InitResources has nothing to prepare:
    /// it fires ResourceInitComplete.
    /// </summary>
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        [SerializeField]
        private ResourceMode m_ResourceMode = ResourceMode.Package;

        public ResourceMode ResourceMode
        {
            get { return m_ResourceMode; }
            set { m_ResourceMode = value; }
        }

        public void InitResources()
        {
            EventComponent eventComponent = GetFrameworkComponent<EventComponent>();
            if (eventComponent == null)
            {
                Log.Fatal("Event component is invalid.");
                return;
            }

            eventComponent.Fire(this, new ResourceInitCompleteEventArgs());
        }
    }
}
