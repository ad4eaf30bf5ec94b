/*
 * Drives a player character from direction input. Move turns a world-space direction into local
 * turn and forward amounts, refreshes the ground state and rotates the body. It then resizes the
 * capsule for crouching and feeds the Animator, and OnAnimatorMove turns the animation's
 * root-motion step into Rigidbody velocity while grounded. The other public methods drive battle
 * visuals: skill direction indicators, an attack range marker, and a vision light that steps
 * toward the stick heading while the camera dollies back. ReleaseSkill plays a skill animation and
 * triggers the attack, and MoveCharacter moves the battle unit and drops footprints. Start must
 * run before Move, because it caches the Animator, Rigidbody, capsule and "feet" template that the
 * other methods use.
 */
using System;
using UnityEngine;

namespace UltimateJoystickExample.ThirdPerson {

    public class ThirdPersonCharacter : MonoBehaviour {

        public BattleUnit Unit { get; set; }
        [SerializeField] float m_AnimSpeedMultiplier = 1f; // a speed multiplier for the animator, used for speeding up / slowing down the character animations
        [SerializeField, Range(1f, 4f)] float m_GravityMultiplier = 2f; // how much extra gravity is applied when the character is in the air
        [SerializeField] float m_GroundCheckDistance = 0.1f; // determines how far to check for ground when our character is on the ground, used to stick to ground
        [SerializeField] float m_JumpPower = 12f; // determines the jump force applied when jumping
        [SerializeField] float m_MoveSpeedMultiplier = 1f; // a speed multiplier for the movement
        [SerializeField] float m_MovingTurnSpeed = 360; // how fast the character turns around when stepping from one direction to another
        [SerializeField] float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
        [SerializeField] float m_StationaryTurnSpeed = 180; // how fast the character turns around when standing still


        /// <summary>
        /// Used both as the fraction of the capsule radius for the headroom sphere casts and as the
        /// run-cycle point that splits the two legs.
        /// </summary>
        const float k_Half = 0.5f;
        Animator m_Animator;
        CapsuleCollider m_Capsule; // the capsule collider of the character
        /// <summary>
        /// Original capsule center and height, cached in Start and restored when the character
        /// stands up again.
        /// </summary>
        Vector3 m_CapsuleCenter;
        float m_CapsuleHeight;
        bool m_Crouching;
        float m_ForwardAmount; // the forward amount of movement
        /// <summary>
        /// Surface normal under the character, or Vector3.up when airborne; Move, RotateSkill and
        /// RotateLight project their directions onto it.
        /// </summary>
        Vector3 m_GroundNormal;
        bool m_IsGrounded;
        float m_OrigGroundCheckDistance;

        /// <summary>
        /// Local heading in radians, written by RotateSkill and RotateLight from Atan2 and read by
        /// SkillRotation.
        /// </summary>
        float m_skillrotate;
        Rigidbody m_Rigidbody;
        float m_TurnAmount; // the turn amount
        /// <summary>
        /// World position to aim at; a zero vector counts as no target, because RotateSkill only
        /// uses it when its magnitude is non-zero.
        /// </summary>
        public Vector3 target=Vector3.zero;

        /// <summary>
        /// Per-call step and lower bound for the camera's local z in ShowLight.
        /// </summary>
        public float upspeed;
        public float uplimit;
        public GameObject feet;
        /// <summary>
        /// Minimum time between footprints; feetPassedSeconds must be advanced by the caller and is
        /// reset to 0 on each spawn.
        /// </summary>
        public float feetIntervalSeconds;
        public float feetPassedSeconds;

      
        /// <summary>
        /// Adds yaw on top of animation rotation. The speed is lerped by forward amount, so forward
        /// 0 gives 180°/s and forward 1 gives 360°/s. For turn 0.5 and forward 0.5 that is 0.5 ×
        /// 270 = 135° per second.
        /// </summary>
        void ApplyExtraTurnRotation()
        {
            // help the character turn faster (this is in addition to root rotation in the animation)
            float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
            transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
        }

