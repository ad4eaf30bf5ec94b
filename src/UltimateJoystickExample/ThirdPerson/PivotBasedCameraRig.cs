using UnityEngine;

namespace UltimateJoystickExample.ThirdPerson
{
    public abstract class PivotBasedCameraRig : AbstractTargetFollower
    {
        protected Transform m_Cam; // the transform of the camera
        protected Transform m_Pivot; // the point at the origin of the camera rig
        protected Vector3 m_LastTargetPosition;


        protected virtual void Awake()
        {
            // find the camera in the object hierarchy
            m_Cam = GetComponentInChildren<Camera>().transform;
            // The pivot is the camera's direct parent, so the camera must sit exactly one level
            // below the pivot.
            m_Pivot = m_Cam.parent;
        }
    }
}
