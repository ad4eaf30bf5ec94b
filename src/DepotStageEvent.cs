/*
 * Both static hooks, register and unregister, do nothing when called.
 */
using UnityEngine;
using UnityGameFramework.Runtime;
using GameFramework;
using GameFramework.Event;

public class DepotStageEvent
{
    public static void RegisterNetMessage()
    {
    }

    public static void UnRegisterNetMessage()
    {
    }
}
