/*
 * Battle result screen. OnLoad caches its panels, texts and buttons and wires the confirm button,
 * OnShow fills the rank and kill count from a BattleResult parameter, and confirming loads the
 * Battle scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GameFramework;
using UnityGameFramework.Runtime;
using Zalvevex.RPG.GameClient;

public class UIBattleResult : UIBase
{
    public class BattleResult
    {
        // 得分: 杀死的人数
        public int KillNum;
        // 排名
        public int Rank;
        // 被击毙了
        public bool amIdie;
    }

    private GameObject _result;
    private GameObject _defeat;

    private Button _cancelBtn;
    private Button _confirmBtn;

    private Text _rankTxt;
    private Text _killTxt;

    protected override void OnLoad()
    {
        _result = GetItem<GameObject>("Result");
        _defeat = GetItem<GameObject>("Defeat");
        _rankTxt = GetItem<Text>("RankTxt");
        _killTxt = GetItem<Text>("KillTxt");
        _confirmBtn = GetItem<Button>("ConfirmBtn");
        _cancelBtn = GetItem<Button>("CancelBtn");
        _confirmBtn.onClick.AddListener(_OnButtonConfirm);
    }

    protected override void OnShow(object param)
    {
        // Any other parameter type, or null, leaves the screen as it was last shown. A death shows
        // the defeat panel and hides the result panel; otherwise it is the reverse.
        var br = param as BattleResult;
        if (br != null)
        {
            _rankTxt.text = br.Rank.ToString();
            _killTxt.text = br.KillNum.ToString();
            _defeat.SetActive(br.amIdie);
            _result.SetActive(!br.amIdie);
        }
    }

    private void _OnButtonConfirm()
    {
        Debug.Log("                  _OnButtonConfirm");
        // LoadScene by name replaces the loaded scenes with the one called Battle.
        SceneManager.LoadScene("Battle");
    }
}
