// Stand-in for Ultimate Joystick's example camera rig: FreeLookCam, the rig (a PivotBasedCameraRig) that keeps its
// position on the target.
using UnityEngine;

namespace UltimateJoystickExample.ThirdPerson
{
    public class FreeLookCam : PivotBasedCameraRig
    {
        protected override void FollowTarget(float deltaTime)
        {
            transform.position = m_Target.position;
        }
    }
}