        /// <summary>
        /// Hides roofs while the character is inside them. Any tag containing "Roof" as a substring
        /// matches. For each direct child, the first MeshRenderer in that child's subtree is
        /// disabled, then the roof's own renderer if it has one.
        /// </summary>
        void OnTriggerEnter(Collider collision)
        {
            if (collision.gameObject.tag.Contains("Roof"))
            {

                int children = collision.gameObject.transform.childCount;

                for (int i = 0; i < children; i++)
                {

                    collision.gameObject.transform.GetChild(i).GetComponentInChildren<MeshRenderer>().enabled = false;
                }
                MeshRenderer mr = collision.gameObject.GetComponent<MeshRenderer>();
                if (mr != null)
                {
                    mr.enabled = false;
                }
            }
        }

        /// <summary>
        /// Mirror of OnTriggerEnter: re-enables the same child and root renderers on leaving,
        /// skipping children that have no MeshRenderer.
        /// </summary>
        void OnTriggerExit(Collider collision)
        {
            if (collision.gameObject.tag.Contains("Roof"))
            {

                int children = collision.gameObject.transform.childCount;

                for (int i = 0; i < children; i++)
                {
                    MeshRenderer mr = collision.gameObject.transform.GetChild(i).GetComponentInChildren<MeshRenderer>();
                    if (mr != null)
                    {
                        mr.enabled = true;
                    }
                }
                 MeshRenderer mrb= collision.gameObject.GetComponent<MeshRenderer>();
                if (mrb != null)
                {
                    mrb.enabled = true;
                }
            }
        }

        

        /// <summary>
        /// The ray starts 0.1 above the pivot and by default is 0.1 long, so it reaches exactly
        /// down to pivot height. Root motion is switched on only when grounded, which is what lets
        /// OnAnimatorMove drive the velocity.
        /// </summary>
        void CheckGroundStatus()
        {
            RaycastHit hitInfo;


            {
                if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
                {
                    m_GroundNormal = hitInfo.normal;
                    m_IsGrounded = true;
                    m_Animator.applyRootMotion = true;
                }
                else
                {
                    m_IsGrounded = false;
                    m_GroundNormal = Vector3.up;
                    m_Animator.applyRootMotion = false;
                }


            }
        }

        /// <summary>
        /// Requires an Animator, Rigidbody and CapsuleCollider on this object and a child named
        /// "feet"; that child is kept as the template for footprints.
        /// </summary>
        void Start()
        {
            m_Animator = GetComponent<Animator>();
            m_Rigidbody = GetComponent<Rigidbody>();
            m_Capsule = GetComponent<CapsuleCollider>();
            m_CapsuleHeight = m_Capsule.height;
            m_CapsuleCenter = m_Capsule.center;
            m_OrigGroundCheckDistance = m_GroundCheckDistance;
            isReleased = false;
            isReleasingSkill = false;
            currentIndex = -1;
            target = Vector3.zero;
            isrecorded = false;
            tmpz = 0;
            feet = transform.Find("feet").gameObject;
            feetIntervalSeconds = 0.5f;
            feetPassedSeconds = 0;
        }

        void HandleAirborneMovement()
        {
            // apply extra gravity from multiplier:
            Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;

        }

        /// <summary>
        /// A jump is only accepted when not crouching and when layer 0 is in the "Grounded" state.
        /// It marks the character airborne, turns off root motion and resets the ground check
        /// distance to 0.1.
        /// </summary>
        void HandleGroundedMovement(bool crouch, bool jump)
        {
            // check whether conditions are right to allow a jump:
            if (jump && !crouch)
            {
                if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Grounded"))
                {
                    m_IsGrounded = false;
                    m_Animator.applyRootMotion = false;
                    m_GroundCheckDistance = 0.1f;

                }
            }
        }

