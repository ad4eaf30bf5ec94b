/*
 * Keeps an on-screen list of items within the player's reach and handles picking them up, wearing
 * equipment and dropping items into the world. DropGood spawns a world object that carries a copy
 * of an Item and registers it through AddGood, which builds a list row from the "good" prefab and
 * wires that row's button to GetGood for type 0 or to GetEquip for any other type. Both pick-up
 * handlers destroy the world object and then call RemoveGood, which deletes the row and shrinks
 * the scroll content. All state is static and shared: reachableGoods, inEquip, UIgoods and the
 * CanvasGroup must be set up by Start before AddGood or Update use them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GoodsManager : MonoBehaviour
{
    /// <summary>
    /// Key is the world object's name, which is also the name given to its list row under UIgoods;
    /// RemoveGood finds the row by this key.
    /// </summary>
    public static Dictionary<string, GameObject> reachableGoods = new Dictionary<string, GameObject>();

    //穿戴标记，穿戴东西时实际是生成新的物品
    public static Dictionary<int, Item> inEquip = new Dictionary<int, Item>();

    /// <summary>
    /// UIgoodsRoot carries the CanvasGroup that Update fades, and UIgoods is the scroll content
    /// that parents one row per entry.
    /// </summary>
    public static Transform UIgoodsRoot;
    public static Transform UIgoods;
    private bool isFadeIn;
    private bool isFadeOut;
    static CanvasGroup cvsgroup;
    int alpha;

    GameObject treatmentUseUI;

    /// <summary>
    /// The static dictionaries outlive any single component instance, so Start empties them.
    /// GameObject.Find returns null for a path missing from the scene, and reading .transform on
    /// that then throws.
    /// </summary>
    void Start()
    {
        isFadeIn = false;
        isFadeOut = false;
        reachableGoods.Clear();
        inEquip.Clear();

        UIgoodsRoot = GameObject.Find("UICanvas1/Goods").transform;
        cvsgroup = UIgoodsRoot.gameObject.GetComponent<CanvasGroup>();

        UIgoods = GameObject.Find("UICanvas1/Goods/ScrollView/Viewport/Content").transform;

        treatmentUseUI = GameObject.Find("UICanvas1/treatment");

        // Each click of the treatment button uses a single treatment.
        UnityAction ft = delegate ()
        {

            UseTreatment(1);
        };
        treatmentUseUI.GetComponent<Button>().onClick.AddListener(ft);
    }

    public static void AddGood(string key, GameObject value)
    {
        // A key already present is ignored completely: no second row and no second listener are
        // created.
        if (!reachableGoods.ContainsKey(key))
        {
            reachableGoods.Add(key, value);

            var prefab = Resources.Load("good", typeof(GameObject));

            var good = Instantiate(prefab) as GameObject;
            good.name = key;
            good.transform.SetParent(UIgoods.transform);
            good.transform.localScale = new Vector3(1, 1, 1);

            var gooditem = value.GetComponent<Item>();

            // For example, name "Potion" with count 3 gives "Potion    X3"; a count of 1, 0 or
            // less shows the name alone.
            string label = gooditem.name + "    X" + gooditem.count;

            if (gooditem.count <= 1)
            {
                label = gooditem.name;
            }
            good.transform.Find("back/tips").gameObject.GetComponent<Text>().text = label;
            Color itemcolor = new Color(1, 1, 1);
            // Quality 1 and any value outside 2 to 4 keep the white default.
            switch (gooditem.quality)
            {
                case 1:
                    {
                        break;
                    }
                case 2:
                    {
                        //绿色
                        itemcolor = new Color(0, 1, 0);
                        break;
                    }
                case 3:
                    {
                        //蓝色
                        itemcolor = new Color(0, 0.65f, 1);
                        break;
                    }
                case 4:
                    {
                        //紫色
                        itemcolor = new Color(0.28f, 0, 1);
                        break;
                    }
                default:
                    break;
            }
            good.transform.Find("back/tips").gameObject.GetComponent<Text>().color = itemcolor;
            good.transform.Find("back/desc").gameObject.GetComponent<Text>().text = gooditem.desc;

            // The row background takes the quality image and the child "item" image takes the
            // icon.
            var back = good.transform.Find("back").gameObject.GetComponent<Image>();
            UIHelper.UpdateImage(back, gooditem.qualityImg);


            back = good.transform.Find("back/item").gameObject.GetComponent<Image>();
            UIHelper.UpdateImage(back, gooditem.iconImg);

            // The lambdas capture gooditem, so GetEquip reads its fields when the row is clicked,
            // not when it is built; int.Parse throws FormatException if id is not an integer
            // string.
            if (gooditem.type == 0)
            {
                good.gameObject.GetComponent<Button>().onClick.AddListener(
                () =>
                { GetGood(good, gooditem.count); });
            }
            else
            {
                good.gameObject.GetComponent<Button>().onClick.AddListener(
                    () =>
                    {
                        GetEquip(good, int.Parse(gooditem.id), gooditem.heapid, gooditem.count, gooditem.part, value, gooditem.qualityImg);
                    });
            }

            // Content height is 130 per entry with zero width, e.g. 3 reachable goods give a
            // height of 390.
            UIgoods.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 130 * reachableGoods.Count);
        }
    }
    /// <summary>
    /// Only the list row is destroyed here; callers destroy the world object themselves, and they
    /// must do it before this call because the key disappears from reachableGoods. An unknown key
    /// throws KeyNotFoundException.
    /// </summary>
    public static void RemoveGood(string key)
    {
        Destroy(UIgoods.transform.Find(key).gameObject);
        if (reachableGoods[key] != null)
        {
        }


        reachableGoods.Remove(key);
        UIgoods.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 130 * reachableGoods.Count);
    }

    public static void GetGood(GameObject obj, int count)
    {
        BattleUnit player = GameMaster.Master.Battle.Me;

        // The item's count is added as treatment uses rather than kept as an inventory entry.
        player.EquipCmp.AddTreatment(count);



        // The lookup needs the key, so this has to run before RemoveGood removes it.
        Destroy(reachableGoods[obj.name]);
        RemoveGood(obj.name);
    }

    //生成掉落物品
    public static void DropGood(Item item, Transform parent, int posindex)
    {
        // path records which resource was actually loaded, so the copy's modelname names a model
        // that exists, falling back to "goodModel".
        string path = item.modelname;
        var prefab = Resources.Load(path, typeof(GameObject));

        if (prefab == null)
        {
            path = "goodModel";
            prefab = Resources.Load("goodModel", typeof(GameObject));
        }

        var newgoods = Instantiate(prefab) as GameObject;
        // This name is the AddGood key. A second drop with the same parent and posindex gets the
        // same key and is ignored while the first one is still listed.
        newgoods.name = parent.gameObject.name + "_good_" + posindex;
        newgoods.transform.SetParent(parent);
        // posindex lays drops on a 3-by-3 grid around the parent: x offset is posindex % 3 - 1 and
        // z offset is posindex / 3 - 1, e.g. 0 gives (-1, -1), 4 gives (0, 0), 5 gives (+1, 0).
        newgoods.transform.position = new Vector3(parent.position.x + (posindex % 3 - 1), parent.position.y, parent.position.z + (posindex / 3 - 1));
        newgoods.transform.rotation = Quaternion.Euler(0, 0, 0);
        // Every Item field is copied from the source, except modelname, parent and posindex, which
        // take this drop's values.
        newgoods.AddComponent<Item>();

        newgoods.AddComponent<LightCoverable>();

        newgoods.layer = (int)Layer.item;
        newgoods.GetComponent<Item>().type = item.type;
        newgoods.GetComponent<Item>().id = item.id;
        newgoods.GetComponent<Item>().count = item.count;
        newgoods.GetComponent<Item>().modelname = path;
        newgoods.GetComponent<Item>().parent = parent;
        newgoods.GetComponent<Item>().name = item.name;
        newgoods.GetComponent<Item>().heapid = item.heapid;
        newgoods.GetComponent<Item>().part = item.part;
        newgoods.GetComponent<Item>().posindex = posindex;
        newgoods.GetComponent<Item>().qualityImg = item.qualityImg;
        newgoods.GetComponent<Item>().iconImg = item.iconImg;
        newgoods.GetComponent<Item>().desc = item.desc;
        newgoods.GetComponent<Item>().quality = item.quality;

        // Registering right away makes the dropped item show up in the reachable list.
        AddGood(newgoods.name, newgoods);
    }

    //穿戴装备，同部位已有装备时替换并掉落旧装备
    public static void GetEquip(GameObject obj, int itemId, int equipid, int count, int part, GameObject groundobj, string qualityImg)
    {
        BattleUnit player = GameMaster.Master.Battle.Me;
        // The equipment is added to the player before any UI or list changes.
        player.EquipCmp.AddEquip(itemId);

        // The equip slot widget is set up only when equipid is 0 or less. Its click listener is
        // replaced, so a click shows the tips of the item worn now.
        if (equipid <= 0)
        {
            //显示装备穿戴部位
            var smalldot = GameObject.Find("UICanvas1/item0" + (part - 1) + "_back");

            //更新下image
            var back = smalldot.gameObject.GetComponent<Image>();
            // The slot is found by part, e.g. part 3 gives "UICanvas1/item02_back"; a missing slot
            // makes Find return null and the next call throw.
            UIHelper.UpdateImage(back, qualityImg);

            //显示穿戴
            var icon = GameObject.Find("UICanvas1/item0" + (part - 1) + "_back").transform.Find("icon");
            // The empty placeholder is hidden and the icon shown, so the slot reads as occupied.
            icon.parent.Find("empty").gameObject.SetActive(false);
            icon.gameObject.SetActive(true);

            var button = icon.parent.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(
                () =>
                {
                    // itemId is captured when the item is worn, so the tips always describe the
                    // equipment that set this listener.
                    var meta = GameMaster.Master.Meta.Get<equip>(itemId);
                    TipsUILogicData tempData = new TipsUILogicData();
                    tempData.Desc = meta.information;
                    tempData.IconName = meta.icon;

                    GameMaster.Master.UI.PushUI<TipsUILogic>(tempData);
                });


        }

        // The picked entry goes first, so the replaced item re-dropped under the same key is listed.
        Destroy(reachableGoods[obj.name]);
        RemoveGood(obj.name);

        // inEquip stores the Item component of the ground object being picked up; DropGood reads
        // its fields later when this part is replaced.
        if (!inEquip.ContainsKey(part))
        {
            Item gooditem = groundobj.GetComponent<Item>();
            //保存穿戴标记
            inEquip.Add(part, gooditem);
        }
        else
        {
            var newitem = groundobj.GetComponent<Item>();
            // The old item is dropped at the new item's parent and posindex, so it gets the same
            // name as the row removed above.
            DropGood(inEquip[part], newitem.parent, newitem.posindex);

            //更换新装备
            inEquip[part] = newitem;
        }
    }

    public static void UseTreatment(int count)
    {
        BattleUnit player = GameMaster.Master.Battle.Me;
        // The player unit is passed along with the count to the equipment component.
        player.EquipCmp.UseTreatment(count, player);

    }

    void Update()
    {
        // Alpha moves 0.1 per frame, so a full fade in or out takes about ten frames whatever the
        // frame rate.
        if (reachableGoods.Count > 0)
        {
            if (cvsgroup.alpha < 1)
            {
                cvsgroup.alpha += 0.1f;
            }
        }
        else
        {
            if (cvsgroup.alpha > 0)
            {
                cvsgroup.alpha -= 0.1f;
            }
        }
    }
}
