/*
 * A per-character MonoBehaviour that holds combat stats and status flags, places a health bar over
 * the character, tracks nearby opposing units and starts the death sequence. Each frame Update
 * runs three steps in order: CalculateInsightEnemy maintains insightEnemies, ConfirmTarget aims
 * ThirdPersonCharacter at the first entry of that list, and RefreshHPBar moves the bar and handles
 * HP reaching zero. Start sets the defaults HP 1000 and Atk 85, and MaxHP is a fixed 1000. On
 * death the character disables its BehaviorTree, cross-fades to "Dead" and removes its EntityId
 * from BattleManager.CharacterInBattleList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BehaviorDesigner.Runtime;
using UltimateJoystickExample.ThirdPerson;

namespace Zalvevex.RPG.GameClient
{
    public class Character : MonoBehaviour
    {
        private Animation m_Animation;
        private Animator m_Animator;
        private BehaviorTree m_Behavior;

        private Camera m_UICamera;
        private GameObject m_UIRoot;
        private GameObject hpbObj;

        /// <summary>
        /// Backs MaxHP, which has no setter, so the HP ratio is always taken against 1000.
        /// </summary>
        private float m_MaxHp = 1000;
        public string name = String.Empty;

        public string BattleHeroId { get; private set; }

        /// <summary>
        /// Key used for this character in BattleManager.CharacterInBattleList; addPerson sets it
        /// when spawning.
        /// </summary>
        public int EntityId { get; set; }
        public int HP { get; set; }
        public float MaxHP { get { return m_MaxHp; } }
        public int Atk { get; private set; }
        public int DEF { get; private set; }
        public Vector3 Position { get; set; }
        public int Speed { get; private set; }
        public bool IsAuto { get; set; }

        public bool IsAlive { get; private set; }
        public bool BeControlled { get; set; }

        private bool m_UseSkill;
        public bool UseSkill { get { return m_UseSkill; } set { m_UseSkill = value; } }
        public bool Attacking { get; set; }

        public string CharacterIcon { get; private set; }
        public int Crystal { get; private set; }//剑气值,满值合击，100等于满
        public bool IsPlayer { get; private set; }

        public string Model { get; private set; }

        public BehaviorTree Behaviour { get { return m_Behavior; } }

        public string SkillId1;
        public string SkillId2;
        public string SkillId3;
        public string SkillId4;
        //当前选择释放技能
        public int currentUseSkillId;
        //技能当前CD
        public int SkillCD1;
        public int SkillCD2;
        public int SkillCD3;
        public int SkillCD4;

        private int CrystalMax;

        /// <summary>
        /// Screen-space bar that RefreshHPBar positions over the character and fills from HP.
        /// </summary>
        [SerializeField]
        public GameObject hpbar;
        /// <summary>
        /// Its worldCamera converts the bar's screen point back into a world position.
        /// </summary>
        [SerializeField]
        public Canvas cvs;

        //记录治疗次数
        public int treatmentCnt;
        public GameObject treatmentUI;

        //角色扣血后增加飘血
        public Texture2D blood_red;
        public Texture2D blood_black;

        public int templateId;

        //上一次攻击源Id
        public int lastSourceId;

        //眩晕
        public bool isVertigo;

        //冰冻
        public bool isFrozen;

        //假伤害
        public bool isFakeDamage;

        //死亡过程控制
        public bool isDying;

        //死亡后伤害强制修正
        public bool isDamageToDead;

        //下面两个字段用于标记角色归属人，用于计算杀敌统计PK
        public string owner;
        public string aiplayer;
        //是否AI玩家
        public bool isAIplayer;

        //反击槽，负载才释放反击
        public bool isReAction;

        //开始反击
        public bool startReAction;

        //存储角色身上的buff实体Id
        private Dictionary<int,int> buffEntityIds;

        /// <summary>
        /// Set to the first in-sight enemy; it keeps its last value once the list is empty.
        /// </summary>
        BattleUnit enemyTarget;

        Dictionary<int, GameObject> enemys;

        //视野范围内的敌人
        List<BattleUnit> insightEnemies;

        public List<GameObject> numbers = new List<GameObject>();

        public bool TargetEnable { get; set; }
        public int HeadIndex { get; set; }

        /// <summary>
        /// HP starts equal to m_MaxHp, so a fresh bar is full.
        /// </summary>
        void Start()
        {
            BattleHeroId = string.Empty;
            lastSourceId = -1;

            buffEntityIds = new Dictionary<int, int>();
            insightEnemies = new List<BattleUnit>();
            Crystal = 0;
            CrystalMax = 0;

            treatmentCnt = 0;

            IsPlayer = true;

            SkillCD1 = 0;
            SkillCD2 = 0;
            SkillCD3 = 0;
            SkillCD4 = 0;

            HP = 1000;
            Atk = 85;
            isVertigo = false;
            isFrozen = false;
            isFakeDamage = false;

            isDying = false;
            isDamageToDead = false;

            owner = String.Empty;
            aiplayer = String.Empty;

            HeadIndex = 0;
            TargetEnable = true;

            m_Animation = GetComponent<Animation>();
            m_Animator = GetComponent<Animator>();
            m_Behavior = GetComponent<BehaviorTree>();
            if (m_Behavior != null)
            {
                var entity = m_Behavior.GetVariable("EntityId");
                var targets = m_Behavior.GetVariable("commonTargets");
            }
        }

        void Update()
        {
            // The in-sight list is refreshed before ConfirmTarget reads it, so the target reflects
            // this frame's distances.
            CalculateInsightEnemy();
            ConfirmTarget();
            RefreshHPBar();
        }

        /// <summary>
        /// A point 2 units above the pivot is projected to the screen and then onto the bar's plane
        /// through the canvas camera. The fill is HP / MaxHP, e.g. 250 / 1000 gives 0.25.
        /// </summary>
        public void RefreshHPBar()
        {
            if (hpbar != null)
            {
                //左右移动设置
                Vector2 screenPoint = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y + 2.0f, transform.position.z));
                Vector3 worldPoint;
                if (RectTransformUtility.ScreenPointToWorldPointInRectangle(hpbar.GetComponent<RectTransform>(), screenPoint, cvs.worldCamera, out worldPoint))
                {
                    hpbar.transform.position = worldPoint;
                    hpbar.GetComponent<Slider>().value = ((float)HP / MaxHP);

                    //是否隐藏血条
                    var v = transform.GetChild(0).GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled;
                    // The bar follows the SkinnedMeshRenderer at child 0, child 1, so it hides
                    // whenever that mesh is hidden; that hierarchy must exist.
                    hpbar.SetActive(v);
                }
            }

            // isDying makes the death sequence run only once, even though this method is called
            // again.
            if (HP <= 0 && !isDying)
            {
                if (hpbar != null)
                {
                    hpbar.SetActive(false);
                }
                //血量为0执行死亡动作
                gameObject.GetComponent<BehaviorTree>().DisableBehavior();
                gameObject.transform.GetChild(0).GetComponent<Animator>().CrossFade("Dead", 0.2f);
                isDying = true;

                // Removing the entity from the registry leaves the GameObject in the scene to play
                // the death animation.
                BattleManager.RemoveCharacter(EntityId);
            }
        }

        public void CalculateInsightEnemy()
        {
            // Opposing units come from the local player's find component, so every character
            // measures distance to the player's opponents.
            List<BattleUnit> list = GameMaster.Master.Battle.Me.FindCmp.GetOppoUnits();

            foreach (BattleUnit b in list)
            {
                if (!b.AttrCmp.IsDie())
                {
                    Transform target = b.Visual.transform;
                    Vector3 dis = target.position - gameObject.transform.position;
                    float sqrDis = Vector3.SqrMagnitude(dis);
                    // The squared distance is compared with 50, so the range is about 7.07 units,
                    // e.g. an offset of (5, 0, 5) gives exactly 50 and counts as in sight.
                    if (sqrDis <= 50)
                    {
                        if (!insightEnemies.Contains(b))
                        {
                            insightEnemies.Add(b);
                        }
                    }
                    else
                    {
                        if (insightEnemies.Contains(b))
                        {
                            insightEnemies.Remove(b);
                        }
                    }
                }
                else
                {
                    // A dead unit is removed even if it is not in the list, because List.Remove
                    // returns false rather than throwing.
                    insightEnemies.Remove(b);
                }
            }
        }

        //确认当前目标
        public void ConfirmTarget()
        {
            if (insightEnemies.Count > 0)
            {
                // The earliest-added enemy still in range stays the target, since new enemies are
                // appended at the end.
                enemyTarget = insightEnemies[0];
                if (gameObject.GetComponent<ThirdPersonCharacter>())
                {
                    // The target's position is copied every frame, so ThirdPersonCharacter follows
                    // it as it moves.
                    gameObject.GetComponent<ThirdPersonCharacter>().target = enemyTarget.Visual.transform.position;
                }
            }
            else
            {
                if (gameObject.GetComponent<ThirdPersonCharacter>())
                {
                    // Vector3.zero is written when nothing is in sight.
                    gameObject.GetComponent<ThirdPersonCharacter>().target = Vector3.zero;
                }
            }
        }

        public void AttackTarget(int skillNum)
        {
        }
    }
}
