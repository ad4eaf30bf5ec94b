using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tips popup (prefab UI/TipsFrame): shows a description and an icon, pushed with a
/// TipsUILogicData, and closes itself when its close button is clicked. Manifest keys: "Desc"
/// (Text), "Icon" (Image), "CloseBtn" (Button).
/// </summary>
public class TipsUILogic : UIBase
{
    private Text _desc;
    private Image _icon;
    private Button _closeBtn;

    protected override void OnLoad()
    {
        _desc = GetItem<Text>("Desc");
        _icon = GetItem<Image>("Icon");
        _closeBtn = GetItem<Button>("CloseBtn");
        _closeBtn.onClick.AddListener(_OnButtonClose);
    }

    protected override void OnShow(object param)
    {
        // Hide switched the panel off, and the same panel is pushed again for every tip.
        ActiveRoot(true);
        var data = param as TipsUILogicData;
        if (data != null)
        {
            _desc.UpdateText(data.Desc);
            _icon.UpdateImage(data.IconName);
        }
    }

    private void _OnButtonClose()
    {
        // The tips panel is the top of the stack while it is shown, so popping hides it.
        Singleton<UIManager>.Instance.PopUI();
    }
}