        /// <summary>
        /// Example: input (0,0,2) is normalized to (0,0,1). If the character faces world +x, the
        /// local direction is (-1,0,0), so the turn is Atan2(-1,0) ≈ -1.57 and forward is 0.
        /// ApplyExtraTurnRotation then turns it left at about 283°/s.
        /// </summary>
        public void Move(Vector3 move, bool crouch, bool jump)
        {
            // turn the world relative move vector into a local turn amount and forward amount
            if (move.magnitude > 1f)
            {
                move.Normalize();
            }
            move = transform.InverseTransformDirection(move);
            // The ground check runs before the projection so the plane uses this frame's normal.
            CheckGroundStatus();
            move = Vector3.ProjectOnPlane(move, m_GroundNormal);
            m_TurnAmount = Mathf.Atan2(move.x, move.z);
            m_ForwardAmount = move.z;

            ApplyExtraTurnRotation();

            // grounded and airborne movement are handled differently
            if (m_IsGrounded)
            {
                HandleGroundedMovement(crouch, jump);
            }
            else
            {
                HandleAirborneMovement();
            }

            // The crouch resize runs before the headroom check, so a blocked stand-up leaves
            // m_Crouching set for UpdateAnimator.
            ScaleCapsuleForCrouching(crouch);
            PreventStandingInLowHeadroom();

            // pass the state on to the animator
            UpdateAnimator(move);
        }

        /// <summary>
        /// Uses the Animator on the first child, not the cached m_Animator. Indices 0 to 3 call
        /// AttackTarget with the same index, and 2 and 3 both play "Skill2". Any other index only
        /// plays "Atk" and triggers no attack.
        /// </summary>
        public void ReleaseSkill(int index)
        {
            isReleasingSkill = true;
           
            Transform model = transform.GetChild(0);
            Animator role_anim = model.gameObject.GetComponent<Animator>();

            switch (index)
            {

                case 0:
                    role_anim.CrossFade("Atk", 0);
                    gameObject.GetComponent<Zalvevex.RPG.GameClient.Character>().AttackTarget(0);
                    break;

                case 1:

                    role_anim.CrossFade("Skill1",0);
                    gameObject.GetComponent<Zalvevex.RPG.GameClient.Character>().AttackTarget(1);
                    break;

                case 2:
                    gameObject.GetComponent<Zalvevex.RPG.GameClient.Character>().AttackTarget(2);
                    role_anim.CrossFade("Skill2", 0);
                    break;

                case 3:

                    gameObject.GetComponent<Zalvevex.RPG.GameClient.Character>().AttackTarget(3);
                    role_anim.CrossFade("Skill2",0);

                    break;
                default:
                    role_anim.CrossFade("Atk", 0);
                    break;
            }

        }

