/*
 * Keeps a timed list of footprints and shows the ones near the player. AddFootprint records a
 * position and rotation. Each Update drops footprints older than ten seconds and gives each nearby
 * one a pooled object with a fading alpha. It returns objects to the pool when their footprints
 * fall outside the player's vision range. Init must run first, to create the list and start
 * loading the footprint prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FootprintComp
{
    private class FootprintData
    {
        public Vector3    Position;
        public Quaternion Rotation;

        private float _bornTime;

        public GameObject Obj;

        private const float _duration = 10;

        public FootprintData(Vector3 position, Quaternion rotation)
        {
            Position = position;
            Rotation = rotation;
            _bornTime = Time.timeSinceLevelLoad;
        }

        /// <summary>
        /// Fades linearly from 1 at birth to 0 at the end of the lifetime. Example: a footprint 4
        /// seconds old gives 1 - 4/10 = 0.6.
        /// </summary>
        public float Alpha
        {
            get
            {
                float time = Time.timeSinceLevelLoad - _bornTime;
                return 1f - Mathf.Clamp01(time / _duration);
            }
        }

        public bool IsDead
        {
            get { return Time.timeSinceLevelLoad > _bornTime + _duration; }
        }
    }

    public Transform _footprintTrans;

    public Transform FootprintTrans
    {
        get
        {
            if (null == _footprintTrans)
            {
                _footprintTrans = new GameObject("footprint").transform;
            }
            return _footprintTrans;
        }
    }

    private GameObject _prefab;

    private LinkedList<FootprintData> _datas;
    public FootprintComp()
    {

    }

    public void Init()
    {
        _datas = new LinkedList<FootprintData>();

        ResourceLoader.Load<GameObject>("feet", (GameObject obj) => _prefab = obj);
    }

    public void AddFootprint(Vector3 position, Quaternion rotation)
    {
        _datas.AddLast(new FootprintData(position, rotation));
    }

    public void Update()
    {
        BattleUnit player = GameMaster.Master.Battle.Me;
        if (player == null)
            return;

        float maxDis = (float)GameMaster.Master.Battle.Me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_视野);  // 人物的视野 玩家、怪物都是一样的视野。。。
        float maxSqrDis = maxDis * maxDis;
        var iter = _datas.First;
        while (iter != null)
        {
            // The next node is taken before a possible removal, so the walk survives deleting the
            // current node.
            var next = iter.Next;
            if (iter.Value.IsDead)
            {
                Hide(iter.Value);
                _datas.Remove(iter.Value);
            }
            else
            {
                // The Manhattan test is stricter than a circle: dx 3 and dz 4 with range 6 sum to
                // 7 and are hidden, though the straight distance is 5.
                Vector3 disVec = player.Position - iter.Value.Position;
                // 使用曼哈顿距离， 不能直接返回，计算平方根。。。
                if (Mathf.Abs(disVec.x) + Mathf.Abs(disVec.z) < maxDis)
                {
                    Show(iter.Value);
                }
                else
                {
                    Hide(iter.Value);
                }
            }
            iter = next;
        }
    }

    private Stack<GameObject> _objPool = new Stack<GameObject>();

    public GameObject GetOneObj()
    {
        if (_objPool.Count > 0)
        {
            // Pooled objects come back inactive with their parent kept; Show places and activates
            // them.
            return _objPool.Pop();
        }
        GameObject obj = GameObject.Instantiate(_prefab);
        obj.transform.parent = FootprintTrans;
        obj.name = "feet";
        return obj;
    }

    private void Show(FootprintData footprint)
    {
        // Position and rotation are applied only when an object is first assigned; alpha is
        // refreshed on every call.
        if (null == footprint.Obj)
        {
            footprint.Obj = GetOneObj();
            footprint.Obj.transform.position = footprint.Position;
            footprint.Obj.transform.rotation = footprint.Rotation;
            footprint.Obj.SetActive(true);
        }
        // 使用的材质不一样。。。
        MeshRenderer render = footprint.Obj.GetComponent<MeshRenderer>();
        render.material.SetFloat("_alpha", footprint.Alpha);
    }

    private void Hide(FootprintData footprint)
    {
        if (null != footprint.Obj)
        {
            footprint.Obj.SetActive(false);
            _objPool.Push(footprint.Obj);
            // Clearing the reference makes the next Show take a fresh object from the pool.
            footprint.Obj = null;
        }
    }
}
