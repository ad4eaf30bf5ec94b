using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's skill buttons for the local player, one per skill stick (Skill_1 to Skill_4). Each
/// button is a child of the root named after its position ("Skill_1" ...) with an "Icon" Image,
/// a "CD" Slider for the cooldown progress and a "CDText" Text for the seconds left. Every frame it
/// also hands the state of the sticks "Skill0".."Skill3" to the battle's JoyComp.
/// </summary>
public class SkillWidgets
{
    class SkillButton
    {
        public SkillPosEnum Pos;
        public Transform Trans;
        public Image Icon;
        public Slider CD;
        public Text CDText;
    }

    private GameObject _root;
    private SkillButton[] _buttons;

    public SkillWidgets(GameObject root)
    {
        _root = root;
        // One button per stick that JoyComp handles, in slot order.
        _buttons = new SkillButton[(int)SkillPosEnum.Skill_5];
        for (int i = 0; i < _buttons.Length; i++)
        {
            var pos = (SkillPosEnum)i;
            var obj = _root.FindGameObject(pos.ToString());
            var button = new SkillButton();
            button.Pos = pos;
            button.Trans = obj.transform;
            button.Icon = obj.FindComponent<Image>("Icon");
            button.CD = obj.FindComponent<Slider>("CD");
            button.CDText = obj.FindComponent<Text>("CDText");
            _buttons[i] = button;
        }
    }

    BattleUnit Me
    {
        get { return GameMaster.Master.Battle.Me; }
    }

    /// <summary>
    /// Draws the icon of the skill in each slot; a slot without a skill hides its icon. Run again
    /// whenever skills or equipment change.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < _buttons.Length; i++)
        {
            var button = _buttons[i];
            BattleSkill skill = Me.SkillCmp.GetSkill(button.Pos);
            if (skill == null)
            {
                button.Icon.ActiveRoot(false);
                continue;
            }
            button.Icon.ActiveRoot(true);
            button.Icon.UpdateImage(RpgMeta.GetSkillIconName(skill.Id));
        }
    }

    /// <summary>
    /// Shows each skill's cooldown and feeds the skill sticks to JoyComp, which aims and casts.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < _buttons.Length; i++)
        {
            var button = _buttons[i];
            BattleSkill skill = Me.SkillCmp.GetSkill(button.Pos);
            if (skill == null)
            {
                button.CD.value = 0;
                button.CDText.UpdateText(string.Empty);
            }
            else
            {
                button.CD.value = skill.CDPercent();
                button.CDText.UpdateText(skill.GetCDText());
            }

            // JoyComp names the stick of slot i "Skill" + i.
            string stick = "Skill" + i;
            Vector3 move = new Vector3(UltimateJoystick.GetHorizontalAxis(stick), 0, UltimateJoystick.GetVerticalAxis(stick));
            GameMaster.Master.Battle.JoyCmp.OnSkillMove(button.Pos, move, UltimateJoystick.GetJoystickState(stick));
        }
    }

    /// <summary>
    /// Plays the UI effect on the button of that slot; slots without a button (Skill_5, Normal)
    /// show nothing.
    /// </summary>
    public void PlaySkillEffect(SkillPosEnum pos, string name)
    {
        if ((int)pos >= _buttons.Length)
        {
            return;
        }
        GameMaster.Master.UIEffect.Play(_buttons[(int)pos].Trans, name);
    }
}
