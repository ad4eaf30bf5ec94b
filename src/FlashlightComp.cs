/*
 * Drives a unit's vision light and the main camera from input. ShowLight records the camera's
 * local position on its first call. While the light is open, each call pulls the camera back along
 * local Z one step at a time, up to a limit. While it is closed, each call moves the camera back
 * until it is restored, then clears the record. RotateLight turns the light one degree per call
 * toward the direction of a stick input.
 */
using UnityEngine;
using UnityEngine.AI;

public class FlashlightComp
{
    /// <summary>
    /// True while the camera's resting position is stored; cleared once the camera is back, so the
    /// next ShowLight records it again.
    /// </summary>
    bool isrecorded = false;
    Vector3 cameraPos;
    float cameraPosZ;
    float tmpz;
    /// <summary>
    /// Z change per ShowLight call.
    /// </summary>
    public float upspeed = 1f;
    /// <summary>
    /// The camera stops moving once its local Z is at or below -uplimit.
    /// </summary>
    public float uplimit = 35;
    float tmpy = 0f;
    float tmpx = 0f;
    public FlashlightComp(BattleUnit unit)
    {
        Unit = unit;
    }
    public BattleUnit Unit { get; private set; }


    public void Init()
    {
       
    }

    public void ShowLight(bool isOpen, Vector3 move)
    {
        Transform light = Unit.Trans.Find("VisionLight");
        Transform vision = Unit.Trans.Find("VisionBase");
        if(!isrecorded)
        {
            isrecorded = true;
            cameraPos = Camera.main.transform.localPosition;
            cameraPosZ = Camera.main.transform.localPosition.z;
            tmpz = cameraPosZ;
            tmpy = Camera.main.transform.localPosition.y;
            tmpx = Camera.main.transform.localPosition.x;

        }
        if (light != null)
        {
            if(isOpen)
            {
                Debug.Log(" open:  tmpz" + tmpz + "    Camerapos :" + cameraPosZ);
                light.gameObject.SetActive(true);
                // Example: from z -10 with upspeed 1 and uplimit 35, 25 open calls reach -35, and
                // it stays there.
                if (tmpz > -uplimit)
                {
                    tmpz -= upspeed;
                }
                Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, tmpz);
            }
            else
            {
                // Within 0.1 of the stored Z, the exact stored position is put back, which also
                // restores X and Y.
                if (Mathf.Abs(tmpz - cameraPosZ) > 0.1f)
                {
                    tmpz += upspeed;
                    Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, tmpz);
                }
                else
                {
                    Camera.main.transform.localPosition = cameraPos;
                    isrecorded = false;
                }

                light.gameObject.SetActive(false);
                // The close path reads a FieldOfView from the VisionBase child, so that child is
                // needed whenever VisionLight exists.
                vision.gameObject.GetComponent<FieldOfView>().UpdateView();
            }            
        }
    }

    public void RotateLight(Vector3 move)
    {
        Transform light = Unit.Trans.Find("VisionLight");
        Vector3 mmove = move;
        // Stick inputs of length 0.5 or less are ignored.
        if (light != null && move.magnitude>0.5f)
        {
            // stickAngle is the signed angle from +Z, negative toward -X; it is then mapped to
            // 0–360 to match the light's yaw.
            float stickAngle = Vector3.Angle(move, new Vector3(0, 0, 1));
            if (move.x < 0)
            {
                stickAngle = -stickAngle;
            }
          
            if(move.magnitude>1)
            {
                move.Normalize();  
            }
            move = Unit.Trans.InverseTransformDirection(move);
            move = Vector3.ProjectOnPlane(move, m_GroundNormal);

            float angle1 = stickAngle;
            if (stickAngle < 0)
            {
                angle1 = 360 + stickAngle;
            }          

            float angle2 = light.rotation.eulerAngles.y;
            // Shifting both angles keeps the gap meaningful: when the yaw is past 180 and the
            // target is not, the gap gains 360, which picks the shorter way round. Example: target
            // 10 and yaw 350 give 190 - 170 = 20, so the light turns +1 through 0.
            if (angle2 > 180 && angle1 > 180)
            {
                angle2 -= 180;
                angle1 -= 180;
            }
            else if (angle2 > 180 && angle1 <= 180)
            {
                angle2 -= 180;
                angle1 += 180;
            }
             
            float angleGap =angle1- angle2;
            // A gap of 1 degree or less counts as aligned, so the light does not flip back and
            // forth.
            if(Mathf.Abs(angleGap)>1)
            {
                if (angleGap > 0 && angleGap < 180)
                    light.Rotate(0, 1f, 0);
                else
                    light.Rotate(0, -1f, 0);
            }
            
        }
    }


   
    float m_ForwardAmount;
    float m_GroundCheckDistance = 0.1f;

    Vector3 m_GroundNormal;
    bool m_IsGrounded;

    /// <summary>
    /// 检查脚下是否是地面  检查地表法线  斜坡移动会用到
    /// </summary>
    void CheckGroundStatus()
    {
        RaycastHit hitInfo;
        // The ray starts 0.1 above the unit and reaches 0.1 down, so only ground at the unit's own
        // height counts; otherwise the normal falls back to straight up.
        if (Physics.Raycast(Unit.Trans.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
        {
            m_GroundNormal = hitInfo.normal;
            m_IsGrounded = true;
        }
        else
        {
            m_IsGrounded = false;
            m_GroundNormal = Vector3.up;
        }
    }

}
