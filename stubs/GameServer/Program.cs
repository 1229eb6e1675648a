// Stands in for the game server: `dotnet run --project stubs/GameServer [PORT]` (default 8080).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            using (var server = new Server(port))
            {
                server.Start();
                Console.WriteLine("game server on http://127.0.0.1:" + port + "/api/, " + System.Linq.Enumerable.Count(server.Paths) + " paths");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
