/*
 * Per-unit HP bar and UI hooks. Init instantiates the "Slider" resource under the "UICanvas1"
 * canvas. Each frame, Update projects a point 2 units above the unit to the screen, places the bar
 * there, sets its fill and hides it when the unit's mesh renderer is disabled. PlaySkillEffect and
 * RefreshEquipIcon forward to the main UI only for the local player, and Destroy removes the bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIComp
{
    public BattleUnit Unit;
    private Slider _hpBar;
    private Canvas _cvs;

    public UIComp(BattleUnit unit)
    {
        Unit = unit;
    }
    public void Init()
    {
        _cvs = GameObject.Find("UICanvas1").GetComponent<Canvas>();
        var obj = Resources.Load("Slider", typeof(GameObject)) as GameObject;
        var newObj = GameObject.Instantiate(obj);
        newObj.transform.SetParent(_cvs.gameObject.transform);
        _hpBar = newObj.GetComponent<Slider>();
    }

    public void Update(float dt)
    {
        var screenPos = Camera.main.WorldToScreenPoint(new Vector3(Unit.Position.x, Unit.Position.y + 2, Unit.Position.z));
        Vector3 worldVec; 
        // If the screen point cannot be mapped onto the bar's rect, the bar keeps its last
        // position, fill and visibility for this frame.
        if(RectTransformUtility.ScreenPointToWorldPointInRectangle(_hpBar.GetComponent<RectTransform>(),screenPos,_cvs.worldCamera,out worldVec))
        {
            _hpBar.transform.position = worldVec;
            // For example, 300 of 1200 HP gives a fill of 0.25.
            _hpBar.value = (float)Unit.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_Hp) / (float)Unit.AttrCmp.GetBaseAttr(AttrTypeEnum.attr_MaxHp);
            // Visibility follows the skinned mesh on the first child's second child, so this
            // depends on the model's hierarchy layout.
            bool visible = Unit.Trans.GetChild(0).transform.GetChild(1).gameObject.GetComponent<SkinnedMeshRenderer>().enabled;
            _hpBar.gameObject.SetActive(visible);
        }
    }

    public void PlaySkillEffect(SkillPosEnum pos,string name)
    {
        if (Unit.IsMe())
        {
           var ui = GameMaster.Master.UI.GetUI<MainUILogic>();
           ui.PlaySkillEffect(pos, name);
        }
    }
    public void RefreshEquipIcon()
    {
        if(Unit.IsMe())
        {
            GameMaster.Master.UI.GetUI<MainUILogic>().RefreshSkillIcon();
        }
    }
    public void Destroy()
    {
        
        UnityEngine.Object.Destroy(_hpBar.gameObject);
    }
}
