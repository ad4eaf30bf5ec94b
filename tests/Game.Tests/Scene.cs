using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game the way the example does (the scene builder and the player loop), with the login pointed at a
/// port on this machine where nothing listens unless a test starts the login server there.
/// </summary>
public static class Scene
{
    public static readonly List<string> Logs = new List<string>();

    static Scene()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Debug.WriteToConsole = false;
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            lock (Logs)
            {
                Logs.Add(type + ": " + condition);
            }
        };
    }

    public static void Start(bool test = false, int loginPort = 0)
    {
        lock (Logs)
        {
            Logs.Clear();
        }
        Host.Start("127.0.0.1", loginPort == 0 ? FreePort() : loginPort, test);
    }

    /// <summary>
    /// The start, then frames until the player's unit is in the battle (sticks released, facing +z).
    /// </summary>
    public static BattleUnit StartBattle()
    {
        UltimateJoystick.ClearStates();
        Start();
        for (int i = 0; i < 100 && (GameMaster.Master == null || GameMaster.Master.Battle == null || GameMaster.Master.Battle.Me == null); i++)
        {
            Run(1);
        }
        Run(2);
        BattleUnit me = GameMaster.Master.Battle.Me;
        me.Trans.rotation = Quaternion.identity;
        return me;
    }

    public static void Run(int frames)
    {
        Host.Run(frames);
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static List<string> Errors()
    {
        lock (Logs)
        {
            return Logs.FindAll(l => l.StartsWith("Exception") || l.StartsWith("Error"));
        }
    }
}
