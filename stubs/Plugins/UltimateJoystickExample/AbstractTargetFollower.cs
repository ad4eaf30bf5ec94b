// Stand-in for Ultimate Joystick's example camera rig: AbstractTargetFollower, a MonoBehaviour that follows a target
// transform every frame.
using UnityEngine;

namespace UltimateJoystickExample.ThirdPerson
{
    public abstract class AbstractTargetFollower : MonoBehaviour
    {
        [SerializeField] protected Transform m_Target;

        public Transform Target
        {
            get { return m_Target; }
        }

        public virtual void SetTarget(Transform newTransform)
        {
            m_Target = newTransform;
        }

        protected abstract void FollowTarget(float deltaTime);

        protected virtual void LateUpdate()
        {
            if (m_Target != null)
            {
                FollowTarget(Time.deltaTime);
            }
        }
    }
}
