/*
 * Kill feed and counters. AddTip queues pooled KillingTip messages at the end of a linked list,
 * and OnUpdate shows up to five of them, newest first, ticking each shown tip and recycling those
 * that time out. Messages older than the fifth are recycled at once. Each frame it also writes the
 * alive unit count and the local player's kill count once the battle has started.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameFramework;
using UnityGameFramework.Runtime;
using Zalvevex.RPG.GameClient;

public class UIKillingTips : UIBase
{
    private GameObject _panel;
    private Text _killNum;
    private Text _aliveNum;

    private const int TIPS_NUM = 5;
    private LinkedList<KillingTip> _messages = new LinkedList<KillingTip>();
    private GameObject[] _killingTips = new GameObject[TIPS_NUM];
    private Text[] _killerNames = new Text[TIPS_NUM];
    private Text[] _killedNames = new Text[TIPS_NUM];

    protected override void OnLoad()
    {
        _panel = GetItem<GameObject>("Panel");
        for (int i = 0; i < TIPS_NUM; i++)
        {
            _killerNames[i] = GetItem<Text>("KillerName" + i);
            _killedNames[i] = GetItem<Text>("KilledName" + i);
            _killingTips[i] = GetItem<GameObject>("KillingTip" + i);
        }
        _killNum = GetItem<Text>("KillNum");
        _aliveNum = GetItem<Text>("AliveNum");
    }

    protected override void OnUnload()
    {
        _messages.Clear();
    }

    private bool _hasNewTip;
    protected override void OnUpdate()
    {
        if (_messages.Count > 0)
        {
            _panel.SetActive(true);
            // Tips count time in milliseconds, so a frame of 0.016 s ticks 16.
            var deltaTime = (int)(Time.deltaTime * 1000);
            int n = 0;
            // Walking from Last toward First puts the newest message in row 0; with three
            // messages, rows 0 to 2 are ticked and rows 3 and 4 are hidden below.
            for (LinkedListNode<KillingTip> node = _messages.Last, next; node != null; node = next)
            {
                KillingTip tip = node.Value;
                // The previous node is taken before any Remove, so the walk can go on after the
                // current node leaves the list.
                next = node.Previous;
                if (n < TIPS_NUM)
                {
                    tip.Tick(deltaTime);
                    // Row text is rewritten only on a frame after AddTip; otherwise the rows keep
                    // what they showed.
                    if (_hasNewTip)
                    {
                        _UpdateTip(n, tip);
                    }
                    // A removed tip still advances n, so the hide loop below starts after its row.
                    if (tip.IsTimeOut())
                    {
                        _messages.Remove(tip);
                        Singleton<RecyclableManager>.Instance.Recycle(tip);
                    }
                }
                else
                {
                    _messages.Remove(tip);
                    Singleton<RecyclableManager>.Instance.Recycle(tip);
                }
                ++n;
            }

            for (; n < TIPS_NUM; ++n)
            {
                _killingTips[n].SetActive(false);
            }
            _hasNewTip = false;
        }
        else
        {
            _panel.SetActive(false);
        }
        _UpdateNum();
    }

    public void AddTip(string killerName, string killedName, bool amIKiller = false)
    {
        // The message goes to the end of the list, so it is shown in row 0 on the next update.
        _hasNewTip = true;
        var msg = Singleton<RecyclableManager>.Instance.Reuse<KillingTip>();
        _messages.AddLast(msg);
        msg.Reuse(killerName, killedName, amIKiller);
    }

    private void _UpdateNum()
    {
        BattleController battle = GameMaster.Master.Battle;
        if (battle != null && battle.BattleStarted)
        {
            var aliveNum = battle.GetAliveUnits().Count;
            _aliveNum.text = aliveNum.ToString();

            int killNum = 0;
            var me = battle.Me;
            if (me != null)
            {
                killNum = me.AttrCmp.KillCount;
            }
            _killNum.text = killNum.ToString();
        }
    }

    private void _UpdateTip(int index, KillingTip message)
    {
        _killerNames[index].text = message.KillerName;
        _killedNames[index].text = message.KilledName;
        var color = message.AmIkiller ? Color.green : Color.white;
        _killerNames[index].color = color;
        _killedNames[index].color = color;
        _killingTips[index].SetActive(true);
    }
}
