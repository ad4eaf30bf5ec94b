// Stand-in for UnityGameFramework.Runtime (Unity Game Framework): SceneComponent.
using System.Collections.Generic;
using System.IO;
using GameFramework;
using UnityEngine.SceneManagement;

namespace UnityGameFramework.Runtime
{
    /// <summary>
    /// LoadScene hands the scene to the engine's SceneManager; when the engine reports the scene built,
    /// LoadSceneSuccess is delivered at once, within the load, before the scene's objects run their first frame.
    /// </summary>
    public sealed class SceneComponent : GameFrameworkComponent
    {
        private readonly List<string> m_LoadingSceneAssetNames = new List<string>();

        protected override void Awake()
        {
            base.Awake();
            SceneManager.SceneBuilt += OnSceneBuilt;
        }

        protected override void OnDestroy()
        {
            SceneManager.SceneBuilt -= OnSceneBuilt;
            base.OnDestroy();
        }

        public void LoadScene(string sceneAssetName)
        {
            if (m_LoadingSceneAssetNames.Contains(sceneAssetName))
            {
                Log.Error("Scene asset '{0}' is being loaded.", sceneAssetName);
                return;
            }

            m_LoadingSceneAssetNames.Add(sceneAssetName);
            SceneManager.LoadScene(sceneAssetName);
        }

        private void OnSceneBuilt(string sceneName)
        {
            string sceneAssetName = null;
            foreach (string loading in m_LoadingSceneAssetNames)
            {
                if (loading == sceneName || Path.GetFileNameWithoutExtension(loading) == Path.GetFileNameWithoutExtension(sceneName))
                {
                    sceneAssetName = loading;
                    break;
                }
            }

            if (sceneAssetName == null)
            {
                return;
            }

            m_LoadingSceneAssetNames.Remove(sceneAssetName);
            GetFrameworkComponent<EventComponent>().FireNow(this, new LoadSceneSuccessEventArgs());
        }
    }
}
