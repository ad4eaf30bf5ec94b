/*
 * Plays named particle effects for one battle unit, either attached to a part of its model or at a
 * world position. PlayEffect reuses or creates an EffectEntity, which loads its prefab
 * asynchronously. Driven by EffectComp.Update, the entity then waits out its delay, shows and
 * restarts its particle systems, and hides again after its duration. Init must run before Update
 * or PlayEffect, because it creates the entity list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectComp
{
    private class EffectEntity
    {
        private enum EffectStatus
        {
            Loading,
            Loaded,
            Delay,
            Playing,
        }

        private float      _localDelay;
        private float      _time;
        private EffectStatus  _status;
        private bool _waitPlay;
        private ParticleSystem[] _particles;

        public EffectEntity(Transform parent, string name)
        {
            Parent = parent;
            Name  = name;
            
            _status = EffectStatus.Loading;

            // The callback may arrive later; until then the status stays Loading and a pending
            // Play waits.
            ResourceLoader.Load<GameObject>("Effect/" + name, LoadFinish);
        }

        public string Name { get; private set; }
        private float Delay { get; set; }
        private float Duration { get; set; }
        private Transform Parent { get; set; }
        private GameObject EffectObj { get; set; }
        private Vector3 Position { get; set; }

        private void LoadFinish(GameObject obj)
        {
            if (obj == null) return;

            obj = GameObject.Instantiate(obj);
            obj.transform.localScale = Vector3.one;
            obj.transform.parent = Parent;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = Vector3.zero;

            EffectObj = obj;
            _status   = EffectStatus.Loaded;
            // Resetting _time here makes a Play issued during loading count its delay from the end
            // of the load.
            _time = 0;
            _localDelay = 0;
            EffectObj.SetActive(false);

            _particles = EffectObj.transform.GetComponentsInChildren<ParticleSystem>(true);
        }

        public bool IsReady()
        {
            return _status == EffectStatus.Loaded;
        }

        public void Play(Transform parent, Vector3 pos, float delay, float duration)
        {
            // Playing again while visible hides the effect first, so it restarts from its delay.
            if (_status == EffectStatus.Playing) Stop();

            Parent    = parent;
            Delay     = delay + _localDelay;
            Duration  = duration;
            Position = pos;
            _time     = 0;
            _waitPlay = true;
        }

        private void DoPlay()
        {
            if (null == EffectObj || _particles == null) return;

            EffectObj.transform.parent = Parent;
            EffectObj.transform.localRotation = Quaternion.identity;
            EffectObj.transform.localPosition = Vector3.zero;
            EffectObj.transform.localScale = Vector3.one; 

            // Without a parent, the object moves under the battle's effect root and is placed at
            // the stored world position.
            if (null == Parent)
            {
                EffectObj.transform.parent = GameMaster.Master.Battle.EffectTrans;
                EffectObj.transform.position = Position;
            }
            
            EffectObj.SetActive(true);

            for (int i = 0; i < _particles.Length; i++)
            {
                ParticleSystem particle = _particles[i];
                if (particle.gameObject.activeInHierarchy)
                {
                    // Each system in the array is started on its own without its children, and
                    // only if it is active in the hierarchy.
                    particle.Play(false);
                }
            }
        }

        private void Stop()
        {
            EffectObj.SetActive(false);
            _status = EffectStatus.Loaded;
            _time = 0;
            _waitPlay = false;
        }

        public void Update(float dt)
        {
            _time += dt;

            if (_status == EffectStatus.Loaded && _waitPlay)
            {
                _waitPlay = false;
                _status = EffectStatus.Delay;
            }

            if (_status == EffectStatus.Delay && _time >= Delay)
            {
                // A duration of 0 or less plays once and leaves the object shown, with the status
                // back at Loaded so a later Play can restart it.
                _status = Duration > 0 ? EffectStatus.Playing : EffectStatus.Loaded;
                _time = 0;
                DoPlay();
            }

            if (_status == EffectStatus.Playing && _time >= Duration)
            {
                Stop();
            }

        }
    }

    public EffectComp(BattleUnit unit)
    {
        Unit = unit;
      
    }
    public BattleUnit Unit { get; private set; }
    private List<EffectEntity> _effects;

    public void Init()
    {
        _effects = new List<EffectEntity>();
    }

    public void Update(float dt)
    {
        for (int i = 0; i < _effects.Count; i++)
        {
            _effects[i].Update(dt);
        }
    }

    public void PlayEffect(VisualPartEnum pos, string name, float delay, float duration)
    {
        // Any entity with this name is reused, including one made by the position overload, so a
        // second call restarts it rather than overlapping it.
        EffectEntity entity = _effects.Find(e => e.Name == name);
        if(entity == null)
        {
            entity = new EffectEntity(Unit.Visual.GetTrans(pos), name);
            _effects.Add(entity);
        }
        entity.Play(Unit.Visual.GetTrans(pos), Vector3.zero, delay, duration);
    }

    public void PlayEffect(Vector3 pos, string name, float delay, float duration)
    {
        if (string.IsNullOrEmpty(name))
            return;

        // Only an entity whose status is Loaded is reused; one that is loading, delayed or playing
        // is skipped and a new one is made, so timed effects with one name can overlap.
        EffectEntity entity = _effects.Find(e => e.Name == name && e.IsReady());
        if (entity == null)
        {
            entity = new EffectEntity(null, name);
            _effects.Add(entity);
        }
        entity.Play(null, pos, delay, duration);
    }

    public void PlayBeAttacked(BattleSkill skill)
    {
        string effectName = RpgMeta.GetSkillHitEffectName(skill.Id);
        if (string.IsNullOrEmpty(effectName))
            return;
        VisualPartEnum pos = RpgMeta.GetSkillHitPos(skill.Id);
        // The hit effect attaches to the configured body part; skills without a hit effect name
        // play nothing.
        float duration = RpgMeta.GetSkillHitEffectDuration(skill.Id);

        PlayEffect(pos, effectName, 0, duration);
    }
}