        /// <summary>
        /// Stick input under magnitude 0.2 (sqrMagnitude 0.04) is ignored. The indicator is the
        /// child "skill" plus index, laid flat by the 90° pitch and turned to the signed angle from
        /// world +z. For example, move (-1,0,1) gives 45° and, because x &lt; 0, a yaw of -45°.
        /// </summary>
        public void RotateSkill(Vector3 move,int index)
        {
            if (move.sqrMagnitude<0.04f)
            {
                return;
            }

           Transform indicator = transform.Find("skill" + index);
            Vector3 camForward = move;
            if (null != indicator)
            {


                float current = Vector3.Angle(move, new Vector3(0f, 0f, 1f));
                if (move.x<0)
                {
                    current = -current;
                }
               


                if (move.magnitude > 1f)
                {
                    move.Normalize();
                }

                move = transform.InverseTransformDirection(move);  
                move = Vector3.ProjectOnPlane(move, m_GroundNormal);
            
                m_ForwardAmount = move.z;


                m_skillrotate = Mathf.Atan2(move.x, move.z);

                 indicator.rotation = Quaternion.Euler(90, current, 0);

              

                // Reached only when the projected local direction has no horizontal part. The
                // indicator then resets, and it points at target instead whenever a target is set.
                if (move.x == 0 && move.z == 0)
                {
                    indicator.localRotation= Quaternion.Euler(90, 0, 0);
                    if (target.magnitude!=0)
                    {
                        Vector3 target_move = target-transform.position;
                        float target_current = Vector3.Angle(target_move, new Vector3(0f, 0f, 1f));
                        if (target_move.x < 0)
                        {
                            target_current = -target_current;
                        }

                        indicator.rotation = Quaternion.Euler(90, target_current, 0);
                    }
                }
            }


        }
        /// <summary>
        /// Turns the "VisionLight" child toward the stick heading by 5° per call, ignoring gaps of
        /// 1° or less and input of magnitude 0.5 or less.
        /// </summary>
        public void RotateLight(Vector3 move )
        {
            Transform visionLight = transform.Find("VisionLight");
            Vector3 camForward = move;
            
            if (null != visionLight&&move.magnitude>0.5f)
            {
                
                float current = Vector3.Angle(move, new Vector3(0f, 0f, 1f));
                if (move.x < 0)
                {
                    current = -current;
                }


                if (move.magnitude > 1f)
                {
                    move.Normalize();
                }
                move = transform.InverseTransformDirection(move);   
                move = Vector3.ProjectOnPlane(move, m_GroundNormal);
              
                m_ForwardAmount = move.z;


                m_skillrotate = Mathf.Atan2(move.x, move.z);

                // Maps the signed angle into 0 to 360 so it is on the same scale as eulerAngles.y,
                // for example -90 becomes 270.
                float current2 = current;
                if (current<0)
                {
                    current2 = 360 + current;
                }
               
                float transform_current = visionLight.rotation.eulerAngles.y;
            
                // Shifts both angles so the gap picks the shorter way round. Example: light at
                // 200°, target 90°: they become 20 and 270, the gap of 250 is outside 0 to 180, so
                // it turns -5°. Light at 300°, target 270°: they become 120 and 90, the gap is
                // -30, so it turns -5°.
                if (transform_current>180&&current2>180)
                {
                    transform_current -= 180;
                    current2 -= 180;
                }else if(transform_current > 180 && current2 <= 180)
                {

                    transform_current -= 180;
                    current2 += 180;
                }

                float angleGap = current2 - transform_current;
              

                if (Mathf.Abs(angleGap) > 1)
                {
                    if (angleGap > 0 && angleGap < 180)
                    {
                        visionLight.Rotate(0f, 5f, 0);
                    }
                    else
                    {
                        visionLight.Rotate(0f, -5f, 0);

                    }
                }
            }
        }

