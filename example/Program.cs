// The start: `dotnet run --project example -- FRAMES [--login IP:PORT] [--test]`.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Program reads the frame count, an optional login address and a test flag, runs the host for that
/// many frames and prints the report.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Both new threads and this one use the invariant culture, so parsing and the printed
        // figures do not depend on the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int frames = 300;
        string ip = "127.0.0.1";
        int port = NetManager.LoginPort;
        bool test = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--login" && i + 1 < args.Length)
            {
                string[] parts = args[++i].Split(':');
                ip = parts[0];
                port = int.Parse(parts[1]);
            }
            else if (args[i] == "--test")
            {
                test = true;
            }
            else
            {
                // Any other argument is the frame count, and a later one overrides an earlier one.
                frames = int.Parse(args[i]);
            }
        }

        Host.Start(ip, port, test);
        Host.Run(frames);
        Report.Print();
        return 0;
    }
}
