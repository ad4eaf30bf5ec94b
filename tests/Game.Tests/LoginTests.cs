using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The login over the network, against the login server stand-in started in-process on a free port.
/// </summary>
public class LoginTests
{
    [Fact]
    public void LoginSucceedsAndIsLoggedThroughLogManager()
    {
        int port = Scene.FreePort();
        LoginServer server = LoginServer.Start(port);
        try
        {
            Play(port, () => Logged("Log: Login Success"));

            Assert.True(Logged("Log: Login Success"));
            Assert.Empty(Scene.Errors());
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void EmptyAccountIsRefusedAndLogsLoginFailed()
    {
        string device = SystemInfo.deviceUniqueIdentifier;
        SystemInfo.deviceUniqueIdentifier = "";
        int port = Scene.FreePort();
        LoginServer server = LoginServer.Start(port);
        try
        {
            Play(port, () => Logged("Error: Login Failed"));

            Assert.True(Logged("Error: Login Failed"));
            Assert.False(Logged("Log: Login Success"));
        }
        finally
        {
            server.Stop();
            SystemInfo.deviceUniqueIdentifier = device;
        }
    }

    [Fact]
    public void GatewayCryptoBothWaysAndKeepAliveRoundTrips()
    {
        int port = Scene.FreePort();
        LoginServer server = LoginServer.Start(port);
        try
        {
            Func<int> heartbeats = () => server.Lines.Count(l => l.StartsWith("read  CM_GATE_KEEPACTIVE time"));
            Play(port, () => heartbeats() >= 5 && server.Lines.Any(l => l.StartsWith("read  CM_GATE_KEEPACTIVE_RESULT")));

            // The client read the keys and the server's keep-alive through RC4 and answered through RC4.
            Assert.Contains("read  CM_GATE_INIT_CRYPTO_RESULT keys match", server.Lines);
            Assert.Contains(server.Lines, l => l.StartsWith("read  CM_GATE_KEEPACTIVE_RESULT") && l.EndsWith("as sent"));
            // Each heartbeat goes out once the answer to the one before has reached the session, and they go on.
            Assert.True(heartbeats() >= 5);
            Assert.Empty(Scene.Errors());
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ReconnectAfterARefusedConnectionLogsIn()
    {
        int port = Scene.FreePort();
        LoginServer server = LoginServer.Start(port);
        try
        {
            // Nothing listens on the scene's login port: the login session there is refused and, with no frame run
            // since, still in the map when the login connects again, now to the server.
            Scene.Start();
            Until(() => GameMaster.Master != null && GameMaster.Master.Net != null, 1);
            GameMaster.Master.Net.ConnectLogin();
            Until(() => !GameMaster.Master.Net._netImpl.IsSocketConnected(SocketType.Socket_Login), 0);
            NetManager.LoginPort = port;
            GameMaster.Master.Net.ConnectLogin();
            Until(() => Logged("Log: Login Success"), 1);

            Assert.True(Logged("Log: Login Success"));
            Assert.Empty(Scene.Errors());
        }
        finally
        {
            server.Stop();
        }
    }

    class Thrower : MonoBehaviour
    {
        void Update()
        {
            throw new InvalidOperationException("boom");
        }
    }

    [Fact]
    public void ExceptionReachesTheScreenTextAndTheLogFile()
    {
        string file = Path.Combine(Application.persistentDataPath, "log.txt");
        File.Delete(file);
        Scene.Start();
        Scene.Run(5);
        new GameObject("Thrower").AddComponent<Thrower>();
        Scene.Run(1);

        Assert.StartsWith("[Exception]\nInvalidOperationException: boom", UnityEngine.Object.FindObjectOfType<GUIText>().text);
        Assert.Contains("InvalidOperationException: boom", File.ReadAllText(file));
        Assert.Contains("Error: InvalidOperationException: boom", Scene.Errors());
    }

    /// <summary>
    /// The scene with the login pointed at the server, run frame by frame until done.
    /// </summary>
    static void Play(int port, Func<bool> done)
    {
        Scene.Start(loginPort: port);
        Until(done, 1);
    }

    /// <summary>
    /// Runs the given frames at a time (with a little real time between, as the socket works on threads) until
    /// done, for at most 10 seconds.
    /// </summary>
    static void Until(Func<bool> done, int frames)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Scene.Run(frames);
            Thread.Sleep(10);
        }
    }

    static bool Logged(string start)
    {
        lock (Scene.Logs)
        {
            return Scene.Logs.Any(l => l.StartsWith(start));
        }
    }
}
