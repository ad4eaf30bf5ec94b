// Stand-in for the game's login server: the console start, `dotnet run --project stubs/LoginServer -- PORT`.
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        LoginServer.Start(int.Parse(args[0]), true);
        Thread.Sleep(Timeout.Infinite);
    }
}
