/*
 * Battle character entity. When shown, it resets its stats and flags, moves to the position in its
 * ShowBattleCharacterData and, if it has a BehaviorTree, records every other id in
 * ProcedureLoadBattle.CharacterInBattleList as an enemy. Each update rebuilds the in-sight set
 * from enemies above 0 HP within a squared distance of 50, takes one of them as target and passes
 * its position to ThirdPersonCharacter, then checks for death. HP changes arrive through
 * AttackTarget, Damage and RefreshHp, and RefreshHPBar runs the one-time death handling. Animation
 * calls use the Animator when one is present and otherwise fall back to the legacy Animation
 * component.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using UnityGameFramework.Runtime;
using UnityEngine;
using BehaviorDesigner.Runtime;
using UltimateJoystickExample.ThirdPerson;
namespace Zalvevex.RPG.GameClient
{
    public class CharacterInBattle : EntityLogic
    {
        Animation m_Animation;
        Animator m_Animator;
        BehaviorTree m_Behavior;
        Camera m_UICamera;
        GameObject m_UIRoot;
        GameObject hpbObj;
        /// <summary>
        /// Skill ids are held as text; getSkillId parses them with int.Parse, so the slot being
        /// read must hold an integer string, or the parse throws.
        /// </summary>
        public string SkillId1;
        public string SkillId2;
        public string SkillId3;
        public string SkillId4;
        public int currentUseSkillId = 0;
        /// <summary>
        /// These are read by slot number through getSkillCD, and OnShow resets all four to 0.
        /// </summary>
        public int SkillCD1 = 0;
        public int SkillCD2 = 0;
        public int SkillCD3 = 0;
        public int SkillCD4 = 0;
        public bool isReAction = false;
        public bool startReAction = false;
        public int templateId;

        public string BattleHeroId { get; private set; }

        public int EntityId { get; set; }

        public int HP { get; private set; }
        /// <summary>
        /// Starts at 1000 and changes only through RefreshMaxHp; OnShow does not reset it.
        /// </summary>
        float m_MaxHp = 1000f;
        public float MaxHP
        {
            get
            {
                return m_MaxHp;
            }
        }

        public int Atk { get; private set; }

        public int DEF { get; private set; }

        private Dictionary<int, int> buffEntityIds;

        public Vector3 Position { get; set; }

        public int Speed { get; private set; }

        bool m_UseSkill = false;
        /// <summary>
        /// This field hides UnityEngine.Object.name, so reading name through a CharacterInBattle
        /// reference returns this field rather than the object's name.
        /// </summary>
        public string name = string.Empty;

        public bool IsAuto { get; set; }

        public bool IsAlive { get; private set; }

        public bool BeControlled { get; set; }

        public bool UseSkill
        {
            get
            {
                return m_UseSkill;
            }

            set
            {
                m_UseSkill = value;
            }
        }

        public bool Attacking { get; set; }

        public string CharacterIcon { get; private set; }

        public int Crystal { get; private set; }

        int CrystalMax;

        public bool IsPlayer { get; private set; }

        public string Model { get; private set; }

        /// <summary>
        /// Set by ConfirmTarget each update and null when nothing is in sight, so AttackTarget
        /// needs a target to be present.
        /// </summary>
        private GameObject enemyTarget;

        private Transform cacheTarget;

        public List<GameObject> numbers = new List<GameObject>();

        /// <summary>
        /// Keyed by entity id and filled only in OnShow, and only when a BehaviorTree is present;
        /// without one it stays empty and no target is ever found.
        /// </summary>
        private Dictionary<int, GameObject> enemys;

        /// <summary>
        /// Kept by CalculateInsightEnemy as the entries of enemys that are in range and above 0 HP.
        /// </summary>
        private Dictionary<int, GameObject> insightEnemys;

        protected internal override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        public BehaviorTree Behaviour
        {
            get
            {
                return m_Behavior;
            }
        }

        public bool TargetEnable { get; set; }

        public int HeadIndex { get; set; }

        protected internal override void OnShow(object userData)
        {
            base.OnShow(userData);

            // OnHide unsubscribes the same handler, so each show adds one subscription and each
            // hide removes it.
            GameEntry.Event.Subscribe(EventId.ShowEntitySuccess, onShowEntitySuccess);
            // userData must be a ShowBattleCharacterData; with any other type the as cast yields
            // null and the next line throws.
            ShowBattleCharacterData battleData = userData as ShowBattleCharacterData;
            transform.position = battleData.Position;
            Position = battleData.Position;
           
            // Per-show state is reset here so nothing carries over from an earlier show; HP starts
            // at 100 and Atk at 10.
            BattleHeroId = string.Empty;
            lastSourceId = -1;
            EntityId = battleData.Id;
            buffEntityIds = new Dictionary<int, int>();
            enemys = new Dictionary<int, GameObject>();
            insightEnemys = new Dictionary<int, GameObject>();
            Crystal = 0;
            CrystalMax = 0;
            int skillType = 0;

            SkillCD1 = 0;
            SkillCD2 = 0;
            SkillCD3 = 0;
            SkillCD4 = 0;
            HP = 100;
            Atk = 10;
            isVertigo = false;
            isFrozen = false;

            isFakeDamage = false;
            isDying = false;
            isDamageToDead = false;
            owner = string.Empty;
            aiplayer = string.Empty;
            HeadIndex = 0;
            TargetEnable = true;
            if (battleData.Type == GameEnum.CharacterType.LEADER_TYPE)
            {
                var hero = battleData.dataTable as BattleHero;
            }
            else
            {
                var hero = battleData.dataTable as BattleHero;
            }



            // IsPlayer is set true just before the check below, so AddPlayerCircle runs on every
            // show.
            IsPlayer = true;
            m_Animation = GetComponent<Animation>();
            m_Animator = GetComponent<Animator>();

            m_Behavior = GetComponent<BehaviorTree>();
            // Camp 1 gets the Enemy tag; characters in other camps keep the tag their object
            // already has.
            if (battleData.Camp == 1)
            {
                gameObject.tag = "Enemy";
            }
            if (m_Behavior != null)
            {
                var eid = m_Behavior.GetVariable("EntityId");
                var commonTargets = m_Behavior.GetVariable("commonTargets");
                var test = m_Behavior.GetVariable("test");
                // Every other id in the battle list becomes an enemy, with no camp check.
                // GetEntity must already resolve each id, and Dictionary.Add throws if the list
                // holds the same id twice.
                for (int i = 0; i < ProcedureLoadBattle.CharacterInBattleList.Count; i++)
                {
                    if (ProcedureLoadBattle.CharacterInBattleList[i] != EntityId)
                    {
                        enemys.Add(ProcedureLoadBattle.CharacterInBattleList[i], GameEntry.Entity.GetEntity(ProcedureLoadBattle.CharacterInBattleList[i]).gameObject);
                    }
                }
                if (commonTargets != null)
                {
                }
                if (test != null)
                {
                }

            }
            if (m_Animator != null)
            {
            }

            if (IsPlayer)
            {
                AddPlayerCircle();
            }
            else
            {
            }
        }

        void AddPlayerCircle()
        {
            // The circle entity's id is this character's id plus 100; onShowEntitySuccess and
            // RemovePlayerCircle use the same offset.
            if (!GameEntry.Entity.HasEntity(EntityId + 100))
            {
            }
        }

        void RemovePlayerCircle()
        {
            if(GameEntry.Entity.HasEntity(EntityId + 100))
            {
                GameEntry.Entity.HideEntity(EntityId + 100);
            }
        }

        public void onShowEntitySuccess(object sender, GameFramework.GameFrameworkEventArgs e)
        {
            ShowEntitySuccessEventArgs showEntityEvent = e as ShowEntitySuccessEventArgs;
            // Only the circle belonging to this character is deactivated; success events for any
            // other entity are ignored.
            if (showEntityEvent.Entity.Id == EntityId + 100)
            {
                showEntityEvent.Entity.gameObject.SetActive(false);
            }
        }
        protected internal override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            // Sight runs first and targeting second, so the target comes from this frame's set;
            // the death check runs last.
            CalculateInsightEnemy();
            ConfirmTarget();

            RefreshHPBar();
        }

        public void CalculateInsightEnemy()
        {
            // Enemies at or below 0 HP leave the set even when close. Dictionary.Remove on an
            // absent key simply returns false, so that branch needs no ContainsKey check.
            foreach (KeyValuePair<int, GameObject> val in enemys)
            {
                var aim = val.Value.gameObject.GetComponent<CharacterInBattle>();
                if (aim.HP > 0)
                {
                    GameObject target = val.Value;
                    Transform ta = target.transform;
                    Vector3 dis = ta.position - gameObject.transform.position;
                    float sqrDis = Vector3.SqrMagnitude(dis);
                    // 50 is a squared distance, giving a sight radius of about 7.07 units without
                    // a square root. For example, an enemy 6 units away gives 36 and is in sight,
                    // while one 8 units away gives 64 and is dropped.
                    if (sqrDis <= 50.0f)
                    {

                        if (!insightEnemys.ContainsKey(val.Key))
                        {
                            insightEnemys.Add(val.Key, val.Value);
                        }
                    }
                    else
                    {
                        if (insightEnemys.ContainsKey(val.Key))
                        {
                            insightEnemys.Remove(val.Key);
                        }
                    }

                }
                else
                {
                    insightEnemys.Remove(val.Key);
                }
            }
        }

        public void ConfirmTarget()
        {
            if (insightEnemys.Count > 0)
            {
                // The target is whichever key the dictionary enumerates first; distance plays no
                // part in the choice.
                List<int> keys = new List<int>(insightEnemys.Keys);
                enemyTarget = insightEnemys[keys[0]];
                if (gameObject.GetComponent<ThirdPersonCharacter>())
                {
                    gameObject.GetComponent<ThirdPersonCharacter>().target = enemyTarget.transform.position;
                }
            }
            else
            {
                enemyTarget = null;
                if (gameObject.GetComponent<ThirdPersonCharacter>())
                {
                    gameObject.GetComponent<ThirdPersonCharacter>().target = Vector3.zero;
                }
            }
        }

        public void AttackTarget()
        {
            // Needs enemyTarget set, with an Animation component on its first child. The target's
            // HP falls by this character's Atk, and its own RefreshHPBar on its next update
            // handles a death.
            enemyTarget.transform.GetChild(0).GetComponent<Animation>().CrossFade("hit");
            enemyTarget.GetComponent<CharacterInBattle>().HP -= Atk;
        }

        protected internal override void OnHide(object userData)
        {
            // Unsubscribing happens before base.OnHide, so the handler stops receiving events once
            // the entity starts hiding.
            GameEntry.Event.Unsubscribe(EventId.ShowEntitySuccess, onShowEntitySuccess);
            RemovePlayerCircle();
            base.OnHide(userData);
        }

        public void PlayAnim(string name)
        {
            try
            {
                if (m_Animator != null)
                {
                    // StopPlayback leaves Animator playback mode before Play. Any exception, such
                    // as a missing Animation component when there is no Animator, ends the call
                    // silently.
                    m_Animator.StopPlayback();
                    m_Animator.Play(name);
                }
                else
                {
                    m_Animation.CrossFade(name);
                }
            }
            catch (Exception exception)
            {
            }
        }
        public void StopPlayAnim(string name)
        {
            try
            {
                if (m_Animator != null)
                {
                }
                else
                {
                    m_Animation.Stop(name);
                }
            }
            catch (Exception exception)
            {
            }
        }
        public bool IsPlaying(string name)
        {
            try
            {
                if (m_Animator != null)
                {
                    // Only the current state on layer 0 is compared by name; a state that is still
                    // being transitioned into counts as not playing.
                    if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName(name))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return m_Animation.IsPlaying(name);
                }
            }
            catch (Exception exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The integer part of normalizedTime counts completed loops, so 2.5 means halfway through
        /// the third pass; without an Animator the value is 0.
        /// </summary>
        public float CurrentNormalizedTime
        {
            get
            {
                try
                {
                    if (m_Animator != null)
                    {
                        AnimatorStateInfo info = m_Animator.GetCurrentAnimatorStateInfo(0);
                        return info.normalizedTime;
                    }
                    return 0.0f;
                }
                catch (Exception exception)
                {
                    return 0.0f;
                }
            }

        }

        public void RefreshHPBar()
        {

            // isDying makes the death handling run only once per show, even though this is called
            // every update.
            if (HP <= 0&&isDying==false)
            {
                // The death path reads the BehaviorTree and the first child's Animation directly,
                // so the object needs both, unlike PlayAnim, which works on this object.
                gameObject.GetComponent<BehaviorTree>().DisableBehavior();
                gameObject.transform.GetChild(0).GetComponent<Animation>().CrossFade("die");
                isDying = true;

                ProcedureLoadBattle.RemoveCharacter(this.EntityId);
            }


        }
        /// <summary>
        /// Sets HP with no death check; that happens on the next OnUpdate through RefreshHPBar.
        /// </summary>
        public void RefreshHp(int hp)
        {
            HP = hp;
        }

        public void RefreshMaxHp(int maxhp)

        {
            m_MaxHp = maxhp;
        }

        public void RefreshSpeed(int speed)
        {
            Speed = speed;
        }

        public void RefreshSkillCDs(List<SkillData> skills)
        {

        }

        /// <summary> 恢复到正常状态 </summary>
        public void RecoverAni()
        {
            // Clearing isFakeDamage lets Damage play hurt again on later hits.
            isFakeDamage = false;
            var myAnimation = gameObject.GetComponent<Animation>();
            var animator = gameObject.GetComponent<Animator>();

            if (animator != null)
            {
                animator.StopPlayback();
                animator.Play("standby");
            }
            else
            {
                myAnimation.Play("standby");
            }
        }

        public void SetNumSprite(GameObject obj, int value, int type)
        {
        }

        public void FakeDamage()
        {
        }

        public void Damage(int value,bool isCritical)
        {
            Log.Info("Damage :" + value);
            if (value < 0)
            {
                if (isCritical)
                {
                }
            }
            else
            {
                if (isCritical)
                {
                }
            }

            // value is added, so harm arrives as a negative number. For example, HP 100 with a
            // value of -30 leaves 70 and plays hurt unless isFakeDamage is set.
            HP += value;
            // RefreshHPBar runs before the branches below, so a killing hit triggers the one-time
            // death handling before this method plays die itself.
            RefreshHPBar();
            Log.Info(string.Format("<color=#ffff00ff>left hp :{0} posId:{1}</color>", HP, EntityId));
            // Entity 7 takes its own path: at 0 HP or below it is marked not alive and its entity
            // is hidden, and no die animation is played here.
            if (EntityId == 7)
            {
                if (HP <= 0)
                {
                    DestroyHPBar();
                    IsAlive = false;

                    if (GameEntry.Entity.HasEntity(EntityId))
                    {
                        GameEntry.Entity.HideEntity(EntityId);
                    }
                }

            }
            else
            {
                // isDamageToDead forces the death path whatever HP is left (a positive HP drops to
                // 0), then clears itself.
                if (HP <= 0 || isDamageToDead == true)
                {
                    HP = Math.Min(HP, 0);
                    // When isDamageToDead forced death on a positive HP, the earlier RefreshHPBar
                    // did not fire, so this call runs the death handling now.
                    RefreshHPBar();
                    isDying = true;

                    PlayAnim("die");
                    isDamageToDead = false;
                }
                else
                {
                    if (value < 0)
                    {
                        if (isFakeDamage == false)
                            PlayAnim("hurt");
                    }
                }
            }


        }

        public void AddBuffImage(int value, int sourceId, int seq)
        {
        }

        public int lastSourceId;
        public bool isVertigo;
        public bool isFrozen;
        public bool isFakeDamage;
        public bool isDying;
        public bool isDamageToDead;
        public string owner;
        public string aiplayer;

        public void RemoveAllBuffImage()
        {
        }

        public void Heal(int value)
        {
        }

        public void StopAI()
        {
            // m_Behavior is null on an object with no BehaviorTree, so StopAI, StartAI and Die all
            // need one.
            m_Behavior.DisableBehavior();
        }

        public void StartAI()
        {
            m_Behavior.EnableBehavior();
        }

        public void HideHPBar()
        {
        }

        public void DestroyHPBar()
        {
            try
            {
            }
            catch (Exception e)
            {
            }

        }

        public void Shine()
        {
        }

        public void StopShine()
        {
        }

        public int getSkillId(int index)
        {
            int skillId = 0;
            switch (index)
            {
                // Any index outside 2 to 4, including 0 and 1, falls through to slot 1.
                case 1:
                default:
                    skillId = int.Parse(SkillId1);
                    break;
                case 2:
                    skillId = int.Parse(SkillId2);
                    break;
                case 3:
                    skillId = int.Parse(SkillId3);
                    break;
                case 4:
                    skillId = int.Parse(SkillId4);
                    break;
            }
            return skillId;
        }

        public int getSkillCD(int index)
        {
            // Starting from slot 1 makes any index outside 1 to 4 return SkillCD1, matching
            // getSkillId's fallback.
            int skillCD = SkillCD1;
            switch (index)
            {
                case 1:
                    skillCD = SkillCD1;
                    break;
                case 2:
                    skillCD = SkillCD2;
                    break;
                case 3:
                    skillCD = SkillCD3;
                    break;
                case 4:
                    skillCD = SkillCD4;
                    break;
            }
            return skillCD;
        }

        public void Die()
        {
            // Marks the character dead and stops its AI, but it neither hides the entity nor plays
            // an animation.
            numbers.Clear();
            DestroyHPBar();
            RemoveAllBuffImage();
            StopAI();
            IsAlive = false;
        }

        public void UpdateCrystal(int value)
        {
        }
    }
}