        /// <summary>
        /// Crouching halves the capsule's height and center once, and the m_Crouching guard stops
        /// it halving again. Standing first sphere-casts upward; with radius 0.3 and height 1.8 the
        /// cast starts 0.15 up, with radius 0.15 and length 1.65. A hit keeps the character
        /// crouched.
        /// </summary>
        void ScaleCapsuleForCrouching(bool crouch)
        {
            if (m_IsGrounded && crouch)
            {
                if (m_Crouching) return;
                m_Capsule.height = m_Capsule.height / 2f;
                m_Capsule.center = m_Capsule.center / 2f;
                m_Crouching = true;
            }
            else
            {
                Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
                float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
                if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength))
                {
                    m_Crouching = true;
                    return;
                }
                m_Capsule.height = m_CapsuleHeight;
                m_Capsule.center = m_CapsuleCenter;
                m_Crouching = false;
            }
        }

        public void SetSkillButton(bool state,int index, int current,Vector3 move)
        {
            ShowSkillDir(state, index,current, move);
           
        }
       
        /// <summary>
        /// Shows or hides the child named "range"; nothing happens if that child is absent.
        /// </summary>
        public void ShowRange(bool isOpen,int index)
        {
            Transform atk_range = transform.Find("range");
            if(atk_range!=null)
            {
                if (isOpen)
                {
                    atk_range.gameObject.SetActive(true);

                }
                else
                {
                    atk_range.gameObject.SetActive(false);

                }
            }
        }

        bool isReleased = false;
        /// <summary>
        /// -1 means no skill button is held; ShowSkillDir stores the caller's current value here.
        /// </summary>
        public int currentIndex = -1;
        public bool isReleasingSkill = false;


        /// <summary>
        /// The first call records the camera's local position. While open, each call moves z down
        /// by upspeed until it is no longer above -uplimit. For example, start -5, upspeed 0.5 and
        /// uplimit 8 give -5.5, -6 and so on until -8. While closed, z moves back by upspeed until
        /// it is within 0.1 of the recorded value. It then snaps to the recorded position and
        /// clears isrecorded, so the next call records again.
        /// </summary>
        public void ShowLight(bool isOpen,Vector3 move)
        {
            Transform visionLight = transform.Find("VisionLight");
            Transform visionBase = transform.Find("VisionBase");


            if (isrecorded == false)
            {
                isrecorded = true;
                cameraPos = Camera.main.transform.localPosition;
                cameraPosZ = Camera.main.transform.localPosition.z;
                tmpz = cameraPosZ;
                tmpy = Camera.main.transform.localPosition.y;
                tmpx = Camera.main.transform.localPosition.x;
             
            }

            if (visionLight != null)
            {
                if (isOpen == true)
                {
                    visionLight.gameObject.SetActive(true);
                   
                    if(tmpz> -uplimit)
                    {
                        tmpz -= upspeed;
                    }
                        
                    Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, tmpz);
                    

                }
                else
                {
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


                    visionLight.gameObject.SetActive(false);
                    // Closing also refreshes the FieldOfView on the "VisionBase" child; this path
                    // needs that child to exist.
                    visionBase.gameObject.GetComponent<FieldOfView>().UpdateView();



                }
            }
        }
        Vector3 cameraPos;
        float cameraPosZ;
        bool isrecorded = false;
        float tmpz = 0, tmpy = 0, tmpx = 0;

        /// <summary>
        /// Opening stores current and clears isReleased. Closing sets isReleased only when index
        /// equals currentIndex - 1, so current is expected to be the one-based form of index.
        /// </summary>
        public void ShowSkillDir(bool isOpen, int index,int current, Vector3 move)
        {
            Transform indicator = transform.Find("skill"+index);


            if (indicator != null)
            {
                if (isOpen)
                {
                    currentIndex = current;
                    isReleased = false;
                    
                    indicator.gameObject.SetActive(true);
                }
                else
                {
                    if (isReleased == false && index == currentIndex - 1)
                    {
                        isReleased = true;
                    }



                    indicator.gameObject.SetActive(false);
                }
            }
        }

        public void StopCharacter()
        {
            Transform transan = transform;

        }

        /// <summary>
        /// Replaces the Rigidbody's whole velocity, including y, with the animation step divided by
        /// the frame time. For example, a 0.05 step over 0.02 s at multiplier 1 gives 2.5 units/s.
        /// The deltaTime check avoids dividing by zero while paused.
        /// </summary>
        public void OnAnimatorMove()
        {
            // we implement this function to override the default root motion.
            // this allows us to modify the positional speed before it's applied.
            if (m_IsGrounded && Time.deltaTime > 0)
            {
                Vector3 v = (m_Animator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;

                m_Rigidbody.velocity = v;
            }
        }

        /// <summary>
        /// Only sets the crouch flag when something is overhead; the capsule itself is not resized
        /// here.
        /// </summary>
        void PreventStandingInLowHeadroom()
        {
            // prevent standing up in crouch-only zones
            if (!m_Crouching)
            {
                Ray crouchRay = new Ray(m_Rigidbody.position + Vector3.up * m_Capsule.radius * k_Half, Vector3.up);
                float crouchRayLength = m_CapsuleHeight - m_Capsule.radius * k_Half;
                if (Physics.SphereCast(crouchRay, m_Capsule.radius * k_Half, crouchRayLength))
                {
                    m_Crouching = true;
                }
            }
        }

        /// <summary>
        /// Spins obj about its local z axis by m_skillrotate times the lerped turn speed times 0.3,
        /// per second.
        /// </summary>
        void SkillRotation(Transform obj)
        {       

            
            float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
            
            obj.Rotate(0, 0, -m_skillrotate * turnSpeed * 0.3f * Time.deltaTime);



        }

        /// <summary>
        /// Forward and Turn are damped over 0.1 s. The run cycle wraps normalizedTime plus the leg
        /// offset into 0 to 1. For example, 1.4 + 0.2 wraps to 0.6, which is at least 0.5, so
        /// JumpLeg becomes -1 × forward.
        /// </summary>
        void UpdateAnimator(Vector3 move)
        {
            // update the animator parameters
            m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
            m_Animator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);
            m_Animator.SetBool("Crouch", m_Crouching);
            m_Animator.SetBool("OnGround", m_IsGrounded);

            // calculate which leg is behind, so as to leave that leg trailing in the jump animation
            // (This code is reliant on the specific run cycle offset in our animations,
            // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
            float runCycle =
                Mathf.Repeat(
                    m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
            float jumpLeg = (runCycle < k_Half ? 1 : -1) * m_ForwardAmount;
            // JumpLeg is only written while grounded, so it keeps its last value during a jump.
            if (m_IsGrounded)
            {
                m_Animator.SetFloat("JumpLeg", jumpLeg);
            }

            // the anim speed multiplier allows the overall speed of walking/running to be tweaked in the inspector,
            // which affects the movement speed because of the root motion.
            if (m_IsGrounded && move.magnitude > 0)
            {
                m_Animator.speed = m_AnimSpeedMultiplier;
            }
            else
            {
                // don't use that while airborne
                m_Animator.speed = 1;
            }
        }
      

        /// <summary>
        /// Moves the local player's battle unit rather than this transform. Nothing happens when
        /// there is no player, when it is dead or when its block time is positive. Input above
        /// magnitude 0.2 sets the animation speed to 1, spawns a footprint once the interval has
        /// passed, and hands a yaw to UnitCalc.Move that uses the same signed angle from +z as
        /// RotateSkill.
        /// </summary>
        public void MoveCharacter(Vector3 move, int index)
        {
            var me = GameMaster.Master.Battle.Me;
            if (me == null) return;
            if(me.AttrCmp.IsDie())
            {
                return;
            }
            if(me.SkillCmp.BlockTime > 0)
            {
                return;
            }
           
           Transform transan = transform;
          
            if (move.magnitude > 0.2)
            {
                if (Unit != null) Unit.AnimSmCmp.SetSpeed(1);
                if(feet!=null && feetPassedSeconds >=feetIntervalSeconds)
                {
                    feetPassedSeconds = 0;
                    GameObject footprint = Instantiate(feet);
                    footprint.name = "feet";
                    footprint.SetActive(true);
                    // Footprints sit at fixed height 0.1, laid flat by the 90° pitch, with the
                    // character's yaw negated about z.
                    footprint.transform.position=new Vector3(transform.position.x, 0.1f, transform.position.z);
                    footprint.transform.rotation = Quaternion.Euler(90, 0,-transform.rotation.eulerAngles.y);

                    footprint.gameObject.AddComponent<FeetController>();

                }
                if (transan != null)
                {
                    Vector3 camForward = move;
                  
                    float current = Vector3.Angle(move, new Vector3(0f, 0f, 1f));
                   if(move.x<0)
                    {
                        current = -current;
                    }

                 

                    UnitCalc.Move(me, Quaternion.Euler(0, current, 0));
                }
            }
            else
            {
                if (Unit != null) Unit.AnimSmCmp.SetSpeed(0);
            }
           
           
        }

    }



}
