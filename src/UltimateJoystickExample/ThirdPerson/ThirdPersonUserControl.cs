using UnityEngine;

namespace UltimateJoystickExample.ThirdPerson
{
    [RequireComponent(typeof (ThirdPersonCharacter))]
    public class ThirdPersonUserControl : MonoBehaviour
    {
        int lastpress=0;
        private Transform m_Cam;                  // A reference to the main camera in the scenes transform
        private Vector3 m_CamForward;             // The current forward direction of the camera
        private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
        private bool m_Jump;
        private Vector3 m_Move;

        Vector3 m_MoveSkill;

        Vector3 m_MoveSkill1;
        Vector3 m_MoveSkill2;
        Vector3 m_MoveSkill3;
        Vector3 m_MoveLight;

        public Vector3 targetPos;

        private Canvas closecvs;




        private void FixedUpdate()
        {
            m_Character.feetPassedSeconds += Time.fixedDeltaTime;
            // read inputs
            float h = UltimateJoystick.GetHorizontalAxis("Move");
            float v = UltimateJoystick.GetVerticalAxis("Move");
            bool moveJoystickActive = UltimateJoystick.GetJoystickState("Move");



            float skillh0 = UltimateJoystick.GetHorizontalAxis("Skill0");
            float skillv0 = UltimateJoystick.GetVerticalAxis("Skill0");
            bool skillJoystickActive0 = UltimateJoystick.GetJoystickState("Skill0");


            float skillh1 = UltimateJoystick.GetHorizontalAxis("Skill1");
            float skillv1 = UltimateJoystick.GetVerticalAxis("Skill1");
            bool skillJoystickActive1 = UltimateJoystick.GetJoystickState("Skill1");

            float skillh2 = UltimateJoystick.GetHorizontalAxis("Skill2");
            float skillv2 = UltimateJoystick.GetVerticalAxis("Skill2");
            bool skillJoystickActive2 = UltimateJoystick.GetJoystickState("Skill2");

            float skillh3 = UltimateJoystick.GetHorizontalAxis("Skill3");
            float skillv3 = UltimateJoystick.GetVerticalAxis("Skill3");
            bool skillJoystickActive3 = UltimateJoystick.GetJoystickState("Skill3");

            //keyboard
            if (Input.GetKey(KeyCode.W))
            {
                v = 1f;
                h = 0;
            }
            if (Input.GetKey(KeyCode.A))
            {

                v = 0;
                h = -1f;
            }

            if (Input.GetKey(KeyCode.S))
            {
                v = -1f;
                h = 0;
            }
            if (Input.GetKey(KeyCode.D))
            {
                v = 0;
                h = 1f;
            }
            if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.A))
            {
                v = 0.5f;
                h = -0.5f;
            }
            if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.D))
            {
                v = 0.5f;
                h = 0.5f;
            }
            if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.D))
            {
                v = -0.5f;
                h = 0.5f;
            }
            if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.A))
            {
                v = -0.5f;
                h = -0.5f;
            }


            float lighth = UltimateJoystick.GetHorizontalAxis("Light");
            float lightv = UltimateJoystick.GetVerticalAxis("Light");
            bool lightJoystickActive = UltimateJoystick.GetJoystickState("Light");


            bool crouch = Input.GetKey(KeyCode.C);


            // calculate move direction to pass to character
            if (m_Cam != null)
            {
                // calculate camera relative direction to move:
                m_CamForward = Vector3.Scale(m_Cam.forward, new Vector3(1, 0, 1)).normalized;
                m_Move = v*m_CamForward + h*m_Cam.right;
                m_MoveSkill = skillv0 * m_CamForward + skillh0 * m_Cam.right;

                m_MoveSkill1 = skillv1 * m_CamForward + skillh1 * m_Cam.right;
                m_MoveSkill2 = skillv2 * m_CamForward + skillh2 * m_Cam.right;
                m_MoveSkill3 = skillv3 * m_CamForward + skillh3 * m_Cam.right;

                m_MoveLight = lightv * m_CamForward + lighth * m_Cam.right;
            }
            else
            {
                // we use world-relative directions in the case of no main camera
                m_Move = v*Vector3.forward + h*Vector3.right;
                m_MoveSkill = skillv0 * Vector3.forward + skillh0 * Vector3.right;

                m_MoveSkill1 = skillv1 * Vector3.forward + skillh1 * Vector3.right;
                m_MoveSkill2 = skillv2 * Vector3.forward + skillh2 * Vector3.right;
                m_MoveSkill3 = skillv3 * Vector3.forward + skillh3 * Vector3.right;

                m_MoveLight = lightv * Vector3.forward + lighth * Vector3.right;
            }
#if !MOBILE_INPUT
			// walk speed multiplier
			if (Input.GetKey(KeyCode.LeftShift)) m_Move *= 0.5f;
#endif

            // work out which skill joystick is held
            int pressed = 0;

            if (skillJoystickActive0)
            {
                pressed = 1;
            }
            if (skillJoystickActive1)
            {
                pressed = 2;
            }
            if (skillJoystickActive2)
            {
                pressed = 3;
            }
            if (skillJoystickActive3)
            {
                pressed = 4;

            }

            lastpress = pressed;
            // Move, crouch and jump go to the character (the skill sticks cast through JoyComp).
            m_Character.Move(m_Move, crouch, m_Jump);
            m_Jump = false;
        }
        public void PlayerJump()
        {
           
                m_Jump = true;
        }

        public void restart()
        {

            UnityEngine.SceneManagement.SceneManager.LoadScene("Battle");
        }
        public void ShowRestartUI()
        {

            closecvs = GameObject.Find("close").GetComponent<Canvas>();
            if (closecvs != null)
            {
                closecvs.transform.Find("Panel").gameObject.SetActive(true);
                //rank
                closecvs.transform.Find("Panel/bg/rank").gameObject.GetComponent<UnityEngine.UI.Text>().text = (GameMaster.Master.Battle.GetAliveUnits().Count + (GameMaster.Master.Battle.Me.AttrCmp.IsDie() ? 1 : 0)).ToString();
                
                //kill
                closecvs.transform.Find("Panel/bg/kill").gameObject.GetComponent<UnityEngine.UI.Text>().text = GameMaster.Master.Battle.Me.AttrCmp.KillCount.ToString();
               
            }
        }
        public void HideRestartUI()
        {
            closecvs = GameObject.Find("close").GetComponent<Canvas>();
            if (closecvs != null)
            {
                closecvs.transform.Find("Panel").gameObject.SetActive(false);

            }
        }


        private void Start()
        {
            // get the transform of the main camera
            if (Camera.main != null)
            {
                m_Cam = Camera.main.transform;
            }
            else
            {
                Debug.LogWarning(
                    "Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.");
                // we use self-relative controls in this case, which probably isn't what the user wants, but hey, we warned them!
            }

            // get the third person character ( this should never be null due to require component )
            m_Character = GetComponent<ThirdPersonCharacter>();


        }


        private void Update()
        {
        }
    }
}
