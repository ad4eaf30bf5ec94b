/*
 * Attaches a behavior tree to a battle unit. Init loads an external tree asset for every unit
 * except the local player, and the callback adds it as a BehaviorTree component that does not
 * start on its own. StartTree later enables it and registers it under the unit's Id.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using Zalvevex.RPG.GameClient;

public class BattleBt
{
    private const string _btFile = "AIs/enemy";
    public BattleBt(BattleUnit bu)
    {
        Unit = bu;
    }

    public BattleUnit Unit { get; private set; }

    public BehaviorTree Tree { get; private set; }

    public void Init()
    {
        if (!Unit.IsMe())
        {
            ResourceLoader.Load<ExternalBehaviorTree>(!GameMaster.Test ? _btFile : "AIs/test", LoadTreeCallback);
        }
    }

    private void LoadTreeCallback(ExternalBehaviorTree tree)
    {
        BehaviorTree bTree = Unit.Trans.gameObject.AddComponent<BehaviorTree>();
        bTree.StartWhenEnabled = false;
        bTree.ExternalBehavior = tree;
        bTree.RestartWhenComplete = true;
        Tree = bTree;
    }

    public void StartTree()
    {
        // Tree stays null until the asynchronous load returns, so calling StartTree or SendEvent
        // before that does nothing.
        if (null != Tree)
        {
            Tree.EnableBehavior();
            BattleManager.BehaviorTrees.Add(Unit.Id, Tree);
        }
    }

    public void SendEvent(string name)
    {
        if (null != Tree) Tree.SendEvent(name);
    }
}
