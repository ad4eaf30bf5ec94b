/*
 * Manages ground pickups ("goods") for a level. FillData rolls how many goods each child of the
 * scene object goodspointglobal gets, and for each one a drop group, an item id and a count, then
 * stores the result as GoodsData in _allDatas. Every _checkInterval seconds CheckGoods compares
 * each good with the player's position. A good in range is shown with a GameObject taken from a
 * per-meta-id pool or loaded from a prefab; a good out of range is hidden and its object goes back
 * to that pool. SetReachable, Pick and Drop keep the reachable list and _allDatas in step and ask
 * the main UI to refresh its goods view, while the SetGoods coroutine instead builds Item-tagged
 * objects directly under each spawn point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class GoodsComp
{
    /// <summary>
    /// Per-pickup state: Obj is the scene object while the good is shown and null while it is
    /// hidden, and IsLoading is true from the GetOneObj request until its callback runs, so
    /// ShowGoods never asks twice for the same good.
    /// </summary>
    public class GoodsData
    {
        public GameObject Obj;
        public GoodsData(int metaId, int count, Vector3 position)
        {
            Entity = new ItemEntity(metaId, count);
            Position = position;
        }

        public Vector3 Position { get; set; }
        public bool IsLoading { get; set; }
        public bool IsReachable { get; set; }
        public ItemEntity Entity { get; private set; }
    }
    public Transform _trans;
    /// <summary>
    /// Lazily creates the root "goods" object that loaded goods are parented to; with Unity's
    /// overloaded null check a destroyed root also counts as null and is created again.
    /// </summary>
    public Transform Trans
    {
        get
        {
            if(null == _trans)
            {
                _trans = new GameObject("goods").transform;
            }
            return _trans;
        }
    }
    List<GoodsData> _allDatas;
    float _time;
    float _checkInterval = 1.0f;
    /// <summary>
    /// Goods currently marked reachable, kept free of duplicates by SetReachable; GetReachables
    /// hands out this same list, so callers see later changes.
    /// </summary>
    List<GoodsData> _reachableGoods = new List<GoodsData>();   
    /// <summary>
    /// Inactive goods objects pooled per item meta id; GetOneObj creates the stack for an id before
    /// any object of that id exists, which is why HideGoods can index it without a check.
    /// </summary>
    Dictionary<int, Stack<GameObject>> _objPools = new Dictionary<int, Stack<GameObject>>();
    
    public void Init()
    {
        // Must run before Update, OnEnterLevel, Pick or Drop, which all use _allDatas.
        _allDatas = new List<GoodsData>(4096);        
    }
      

    public void Update()
    {
        CheckGoods();
    }

    void CheckGoods()
    {
        // With no player unit nothing is scanned, and the timer is not advanced either.
        if (GameMaster.Master.Battle.Me == null)
            return;

        // _time starts at 0, so the first call scans at once; after that a scan happens each time
        // another _checkInterval (1 s) of frame time has passed.
        _time -= Time.deltaTime;
        if (_time > 0)
            return;
        _time = _checkInterval;

        // The show range is twice the player's base attr_视野 value, tested below as an X/Z
        // Manhattan distance; a value of 10 gives 20, so a good 12 away along X and 9 along Z (sum
        // 21) is hidden.
        float dist = (float)GameMaster.Master.Battle.Me.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_视野);

        dist = dist * 2;
        var pos = GameMaster.Master.Battle.Me.Position;
        float tx = pos.x;
        float tz = pos.z;
        float p_x, p_z;

        for (int i = 0; i < _allDatas.Count; i++)
            {
                GoodsData data = _allDatas[i];

                p_x = data.Position.x;
                p_z = data.Position.z;
                
                if (Mathf.Abs(tx - p_x) + Mathf.Abs(tz - p_z) > dist)
                    HideGoods(data);
                else
                    ShowGoods(data);
            }
        
    }

    public void ShowGoods(GoodsData data)
    {
        // A good that is already shown, or whose object is still on its way, needs nothing more.
        if (null != data.Obj)
            return;
        if (data.IsLoading)
            return;
        data.IsLoading = true;
        // The callback runs at once for a pooled object or later for a prefab load; it places and
        // enables the object and points its LightCoverable at this data.
        GetOneObj(data.Entity.MetaId, (obj) => {
            data.IsLoading = false;
            data.Obj = obj;
            data.Obj.transform.position = data.Position;
            data.Obj.GetComponent<LightCoverable>().data = data;
            data.Obj.SetActive(true);
        } );
    }
    public void HideGoods(GoodsData data)
    {
        if (null != data.Obj)
        {
            // The object is only disabled, keeping its parent, so the next ShowGoods for the same
            // meta id can reuse it.
            _objPools[data.Entity.MetaId].Push(data.Obj);
            data.Obj.GetComponent<LightCoverable>().data = null;
            data.Obj.SetActive(false);
            data.Obj = null;
            // A hidden good also leaves the reachable list; the IsReachable flag on the data is
            // left unchanged.
            if(_reachableGoods.Contains(data))
            {
                _reachableGoods.Remove(data);
            }
        }
    }

    public List<GoodsData> GetReachables()
    {
        return _reachableGoods;
    }

    /// <summary>
    /// The main UI is refreshed only when list membership actually changes, so repeated calls with
    /// the same value do nothing beyond setting the flag.
    /// </summary>
    public void SetReachable(GoodsData data, bool reachable)
    {
        data.IsReachable = reachable;
        if (data.IsReachable)
        {
            if (!_reachableGoods.Contains(data))
            {
                _reachableGoods.Add(data);
                MainUILogic mainUI = Singleton<UIManager>.Instance.GetUI<MainUILogic>();
                mainUI.RefreshGoods();                
            }
        }
        else
        {
            if (_reachableGoods.Contains(data))
            {
                _reachableGoods.Remove(data);
                MainUILogic mainUI = Singleton<UIManager>.Instance.GetUI<MainUILogic>();
                mainUI.RefreshGoods();
            }
        }
    }
    public void Pick(BattleUnit unit, GoodsData data)
    {
        // Hiding first returns the object to the pool, and removing the data keeps later scans
        // from showing it again; CheckGoods here rescans only if its timer has run out.
        HideGoods(data);
        _allDatas.Remove(data);
        CheckGoods();
        MainUILogic mainUI = Singleton<UIManager>.Instance.GetUI<MainUILogic>();
        mainUI.RefreshGoods();
    }
    public void Drop(BattleUnit unit, GoodsData data)
    {
        // The dropped good lands one unit ahead of the unit along its facing, and it becomes
        // visible on the next scan that finds it in range.
        data.Position = unit.Position + unit.Trans.forward;
        _allDatas.Add(data);        
        MainUILogic mainUI = Singleton<UIManager>.Instance.GetUI<MainUILogic>();
        mainUI.RefreshGoods();
    }
    /// <summary>
    /// Gives the callback a pooled object when one exists for metaId. Otherwise it makes sure the
    /// pool stack exists and loads the model through ResourceLoader's callback, instantiating a
    /// fresh copy under Trans with LightCoverable and the item layer.
    /// </summary>
    public void GetOneObj(int metaId, Action<GameObject> callback)
    {
        if(_objPools.ContainsKey(metaId) && _objPools[metaId].Count > 0)
        {
            callback(_objPools[metaId].Pop());
            return;
        }
        if (!_objPools.ContainsKey(metaId))
        {
             _objPools.Add(metaId, new Stack<GameObject>());
        }
        ResourceLoader.Load<GameObject>(GetModelName(metaId), (prefab) =>
        {
            GameObject go = GameObject.Instantiate<GameObject>(prefab);
            go.transform.parent = Trans;
            go.transform.rotation = Quaternion.identity;
            go.AddComponent<LightCoverable>();
            
            go.layer = (int)Layer.item;
            callback(go);
            
        });
    }
    string GetModelName(int metaId)
    {
        // Falls back to the generic goodModel when the generalitem row is missing or has no model.
        generalitem item = GameMaster.Master.Meta.Get<generalitem>(metaId);
        if (null != item && !string.IsNullOrEmpty(item.model))
        {
            return item.model;
        }
        return "goodModel";    
    }    

    void FillData()
    {
        // Needs a scene object named goodspointglobal; each of its children is a spawn point,
        // handled in child order.
        GameObject goodsPoint = GameObject.Find("goodspointglobal");
        int pointCount = goodsPoint.transform.childCount;
        for (int i = 0; i < pointCount; i++)
        {
            int itemCount = GetGoodCnt(i);
            Transform pointTrans = goodsPoint.transform.GetChild(i);
            for (int j = 0; j < itemCount; j++)
            {
                // The offset is the slot's own number in the list, so no two slots share a seed.
                int type = GetGoodType(_allDatas.Count);
                string goodsIdInfo = GetItemId(type, _allDatas.Count);
                // GetItemId returns "id|count": element 0 is the item meta id and element 1 the
                // stack size.
                string[] goodsInfo = goodsIdInfo.Split('|');
                int goodsCount = int.Parse(goodsInfo[1]);
                int goodsId = int.Parse(goodsInfo[0]);

                // Goods sit on a 3-wide grid around the point: j % 3 - 1 gives the X offset and j
                // / 3 - 1 the Z offset, so j = 0 is at (-1, -1), j = 4 at (0, 0) and j = 5 at (1,
                // 0); GetGoodCnt returns at most 6, so j stays within 0 to 5.
                Vector3 goodPos = new Vector3(pointTrans.position.x + (j % 3 - 1), pointTrans.position.y, pointTrans.position.z + (j / 3 - 1));
                GoodsData good = new GoodsData(goodsId, goodsCount, goodPos);
                _allDatas.Add(good);
            }
        }
    }

    public void OnEnterLevel()
    {
        // Only data is created here; objects appear as later CheckGoods scans find goods in range.
        FillData();
    }

    IEnumerator SetGoods()
    {
        // Handles one spawn point per frame (yield return 0), so the instantiation work is spread
        // over several frames.
        GameObject points = GameObject.Find("goodspointglobal");
        int count = points.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            int gc = GetGoodCnt(i);
            Transform pos = points.transform.GetChild(i);

            CreatePointGoods(pos,gc,i);
            yield return 0;
        }
    }

    void CreatePointGoods(Transform pos, int count, int offset)
    {       
        // Here the roll offset is the point index plus the item index, and each object is parented
        // to its point rather than to Trans.
        for (int i = 0; i < count; i++)
        {
            int type = GetGoodType(offset+i);
            string id = GetItemId(type, offset + i);
            string pureId = id.Split('|')[0];
            string num = id.Split('|')[1];
            int num1 = int.Parse(num);
            int pureId1 = int.Parse(pureId);
            // Ids whose first digit is 6 are read from the equip table and tagged type 1; all
            // others come from the item table and are tagged type 0.
            if (pureId.Substring(0, 1).Equals("6"))
            {
                equip equip = GetEquipInfo(pureId1);
                string modelname = equip.model;
                UnityEngine.Object load = Resources.Load(modelname, typeof(GameObject));
                // A missing model falls back to goodModel, and modelname is updated so the Item
                // records the model actually used.
                if (load == null)
                {
                    modelname = "goodModel";
                    load = Resources.Load("goodModel", typeof(GameObject));
                }
                GameObject instance = GameObject.Instantiate(load) as GameObject;
                instance.name = pos.gameObject.name + "_good_" + i;
                instance.transform.SetParent(pos);
                instance.transform.position = new Vector3(pos.position.x + (i % 3 - 1), pos.position.y, pos.position.z + (i / 3 - 1));
                instance.transform.rotation = Quaternion.Euler(0, 0, 0);
                instance.AddComponent<Item>();
                instance.AddComponent<LightCoverable>();
                instance.layer = (int)Layer.item;                
                instance.GetComponent<Item>().type = 1;
                instance.GetComponent<Item>().id = pureId;
                instance.GetComponent<Item>().count = num1;
                instance.GetComponent<Item>().modelname = modelname;
                instance.GetComponent<Item>().parent = pos;
                instance.GetComponent<Item>().posindex = i;
                instance.GetComponent<Item>().name = equip.showName;
                instance.GetComponent<Item>().heapid = equip.skillHeapID;
                instance.GetComponent<Item>().part = equip.part;
                instance.GetComponent<Item>().qualityImg = GetQualityImg(equip.quality).dropquality;
                instance.GetComponent<Item>().iconImg = equip.icon;
                instance.GetComponent<Item>().desc = equip.information;
                instance.GetComponent<Item>().quality = equip.quality;
            }
            else
            {
                item item = GetItemInfo(pureId1);
                UnityEngine.Object load = Resources.Load(item.model, typeof(GameObject));
                if(load == null)
                {
                    load = Resources.Load("goodModel", typeof(GameObject));
                }
                GameObject instance = GameObject.Instantiate(load) as GameObject;
                instance.name = pos.gameObject.name + "_good_" + i;
                instance.transform.SetParent(pos);
                instance.transform.position = new Vector3(pos.position.x + (i % 3 - 1), pos.position.y, pos.position.z + (i / 3 - 1));
                instance.transform.rotation = Quaternion.Euler(0, 0, 0);
                instance.AddComponent<Item>();
                instance.AddComponent<LightCoverable>();
                instance.layer = (int)Layer.item;
                instance.GetComponent<Item>().type = 0;
                instance.GetComponent<Item>().id = pureId;
                instance.GetComponent<Item>().count = num1;
                instance.GetComponent<Item>().name = item.itemName;
                instance.GetComponent<Item>().qualityImg = GetQualityImg(item.quality).dropquality;
                instance.GetComponent<Item>().iconImg = item.icon;
                instance.GetComponent<Item>().desc = item.information;
                instance.GetComponent<Item>().quality = item.quality;
            }


            
        }
    }

    item GetItemInfo(int id)
    {
        return GameMaster.Master.Meta.Get<item>(id);
    }
    equip GetEquipInfo(int id)
    {
        return GameMaster.Master.Meta.Get<equip>(id);
    }
    quality GetQualityImg(int quality)
    {
        return GameMaster.Master.Meta.Get<quality>(quality);
    }

    /// <summary>
    /// Picks one entry of a type row by weighted roll. probability holds ';'-separated fractions
    /// turned into cumulative percents, so "0.5;0.3;0.2" gives [50, 80, 100]; a roll of 65 falls in
    /// [50, 80) and selects index 1, and any roll below 50 leaves index 0. That index is then read
    /// from the parallel item and number lists.
    /// </summary>
    string GetItemId(int type, int offset)
    {
        type item = GameMaster.Master.Meta.Get<type>(type);
        string[] probabilitys = item.probability.Split(';');
        List<int> list = new List<int>();
        list.Clear();
        float num = 0;
        for (int i = 0; i < probabilitys.Length; i++)
        {
            // InvariantCulture keeps '.' as the decimal separator whatever the device locale; each
            // running total is truncated to an int, so 33.3 becomes 33.
            num += (float.Parse(probabilitys[i], CultureInfo.InvariantCulture)) * 100;
            list.Add((int)num);
        }

        // Adding offset gives different seeds to calls made in the same tick; % 10000 keeps the
        // seed small, and System.Random uses the absolute value of a negative seed.
        int secon = (int)DateTime.Now.Ticks + offset;
        System.Random Random1 = new System.Random(secon % 10000);
        int result1 = Random1.Next(0, 100);
        int index = 0;
        for (int i = 1; i < list.Count; i++)
        {
            if (result1 >= list[i - 1] && result1 < list[i])
            {
                index = i;
                break;
            }
        }
        string goodname = item.item.Split(';')[index];

        string number = item.number.Split(';')[index];

        return goodname + "|" + number;
    }

    /// <summary>
    /// Rolls a drop group from drop row 1 with the same cumulative-percent scheme, but the result
    /// is 1-based: a roll below the first bound gives 1 and a roll in bucket i gives i + 1, so
    /// bounds [40, 70, 100] and a roll of 55 give 2. The result is used as the type id in
    /// GetItemId.
    /// </summary>
    int GetGoodType(int offset)
    {
        drop item = GameMaster.Master.Meta.Get<drop>(1);
        string[] probabilitys = item.probability.Split(';');
        List<int> list = new List<int>();
        float num = 0;
        for (int i = 0; i < probabilitys.Length; i++)
        {
            num +=(float.Parse(probabilitys[i], CultureInfo.InvariantCulture)) * 100;
            list.Add((int)num);
        }
        System.Random Random1 = new System.Random((int)DateTime.Now.Ticks + offset);
        int result1 = Random1.Next(0, 100);
        int groupindex = 1;
        for (int i = 1; i < list.Count; i++)
        {
            if (result1 >= list[i - 1] && result1 < list[i])
            {
                groupindex = i+1;
                break;
            }            
        }
        return groupindex;
    }

    /// <summary>
    /// Rolls how many goods a point gets, from 0 to 6, using the drop_0..drop_6 fractions of drop
    /// row 1 as cumulative percents. drop_0 = 0.2 and drop_1 = 0.3 give bounds 20 and 50, so a roll
    /// of 35 yields 1, and any roll from dropmax5 upward yields 6. The seed is the current
    /// millisecond plus offset, so two calls with the same offset in the same millisecond return
    /// the same count.
    /// </summary>
    int GetGoodCnt(int offset)
    {
        drop item = GameMaster.Master.Meta.Get<drop>(1);
        System.Random Random1 = new System.Random(System.DateTime.Now.Millisecond + offset);
        int result1 = Random1.Next(0, 100);
        int groupindex = 0;
        int dropmax0 = (int)(item.drop_0 * 100);
        int dropmax1 = (int)(item.drop_1 * 100) + dropmax0;
        int dropmax2 = (int)(item.drop_2 * 100) + dropmax1;
        int dropmax3 = (int)(item.drop_3 * 100) + dropmax2;
        int dropmax4 = (int)(item.drop_4 * 100) + dropmax3;
        int dropmax5 = (int)(item.drop_5 * 100) + dropmax4;
        int dropmax6 = (int)(item.drop_6 * 100) + dropmax5;
        if (result1 >= 0 && result1 < dropmax0)
        {
            groupindex = 0;
        }
        else if(result1 >= dropmax0 && result1 < dropmax1)
        {
            groupindex = 1;
        }
        else if (result1 >= dropmax1 && result1 < dropmax2)
        {
            groupindex = 2;
        }
        else if (result1 >= dropmax2 && result1 < dropmax3)
        {
            groupindex = 3;
        }
        else if (result1 >= dropmax3 && result1 < dropmax4)
        {
            groupindex = 4;
        }
        else if (result1 >= dropmax4 && result1 < dropmax5)
        {
            groupindex = 5;
        }
        else if (result1 >= dropmax5 && result1 <= 100)
        {
            groupindex = 6;
        }
        return groupindex;
    }

}
