/*
 * Game framework component that opens and closes a loading mask and passes the start of tips on to
 * it. Progress returns 0, AddMaxProgress only logs the value, and the other setters have empty
 * bodies.
 */
using GameFramework;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Zalvevex.RPG.GameClient
{
    public class LoadingComponent : GameFrameworkComponent
    {
        [SerializeField]
        private LoadingMask m_LoadingMask = null;

        protected void Awake()
        {
        }

        public float Progress
        {
            get { return 0; }
        }

        public void OpenLoadingMask()
        {
            m_LoadingMask.ResetProgress();
            m_LoadingMask.gameObject.SetActive(true);
        }

        public void CloseLoadingMask()
        {
            m_LoadingMask.gameObject.SetActive(false);
        }

        public void AddMaxProgress(float value)
        {
            Log.Info("add progress " + value);
        }

        public void SetProgress(float value)
        {
        }

        public void SetTips(string text)
        {
        }

        public void SetProgressText(string text)
        {
        }

        public void StartToTips()
        {
            m_LoadingMask.EnableTips();
        }
    }
}
