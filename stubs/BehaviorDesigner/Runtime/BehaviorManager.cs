// Stand-in for Behavior Designer (behaviour-tree plug-in): BehaviorManager, which ticks the enabled trees.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public enum UpdateIntervalType
    {
        EveryFrame,
        Manual
    }

    /// <summary>
    /// Created on a GameObject of its own when the first tree is enabled (and again after a scene load destroyed it).
    /// Its Update ticks every enabled tree once a frame (EveryFrame); with Manual only Tick(tree) runs a tree.
    /// </summary>
    public class BehaviorManager : MonoBehaviour
    {
        public static BehaviorManager instance;

        private static readonly List<Behavior> s_Trees = new List<Behavior>();

        public UpdateIntervalType UpdateInterval { get; set; } = UpdateIntervalType.EveryFrame;

        public void Tick(Behavior behavior)
        {
            if (behavior != null)
            {
                behavior.TickTree();
            }
        }

        internal static void Register(Behavior behavior)
        {
            if (instance == null)
            {
                instance = new GameObject("Behavior Manager").AddComponent<BehaviorManager>();
            }
            s_Trees.Add(behavior);
        }

        internal static void Unregister(Behavior behavior)
        {
            s_Trees.Remove(behavior);
        }

        private void Update()
        {
            if (UpdateInterval == UpdateIntervalType.Manual)
            {
                return;
            }
            s_Trees.RemoveAll(t => t == null);
            foreach (Behavior tree in s_Trees.ToArray())
            {
                tree.TickTree();
            }
        }
    }
}
