/*
 * Behaviour behind the loading mask that holds a speed, a progress ceiling and tips state. Start
 * sets the speed to 0.5 and clears the ceiling, and ResetProgress and EnableTips clear or restart
 * that state.
 */
using UnityEngine;

namespace Zalvevex.RPG.GameClient
{
    public class LoadingMask : MonoBehaviour
    {
        private float m_Speed;

        private float m_MaxProgress;

        private bool m_EnableTips;
        private string[] m_TipsList;
        private float m_Timer = -1;
        private float m_ConstTime = 6;

        private bool versionSet;

        private void Start()
        {
            versionSet = false;
            m_MaxProgress = 0;
            m_Speed = 0.5f;
        }

        private void Update()
        {
        }

        public void AddMaxProgress(float value)
        {
        }

        public void ResetProgress()
        {
            m_MaxProgress = 0;
            ResetTips();
        }

        public void EnableTips()
        {
            m_EnableTips = true;
            // EnableTips restarts the tips timer at 0 from its starting value of -1.
            m_Timer = 0;
            ResetTips();
        }

        private void ResetTips()
        {
        }
    }
}
