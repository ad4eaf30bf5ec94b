// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): ResourceComponent.
using GameFramework.Resource;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// Assets are read on demand from Assets/ by the engine stand-in, so InitResources has nothing to prepare:
    /// it fires ResourceInitComplete.
    /// </summary>
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        public ResourceMode ResourceMode
        {
            get { return ResourceMode.Package; }
        }

        public void InitResources()
        {
            GetFrameworkComponent<EventComponent>().Fire(this, new ResourceInitCompleteEventArgs());
        }
    }
}
